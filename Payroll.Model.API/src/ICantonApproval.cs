/*
 * Pairs an optional canton with the date of an approval.
 */
using Commons;
using System;

namespace Payroll.Model.API
{
    public interface ICantonApproval
    {
        Canton? Canton { get; set; }
        DateTime Date { get; set; }
    }
}
