/*
 * An insurance of the company (sal_versicherungen), as ModelConverter builds it.
 */
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    /// <summary>
    /// An insurance data holder; the numbered Bezeichnung and NoneReason members are two parallel
    /// sets of four strings, indexed 0 to 3, each assigned on its own.
    /// </summary>
    public class Insurance : IInsurance
    {
        public int Id { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
        public string NoneReason0 { get; set; }
        public string NoneReason1 { get; set; }
        public string NoneReason2 { get; set; }
        public string NoneReason3 { get; set; }
        /// <summary>
        /// VersType and Canton stay null when not given; Enabled is a plain flag, and nothing in
        /// this class filters on it.
        /// </summary>
        public LohncodePerson? VersType { get; set; }
        public Canton? Canton { get; set; }
        public string ShortName { get; set; }
        public string InsuranceContractNr { get; set; }
        public string InsuranceContractAccountingNr { get; set; }
        public string Company { get; set; }
        public string InsuranceNr1 { get; set; }
        public string InsuranceNr2 { get; set; }
        public string UID { get; set; }
        public bool Enabled { get; set; }
    }
}
