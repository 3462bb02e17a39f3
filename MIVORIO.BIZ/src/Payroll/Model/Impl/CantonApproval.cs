/*
 * A canton's approval with its date (expense rules, expatriates, participations, field service), as ModelConverter
 * builds it.
 */
using System;
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class CantonApproval : ICantonApproval
    {
        public Canton? Canton { get; set; }
        public DateTime Date { get; set; }
    }
}
