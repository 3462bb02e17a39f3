/*
 * The salary-statement settings of a position (sal_NLA2), as ModelConverter builds them; the row of the key
 * LohnausweisModel.FIRMA_STD holds the company standard.
 */
using System.Collections.Generic;
using Commons;
using MIVORIO.BIZ.Model;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class SalaryStatement : ISalaryStatement
    {
        public int EmploymentId { get; set; }
        /// <summary>
        /// Computed on every read from EmploymentId, with no separate flag stored, so changing
        /// EmploymentId changes this value as well.
        /// </summary>
        public bool IsCompanyStandard => EmploymentId == LohnausweisModel.FIRMA_STD;
        public LohnausweisTyp? Type { get; set; }
        /// <summary>
        /// Bemerkung and GehaltNebenleistungen are two parallel sets of four strings, indexed 0 to
        /// 3.
        /// </summary>
        public string Bemerkung0 { get; set; }
        public string Bemerkung1 { get; set; }
        public string Bemerkung2 { get; set; }
        public string Bemerkung3 { get; set; }
        public string GehaltNebenleistungen0 { get; set; }
        public string GehaltNebenleistungen1 { get; set; }
        public string GehaltNebenleistungen2 { get; set; }
        public string GehaltNebenleistungen3 { get; set; }
        public bool G_Kantinenverpflegung { get; set; }
        public bool F_UnentBefoerderung { get; set; }
        public bool Rz52eingehalten { get; set; }
        /// <summary>
        /// The three approvals, like FieldServiceShare below, are interface references that stay
        /// null unless assigned.
        /// </summary>
        public ICantonApproval ExpensesRegulationsApproval { get; set; }
        public ICantonApproval ExpatriateApproval { get; set; }
        public ICantonApproval EmployeeParticipationApproval { get; set; }
        /// <summary>
        /// This list starts as null, not empty, until a builder assigns one.
        /// </summary>
        public List<MitBeteiligungOhneStEinkommen> EmployeePartecipationWithoutIncome { get; set; }
        /// <summary>
        /// Both amounts stay null when not given, which differs from an explicit 0.
        /// </summary>
        public double? RelocationCostsByEmployer { get; set; }
        public double? ChildAllowanceCostsThroughCompensationFund { get; set; }
        public bool PrivateShareBusinessCarPaid { get; set; }
        public bool PrivateShareBusinessCarToBeChecked { get; set; }
        public IFieldServiceShare FieldServiceShare { get; set; }
        public bool ContinuedProvisionOfSalary { get; set; }
        /// <summary>
        /// The Cps members are plain strings set independently of ContinuedProvisionOfSalary;
        /// nothing here clears them when that flag is false.
        /// </summary>
        public string CpsLastname { get; set; }
        public string CpsFirstname { get; set; }
        public string CpsStreet { get; set; }
        public string CpsPostalcode { get; set; }
        public string CpsCity { get; set; }
        public string CpsCountry { get; set; }
    }
}
