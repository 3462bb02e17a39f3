/*
 * A position of an employee (sal_xxmitarbeiterstelle and its history), as ModelConverter builds it.
 */
using System;
using Payroll.Enums;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    /// <summary>
    /// A position data holder: Employee is a reference to the owning IEmployee, while other model
    /// classes here refer to a position only by an int EmploymentId.
    /// </summary>
    public class Employment : IEmployment
    {
        public IEmployee Employee { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// EntryDate is non-nullable and so always has a value, whereas LeaveDate stays null while
        /// no leaving date is assigned.
        /// </summary>
        public DateTime EntryDate { get; set; }
        public DateTime? LeaveDate { get; set; }
        public double? HoursPerWeek { get; set; }
        public double? NrOfLessons { get; set; }
        public bool IsLocked { get; set; }
        public bool IsActive { get; set; }
        public EmploymentType Type { get; set; }
        public double? ActivityRate { get; set; }
        public bool IsSupplementaryPayment { get; set; }
        public WorkingType WorkingType { get; set; }
        /// <summary>
        /// A nullable bool, so three states: renounced, not renounced, or not given.
        /// </summary>
        public bool? OASIFreeAmountRenounced { get; set; }
        public bool NoStatistics { get; set; }
        public string Description0 { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
    }
}
