/*
 * Records an employee's tax-at-source settings for one salary cycle through IHistory. These
 * include code, canton, locality, type and branch, cross-border and birth data.
 */
using Commons;
using System;

namespace Payroll.Model.API
{
    public interface IEmployeeTaxAtSourceHistory: IHistory
    {
        int Id { get; set; }
        int EmployeeId { get; set; }
        string TaxAtSourceCode { get; set; }
        Canton? Canton { get; set; }
        bool IsSupplementaryPaymentAsCorrection { get; set; }
        /// <summary>
        /// The type is held as a plain int, not an enum.
        /// </summary>
        int TayAtSourceType { get; set; }
        ILocality Locality { get; set; }
        /// <summary>
        /// IsSpecialCase and ChildrenCount are read-only, and IsSpecialCase is an int rather than a
        /// bool.
        /// </summary>
        int IsSpecialCase { get; }
        int ChildrenCount { get; }
        bool SidelineBusiness { get; set; }
        int? CHDays { get; set; }
        /// <summary>
        /// TaxAtSourceBranch is a nullable int, not an ITaxAtSourceBranch object.
        /// </summary>
        int? TaxAtSourceBranch { get; set; }
        string PlaceOfBirth { get; set; }
        string TaxID { get; set; }
        DateTime? CrossborderValidAsOf { get; set; }
    }
}
