/*
 * A tax-at-source correction of an employee (sal_mitarbQstKorr) with its old and new values, as ModelConverter
 * builds it.
 */
using Commons;
using MIVORIO.BIZ.SwissDecXml.Models;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    /// <summary>
    /// Holds a correction booked in SalaryCycle that concerns ConcernsSalaryCycle; these are two
    /// separate references and may point to different cycles.
    /// </summary>
    public class TaxAtSourceCorrection : ITaxAtSourceCorrection
    {
        public int EmployeeId { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Each BaseValueChange member is a reference and stays null unless assigned.
        /// </summary>
        public BaseValueChange<string> TaxAtSourceCode { get; set; }
        public BaseValueChange<int> ChildrenCount { get; set; }
        public BaseValueChange<decimal> Percentage { get; set; }
        public BaseValueChange<decimal> Income { get; set; }
        public BaseValueChange<decimal> Deduction { get; set; }
        public ISalaryCycle ConcernsSalaryCycle { get; set; }
        public ISalaryCycle SalaryCycle { get; set; }
        public Canton? Canton { get; set; }
        public bool VonKSTV { get; set; }
        public bool Settled { get; set; }
        /// <summary>
        /// Type is nullable and stays null when not given, whereas QstSalaryType always has a value
        /// and defaults to its enum's zero member.
        /// </summary>
        public QSTKorrekturTyp? Type { get; set; }
        public QSTTyp QstSalaryType { get; set; }
    }
}
