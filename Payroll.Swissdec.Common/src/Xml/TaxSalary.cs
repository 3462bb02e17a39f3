/*
 * The salary certificate (TaxSalary) and annuity certificate (TaxAnnuity) of one employee.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obbenix.Payroll.Swissdec.Xml
{
    /// <summary>
    /// Both lists are written as repeated siblings without a wrapper: all TaxSalary elements first,
    /// then all TaxAnnuity elements, following property order.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxSalaries
    {
        [XmlElement("TaxSalary")]
        public List<TaxSalary> TaxSalaryEntries { get; set; }

        [XmlElement("TaxAnnuity")]
        public List<TaxAnnuity> TaxAnnuityEntries { get; set; }
    }

    /// <summary>
    /// Salary certificate of one period. Amounts are strings written verbatim, optional parts are
    /// reference types omitted when null, and the element order follows the property order below.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxSalary
    {
        public TimePeriod Period { get; set; }

        /// <summary>
        /// FreeTransport and CanteenLunchCheck have no members, so setting either writes an empty
        /// element as a flag.
        /// </summary>
        public FreeTransport FreeTransport { get; set; }

        public CanteenLunchCheck CanteenLunchCheck { get; set; }

        public string Income { get; set; }

        public FringeBenefits FringeBenefits { get; set; }

        /// <summary>
        /// SporadicBenefits, CapitalPayment and OtherBenefits use SortSum, giving each a Text child
        /// and a Sum child.
        /// </summary>
        public SortSum SporadicBenefits { get; set; }

        public SortSum CapitalPayment { get; set; }

        public string OwnershipRight { get; set; }

        public string BoardOfDirectorsRemuneration { get; set; }

        public SortSum OtherBenefits { get; set; }

        public string GrossIncome { get; set; }

        /// <summary>
        /// XmlElement keeps the hyphens that the property name cannot hold.
        /// </summary>
        [XmlElement("AHV-ALV-NBUV-AVS-AC-AANP-Contribution")]
        public string AHV_ALV_NBUV_AVS_AC_AANP_Contribution { get; set; }

        /// <summary>
        /// The property type is Tax_BVG_LPP_Contribution, but the element is written as
        /// BVG-LPP-Contribution.
        /// </summary>
        [XmlElement("BVG-LPP-Contribution")]
        public Tax_BVG_LPP_Contribution BVG_LPP_Contribution { get; set; }

        public string NetIncome { get; set; }

        public string DeductionAtSource { get; set; }

        public Charges Charges { get; set; }

        public ChargesRule ChargesRule { get; set; }

        public string OtherFringeBenefits { get; set; }

        public StandardRemark StandardRemark { get; set; }

        public string Remark { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class FreeTransport
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class CanteenLunchCheck
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class FringeBenefits
    {
        public string FoodLodging { get; set; }

        public string CompanyCar { get; set; }

        public SortSum Other { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class SortSum
    {
        public string Text { get; set; }

        public string Sum { get; set; }
    }

    /// <summary>
    /// Has the same two members as SortSum, so both produce the same element content;
    /// Effective.Other uses this type, while the other Other members use SortSum.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class SortSumOptional
    {
        public string Text { get; set; }

        public string Sum { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Tax_BVG_LPP_Contribution
    {
        public string Regular { get; set; }

        public string Purchase { get; set; }
    }

    /// <summary>
    /// Effective and LumpSum group expense amounts and Education is a single amount; each is
    /// omitted when null.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Charges
    {
        public Effective Effective { get; set; }

        public LumpSum LumpSum { get; set; }

        public string Education { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Effective
    {
        public string TravelFoodAccommodation { get; set; }

        public SortSumOptional Other { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class LumpSum
    {
        public string Representation { get; set; }

        public string Car { get; set; }

        public SortSum Other { get; set; }
    }

    /// <summary>
    /// Guidance is an empty marker; WithRegulation reuses Grant, so it carries Canton and Allowed.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class ChargesRule
    {
        public Guidance Guidance { get; set; }

        public Grant WithRegulation { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Guidance
    {
    }

    /// <summary>
    /// Canton is written only when set, through ShouldSerializeCanton, and Allowed is text.
    /// StandardRemark.StaffShareMarketValue reuses this type under its own element name.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Grant
    {
        public CantonAndEX? Canton { get; set; }

        public string Allowed { get; set; }

        public bool ShouldSerializeCanton() => Canton.HasValue;
    }

    /// <summary>
    /// Remarks the certificate can carry; the empty classes among them act as flags and are written
    /// as empty elements when set.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class StandardRemark
    {
        public Grant StaffShareMarketValue { get; set; }

        public string StaffShareWithoutTaxableIncome { get; set; }

        [XmlElement("ChildAllowancePerAHV-AVS")]
        public ChildAllowancePerAHV_AVS ChildAllowancePerAHV_AVS { get; set; }

        public CompanyCarClarify CompanyCarClarify { get; set; }

        public MinimalEmployeeCarPartPercentage MinimalEmployeeCarPartPercentage { get; set; }

        public string RelocationCosts { get; set; }

        public TaxAtSourcePeriodForObjection TaxAtSourcePeriodForObjection { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class ChildAllowancePerAHV_AVS
    {
        public string FamilyIncome { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class CompanyCarClarify
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class MinimalEmployeeCarPartPercentage
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourcePeriodForObjection
    {
    }

    /// <summary>
    /// Annuity certificate: Period and three income amounts, each omitted when null.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAnnuity
    {
        public TimePeriod Period { get; set; }

        public string Income { get; set; }

        public string GrossIncome { get; set; }

        public string NetIncome { get; set; }
    }
}
