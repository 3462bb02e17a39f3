/*
 * Links an employment to a workplace record from a start date and carries a reporting flag.
 */
using System;

namespace Payroll.Model.API
{
    public interface IBurEmployment
    {
        int Id { get; set; }

        IEmployment Employment { get; set; }

        IBur Bur { get; set; }

        DateTime From { get; set; }

        bool IsFamilyCompensationFundReported { get; set; }
    }
}
