/*
 * A tax-at-source code of an employee from a salary cycle on (sal_mitarbQstCodeHist), as ModelConverter builds it.
 */
using System;
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    /// <summary>
    /// One tax-at-source record, tied to an employee by the int EmployeeId and to a salary cycle by
    /// an object reference; every member is a plain auto-property.
    /// </summary>
    public class EmployeeTaxAtSourceHistory : IEmployeeTaxAtSourceHistory
    {
        public ISalaryCycle SalaryCycle { get; set; }
        public int Id { get; set; }
        public int EmployeeId { get; set; }
        public string TaxAtSourceCode { get; set; }
        public Canton? Canton { get; set; }
        public bool IsSupplementaryPaymentAsCorrection { get; set; }
        /// <summary>
        /// TayAtSourceType is a plain int, and so is IsSpecialCase despite its name, so any integer
        /// is accepted; CHDays and TaxAtSourceBranch below stay null when not given.
        /// </summary>
        public int TayAtSourceType { get; set; }
        public ILocality Locality { get; set; }
        public int IsSpecialCase { get; set; }
        public int ChildrenCount { get; set; }
        public bool SidelineBusiness { get; set; }
        public int? CHDays { get; set; }
        public int? TaxAtSourceBranch { get; set; }
        public string PlaceOfBirth { get; set; }
        public string TaxID { get; set; }
        public DateTime? CrossborderValidAsOf { get; set; }
    }
}
