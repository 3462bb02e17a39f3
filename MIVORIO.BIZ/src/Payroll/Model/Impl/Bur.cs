/*
 * A business unit of the company register (sal_bur), as ModelConverter builds it.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class Bur : IBur
    {
        public int Id { get; set; }
        public string Nr { get; set; }
        public string Name { get; set; }
        public string Street { get; set; }
        /// <summary>
        /// Hours and Lessons are doubles, so fractional values are kept.
        /// </summary>
        public double Hours { get; set; }
        public double Lessons { get; set; }
        public string SalaryResponsibleLastName { get; set; }
        public string SalaryResponsibleFirstName { get; set; }
        public string SalaryResponsiblePhoneNumber { get; set; }
        /// <summary>
        /// Nullable key of the responsible person's salutation; null when none is set.
        /// </summary>
        public int? FK_SalaryResponsibleSalutation { get; set; }
        public string SalaryResponsibleEmail { get; set; }
        /// <summary>
        /// An interface reference, null until assigned.
        /// </summary>
        public ILocality Locality { get; set; }
    }
}
