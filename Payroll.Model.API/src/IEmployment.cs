/*
 * Describes one employment of an employee: entry and leave dates, workload, state flags, and
 * employment and working types. It also holds a tri-state choice on the AHV free amount.
 */
using Commons;
using Payroll.Enums;
using System;

namespace Payroll.Model.API
{
    public interface IEmployment 
    {
        IEmployee Employee { get; set; }

        int Id { get; set; }

        DateTime EntryDate { get; set; }

        /// <summary>
        /// A null LeaveDate leaves the employment open-ended.
        /// </summary>
        DateTime? LeaveDate { get; set; }

        /// <summary>
        /// HoursPerWeek, NrOfLessons and ActivityRate are all nullable, so workload may be given in
        /// any of them or in none.
        /// </summary>
        double? HoursPerWeek { get; set; }

        double? NrOfLessons { get; set; }

        bool IsLocked { get; set; }

        bool IsActive { get; set; }

        EmploymentType Type { get; set; }

        double? ActivityRate { get; set; }

        bool IsSupplementaryPayment { get; set; }

        WorkingType WorkingType { get; set; }

        /// <summary>
        /// Null when nothing was chosen about renouncing the AHV free amount.
        /// </summary>
        bool? OASIFreeAmountRenounced { get; set; }

        bool NoStatistics { get; set; }
    }
}
