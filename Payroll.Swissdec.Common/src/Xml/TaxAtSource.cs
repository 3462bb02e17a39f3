/*
 * The monthly tax-at-source settlement of one employee with a canton: the current month, history,
 * recapitulation and corrections.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obbenix.Payroll.Swissdec.Xml
{
    /// <summary>
    /// Source-tax record of one employee, tied to an institution by institutionIDRef.
    /// TaxAtSourceCanton is omitted when null, whereas TaxAtSourceMunicipalityID is a plain int and
    /// is always written, as 0 when unset.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceSalary
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        public CantonAddress? TaxAtSourceCanton { get; set; }

        public int TaxAtSourceMunicipalityID { get; set; }

        public string CurrentMonth { get; set; }

        public AdditionalParticulars AdditionalParticulars { get; set; }

        public TaxAtSourceCurrent Current { get; set; }

        /// <summary>
        /// History, Recapitulation, Correction and CorrectionConfirmed are each written as repeated
        /// sibling elements with no wrapper, in this declared order; null or empty lists write
        /// none.
        /// </summary>
        [XmlElement("History")]
        public List<TaxAtSourceHistory> History { get; set; }

        [XmlElement("Recapitulation")]
        public List<TaxAtSourceRecapitulation> Recapitulation { get; set; }

        [XmlElement("Correction")]
        public List<TaxAtSourceCorrection> Correction { get; set; }

        [XmlElement("CorrectionConfirmed")]
        public List<CorrectionConfirmed> CorrectionConfirmed { get; set; }

        /// <summary>
        /// The method name must match the property TaxAtSourceCanton for XmlSerializer to find it.
        /// </summary>
        public bool ShouldSerializeTaxAtSourceCanton() => TaxAtSourceCanton.HasValue;
    }

    /// <summary>
    /// Denomination, OtherActivities and Concubinage are optional value types dropped when null
    /// through the ShouldSerialize methods below; the reference members are dropped when null by
    /// the serializer itself.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class AdditionalParticulars
    {
        public Denomination? Denomination { get; set; }

        public OtherActivities? OtherActivities { get; set; }

        public Employment Employment { get; set; }

        /// <summary>
        /// Here Annuity is text, unlike the empty Annuity class used by PartnerPayment.
        /// </summary>
        public string Annuity { get; set; }

        public Concubinage? Concubinage { get; set; }

        public MarriagePartner MarriagePartner { get; set; }

        /// <summary>
        /// The property is ChildEntries, but each item is written as a &lt;Child&gt; element
        /// directly inside AdditionalParticulars.
        /// </summary>
        [XmlElement("Child")]
        public List<Child> ChildEntries { get; set; }

        public bool ShouldSerializeDenomination() => Denomination.HasValue;

        public bool ShouldSerializeOtherActivities() => OtherActivities.HasValue;

        public bool ShouldSerializeConcubinage() => Concubinage.HasValue;
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class MarriagePartner
    {
        public string Lastname { get; set; }

        public string Firstname { get; set; }

        public string DateOfBirth { get; set; }

        public SocialInsuranceIdentification SocialInsuranceIdentification { get; set; }

        public Address SeparateAddress { get; set; }

        public PartnerPayment Payment { get; set; }
    }

    /// <summary>
    /// WorkOrCompensatory and WorkOrCompensatoryAndAnnuity share one type and differ only by
    /// element name; Annuity is an empty marker. Each member is written only when non-null, and
    /// nothing here limits how many are set.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class PartnerPayment
    {
        public WorkOrCompensatory WorkOrCompensatory { get; set; }

        public Annuity Annuity { get; set; }

        public WorkOrCompensatory WorkOrCompensatoryAndAnnuity { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class WorkOrCompensatory
    {
        public Employment Employment { get; set; }

        public CantonAndEX Workplace { get; set; }

        public string Start { get; set; }

        public string End { get; set; }
    }

    /// <summary>
    /// No members: a non-null instance writes an empty &lt;Annuity/&gt; element, so presence alone
    /// carries the meaning, and null omits it.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Annuity
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Child
    {
        public string Lastname { get; set; }

        public string Firstname { get; set; }

        public string DateOfBirth { get; set; }

        public string Start { get; set; }

        public string End { get; set; }
    }

    /// <summary>
    /// Points at a Workplace through workplaceIDRef; the earnings and tax amounts are text written
    /// exactly as given.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceCurrent
    {
        [XmlAttribute("workplaceIDRef")]
        public string WorkplaceIDRef { get; set; }

        public TaxAtSourceResidence Residence { get; set; }

        public TaxAtSourceCategory TaxAtSourceCategory { get; set; }

        public DeclarationCategory DeclarationCategory { get; set; }

        public string TaxableEarning { get; set; }

        public string AscertainedTaxableEarning { get; set; }

        public string TaxAtSource { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceResidence
    {
        public CantonAddress? CantonCH { get; set; }

        /// <summary>
        /// CantonCH and AbroadCountry are each omitted when null; both can be set at once, since
        /// nothing here keeps them apart.
        /// </summary>
        public string AbroadCountry { get; set; }

        public KindOfResidence KindOfResidence { get; set; }

        public bool ShouldSerializeCantonCH() => CantonCH.HasValue;
    }

    /// <summary>
    /// Daily is an empty marker and Weekly carries an address; each appears only when non-null.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class KindOfResidence
    {
        public Daily Daily { get; set; }

        public Address Weekly { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Daily
    {
    }

    /// <summary>
    /// Carries a TaxAtSourceCode string and an optional CategoryPredefined value omitted when null;
    /// the same type is reused by history entries and by both sides of a correction.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceCategory
    {
        public string TaxAtSourceCode { get; set; }

        public CategoryPredefined? CategoryPredefined { get; set; }

        public bool ShouldSerializeCategoryPredefined() => CategoryPredefined.HasValue;
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceHistory
    {
        public TimePeriod Period { get; set; }

        public TaxAtSourceCategory TaxAtSourceCategory { get; set; }
    }

    /// <summary>
    /// Cumulative figures for one period; only WorkDaysCumulativeCH is an optional value type, and
    /// the rest are strings omitted when null.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceRecapitulation
    {
        public TimePeriod Period { get; set; }

        public string LastWorkplaceIDRef { get; set; }

        /// <summary>
        /// GrantTaxAtSourceCode has no members, so setting it writes an empty element as a flag.
        /// </summary>
        public GrantTaxAtSourceCode GrantTaxAtSourceCode { get; set; }

        public string TaxableEarningCumulative { get; set; }

        public string TaxAtSourceCumulative { get; set; }

        public string LastTax { get; set; }

        public string SporadicBenefitsCumulative { get; set; }

        public string TerminationPayCumulative { get; set; }

        public string OwnershipRightCumulative { get; set; }

        public string BoardOfDirectorsRemunerationCumulative { get; set; }

        public string FamilyIncomeCumulative { get; set; }

        public string ChargesEffectiveCumulative { get; set; }

        public string ChargesLumpSumCumulative { get; set; }

        public int? WorkDaysCumulativeCH { get; set; }

        public bool ShouldSerializeWorkDaysCumulativeCH() => WorkDaysCumulativeCH.HasValue;
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class GrantTaxAtSourceCode
    {
    }

    /// <summary>
    /// Old and New hold the two sets of values for one Month; New also carries a
    /// DeclarationCategory that Old lacks.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceCorrection
    {
        public string Month { get; set; }

        public TaxAtSourceCorrectionOld Old { get; set; }

        public TaxAtSourceCorrectionNew New { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceCorrectionOld
    {
        public TaxAtSourceCategory TaxAtSourceCategory { get; set; }

        public string TaxableEarning { get; set; }

        public string TaxAtSource { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceCorrectionNew
    {
        public TaxAtSourceCategory TaxAtSourceCategory { get; set; }

        public DeclarationCategory DeclarationCategory { get; set; }

        public string TaxableEarning { get; set; }

        public string TaxAtSource { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class CorrectionConfirmed
    {
        public string Month { get; set; }

        public string TaxableEarning { get; set; }

        public string TaxAtSource { get; set; }
    }
}
