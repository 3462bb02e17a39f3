/*
 * The salary declaration of one company: its description and workplaces, the staff, the insurers it is known
 * to (institutions), the salary counters and the totals per insurer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obbenix.Payroll.Swissdec.Xml
{
    /// <summary>
    /// XmlType places this type and the elements of its members in the Declaration namespace; every
    /// class in this file carries the same attribute, so the whole tree shares one namespace.
    /// Company and the description are written as elements named after the properties, and a null
    /// one is left out.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class SalaryDeclaration
    {
        public Company Company { get; set; }

        public GeneralSalaryDeclarationDescription GeneralSalaryDeclarationDescription { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class GeneralSalaryDeclarationDescription
    {
        /// <summary>
        /// Dates are held as text: the serializer writes the string as given, so the format must be
        /// set by whoever fills it in; nothing here parses or checks it.
        /// </summary>
        public string CreationDate { get; set; }

        public string AccountingPeriod { get; set; }

        public ContactPerson ContactPerson { get; set; }

        public string Comment { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class ContactPerson
    {
        public string Name { get; set; }

        public string EmailAddress { get; set; }

        public string PhoneNumber { get; set; }

        public string MobilePhoneNumber { get; set; }
    }

    /// <summary>
    /// Holds the company's parts in the order XmlSerializer writes them: description, staff,
    /// institutions, counters, totals, statistic. Reordering these properties reorders the elements
    /// in the output.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Company
    {
        public CompanyDescription CompanyDescription { get; set; }

        /// <summary>
        /// XmlArray and XmlArrayItem produce a &lt;Staff&gt; wrapper with one &lt;Person&gt; per
        /// entry; an empty list writes an empty &lt;Staff/&gt;, and a null list writes nothing.
        /// </summary>
        [XmlArray("Staff")]
        [XmlArrayItem("Person")]
        public List<Person> Staff { get; set; }

        /// <summary>
        /// The element is named Institutions after the property, not after the type
        /// CustomerIdentification; the class name does not appear as an element.
        /// </summary>
        public CustomerIdentification Institutions { get; set; }

        public SalaryCounters SalaryCounters { get; set; }

        /// <summary>
        /// Each totals entry points back to an institution only through a matching institutionIDRef
        /// string; nothing in these classes checks that the referenced ID exists.
        /// </summary>
        public SalaryTotals SalaryTotals { get; set; }

        public Statistic Statistic { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class CompanyDescription
    {
        public CompanyName Name { get; set; }

        public Address Address { get; set; }

        /// <summary>
        /// A C# name cannot contain a hyphen, so the property uses an underscore and XmlElement
        /// supplies the real element name; renaming the property leaves the XML unchanged, while
        /// editing the string changes it.
        /// </summary>
        [XmlElement("UID-BFS")]
        public string UID_BFS { get; set; }

        [XmlElement("UID-EHRA")]
        public string UID_EHRA { get; set; }

        /// <summary>
        /// XmlElement on a list writes each workplace as a sibling &lt;Workplace&gt; directly
        /// inside CompanyDescription with no wrapper; a null or empty list writes none.
        /// </summary>
        [XmlElement("Workplace")]
        public List<Workplace> Workplace { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class CompanyName
    {
        public string HRRCName { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Address
    {
        public string ComplementaryLine { get; set; }

        public string Street { get; set; }

        [XmlElement("ZIP-Code")]
        public string ZIP_Code { get; set; }

        public string City { get; set; }

        public string Country { get; set; }
    }

    /// <summary>
    /// Wider address for workplaces that adds Postbox, Locality, MunicipalityID and Canton to the
    /// Address fields. The two value-type members are optional only through the ShouldSerialize
    /// methods below.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class AddressExtension
    {
        public string ComplementaryLine { get; set; }

        public string Street { get; set; }

        public string Postbox { get; set; }

        public string Locality { get; set; }

        [XmlElement("ZIP-Code")]
        public string ZIP_Code { get; set; }

        public string City { get; set; }

        public int? MunicipalityID { get; set; }

        public CantonAddress? Canton { get; set; }

        public string Country { get; set; }

        /// <summary>
        /// XmlSerializer calls a method named ShouldSerialize plus the property name and skips the
        /// element when it returns false; without it a null int? is written as an element marked
        /// xsi:nil. Renaming MunicipalityID without this method brings that nil element back.
        /// </summary>
        public bool ShouldSerializeMunicipalityID() => MunicipalityID.HasValue;

        /// <summary>
        /// Same rule for Canton: a value writes the element, and null omits it.
        /// </summary>
        public bool ShouldSerializeCanton() => Canton.HasValue;
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Workplace
    {
        /// <summary>
        /// Written as the workplaceID attribute of &lt;Workplace&gt;; StatisticSalary and
        /// TaxAtSourceCurrent refer to a workplace by carrying the same string in workplaceIDRef.
        /// </summary>
        [XmlAttribute("workplaceID")]
        public string WorkplaceID { get; set; }

        [XmlElement("BUR-REE-Number")]
        public string BUR_REE_Number { get; set; }

        public AddressExtension AddressExtended { get; set; }

        public CompanyWorkingTime CompanyWorkingTime { get; set; }
    }

    /// <summary>
    /// WeeklyHours, WeeklyLessons and the nested WeeklyHoursAndLessons are each written
    /// independently and omitted when null, so the caller decides which of them appear.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class CompanyWorkingTime
    {
        public string WeeklyHours { get; set; }

        public int? WeeklyLessons { get; set; }

        public WeeklyHoursAndLessons WeeklyHoursAndLessons { get; set; }

        public bool ShouldSerializeWeeklyLessons() => WeeklyLessons.HasValue;
    }

    /// <summary>
    /// Hours and lessons together inside one element; WeeklyLessons is again omitted when null,
    /// while a value of 0 is still written.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class WeeklyHoursAndLessons
    {
        public string WeeklyHours { get; set; }

        public int? WeeklyLessons { get; set; }

        public bool ShouldSerializeWeeklyLessons() => WeeklyLessons.HasValue;
    }

    /// <summary>
    /// Each list writes repeated sibling elements named by its XmlElement, with no wrapper, in
    /// property order: all AHV-AVS entries, then FAK-CAF, KTG-AMC, UVG-LAA, UVGZ-LAAC and
    /// TaxAtSource. A null or empty list produces no elements.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class CustomerIdentification
    {
        [XmlElement("AHV-AVS")]
        public List<AHV_AVS_CustomerIdentification> AHV_AVS { get; set; }

        [XmlElement("FAK-CAF")]
        public List<FAK_CAF_CustomerIdentification> FAK_CAF { get; set; }

        /// <summary>
        /// KTG-AMC, UVG-LAA and UVGZ-LAAC share GenericCustomerIdentificationMulti; only the
        /// element name tells them apart in the XML.
        /// </summary>
        [XmlElement("KTG-AMC")]
        public List<GenericCustomerIdentificationMulti> KTG_AMC { get; set; }

        [XmlElement("UVG-LAA")]
        public List<GenericCustomerIdentificationMulti> UVG_LAA { get; set; }

        [XmlElement("UVGZ-LAAC")]
        public List<GenericCustomerIdentificationMulti> UVGZ_LAAC { get; set; }

        [XmlElement("TaxAtSource")]
        public List<TaxAtSourceCustomerIdentification> TaxAtSource { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class AHV_AVS_CustomerIdentification
    {
        /// <summary>
        /// The institutionID attribute is the key that SalaryTotals entries and TaxAtSourceSalary
        /// refer to through institutionIDRef.
        /// </summary>
        [XmlAttribute("institutionID")]
        public string InstitutionID { get; set; }

        [XmlElement("AK-CC-BranchNumber")]
        public string AK_CC_BranchNumber { get; set; }

        [XmlElement("AK-CC-CustomerNumber")]
        public string AK_CC_CustomerNumber { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class FAK_CAF_CustomerIdentification
    {
        [XmlAttribute("institutionID")]
        public string InstitutionID { get; set; }

        [XmlElement("FAK-CAF-BranchNumber")]
        public string FAK_CAF_BranchNumber { get; set; }

        [XmlElement("FAK-CAF-CustomerNumber")]
        public string FAK_CAF_CustomerNumber { get; set; }

        [XmlElement("FAK-CAF-SubNumber")]
        public string FAK_CAF_SubNumber { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class GenericCustomerIdentificationMulti
    {
        [XmlAttribute("institutionID")]
        public string InstitutionID { get; set; }

        public string InsuranceID { get; set; }

        public string InsuranceCompanyName { get; set; }

        public string CustomerIdentity { get; set; }

        public string ContractIdentity { get; set; }
    }

    /// <summary>
    /// Identity fields plus PayrollUnit and GeneralValidAsOf, all strings written verbatim and
    /// omitted when null; GeneralValidAsOf is text, so its date format comes from the caller.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class BVG_LPP_CustomerIdentificationMulti
    {
        [XmlAttribute("institutionID")]
        public string InstitutionID { get; set; }

        public string InsuranceCompanyName { get; set; }

        public string CustomerIdentity { get; set; }

        public string ContractIdentity { get; set; }

        public string PayrollUnit { get; set; }

        public string GeneralValidAsOf { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceCustomerIdentification
    {
        [XmlAttribute("institutionID")]
        public string InstitutionID { get; set; }

        /// <summary>
        /// CantonID is a non-nullable value type with no ShouldSerialize method, so it is always
        /// written, holding the type's default when never set.
        /// </summary>
        public CantonAddress CantonID { get; set; }

        public string CustomerIdentity { get; set; }

        public string PayrollUnit { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Statistic
    {
        public string PayAgreement { get; set; }
    }

    /// <summary>
    /// Nine optional counts, each with its own ShouldSerialize method: null leaves the element out
    /// while 0 is still written. For example, NumberOf_TaxSalary_Tags = 0 gives
    /// &lt;NumberOf-TaxSalary-Tags&gt;0&lt;/NumberOf-TaxSalary-Tags&gt;, and null gives nothing.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class SalaryCounters
    {
        [XmlElement("NumberOf-AHV-AVS-Salary-Tags")]
        public int? NumberOf_AHV_AVS_Salary_Tags { get; set; }

        [XmlElement("NumberOf-FAK-CAF-Salary-Tags")]
        public int? NumberOf_FAK_CAF_Salary_Tags { get; set; }

        [XmlElement("NumberOf-KTG-AMC-Salary-Tags")]
        public int? NumberOf_KTG_AMC_Salary_Tags { get; set; }

        [XmlElement("NumberOf-UVG-LAA-Salary-Tags")]
        public int? NumberOf_UVG_LAA_Salary_Tags { get; set; }

        [XmlElement("NumberOf-UVGZ-LAAC-Salary-Tags")]
        public int? NumberOf_UVGZ_LAAC_Salary_Tags { get; set; }

        [XmlElement("NumberOf-TaxAtSourceSalary-Tags")]
        public int? NumberOf_TaxAtSourceSalary_Tags { get; set; }

        [XmlElement("NumberOf-StatisticSalary-Tags")]
        public int? NumberOf_StatisticSalary_Tags { get; set; }

        [XmlElement("NumberOf-TaxSalary-Tags")]
        public int? NumberOf_TaxSalary_Tags { get; set; }

        [XmlElement("NumberOf-TaxAnnuity-Tags")]
        public int? NumberOf_TaxAnnuity_Tags { get; set; }

        /// <summary>
        /// Each method is found by the property name, not the hyphenated element name; a new
        /// counter needs its own matching method, or a null is written as xsi:nil.
        /// </summary>
        public bool ShouldSerializeNumberOf_AHV_AVS_Salary_Tags() => NumberOf_AHV_AVS_Salary_Tags.HasValue;

        public bool ShouldSerializeNumberOf_FAK_CAF_Salary_Tags() => NumberOf_FAK_CAF_Salary_Tags.HasValue;

        public bool ShouldSerializeNumberOf_KTG_AMC_Salary_Tags() => NumberOf_KTG_AMC_Salary_Tags.HasValue;

        public bool ShouldSerializeNumberOf_UVG_LAA_Salary_Tags() => NumberOf_UVG_LAA_Salary_Tags.HasValue;

        public bool ShouldSerializeNumberOf_UVGZ_LAAC_Salary_Tags() => NumberOf_UVGZ_LAAC_Salary_Tags.HasValue;

        public bool ShouldSerializeNumberOf_TaxAtSourceSalary_Tags() => NumberOf_TaxAtSourceSalary_Tags.HasValue;

        public bool ShouldSerializeNumberOf_StatisticSalary_Tags() => NumberOf_StatisticSalary_Tags.HasValue;

        public bool ShouldSerializeNumberOf_TaxSalary_Tags() => NumberOf_TaxSalary_Tags.HasValue;

        public bool ShouldSerializeNumberOf_TaxAnnuity_Tags() => NumberOf_TaxAnnuity_Tags.HasValue;
    }

    /// <summary>
    /// One list per insurer kind, written as repeated siblings with no wrapper in property order;
    /// each entry names its institution in an institutionIDRef attribute.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class SalaryTotals
    {
        [XmlElement("AHV-AVS-Totals")]
        public List<AHV_AVS_Totals> AHV_AVS_Totals { get; set; }

        [XmlElement("FAK-CAF-Totals")]
        public List<FAK_CAF_Totals> FAK_CAF_Totals { get; set; }

        [XmlElement("KTG-AMC-Totals")]
        public List<KTG_AMC_Totals> KTG_AMC_Totals { get; set; }

        [XmlElement("UVG-LAA-Totals")]
        public List<UVG_LAA_Totals> UVG_LAA_Totals { get; set; }

        [XmlElement("UVGZ-LAAC-Totals")]
        public List<UVGZ_LAAC_Totals> UVGZ_LAAC_Totals { get; set; }

        [XmlElement("TaxAtSourceTotals")]
        public List<TaxAtSourceTotals> TaxAtSourceTotals { get; set; }
    }

    /// <summary>
    /// Amounts are strings, so the serializer writes them exactly as supplied; no number formatting
    /// or summing is done in these classes.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class AHV_AVS_Totals
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        [XmlElement("Total-AHV-AVS-Incomes")]
        public string Total_AHV_AVS_Incomes { get; set; }

        [XmlElement("Total-AHV-AVS-Open")]
        public string Total_AHV_AVS_Open { get; set; }

        [XmlElement("Total-ALV-AC-Incomes")]
        public string Total_ALV_AC_Incomes { get; set; }

        [XmlElement("Total-ALV-AC-Open")]
        public string Total_ALV_AC_Open { get; set; }

        [XmlElement("Total-ALVZ-ACS-Incomes")]
        public string Total_ALVZ_ACS_Incomes { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class FAK_CAF_Totals
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        /// <summary>
        /// One entry per canton, written as repeated Total-FAK-CAF-PerCanton elements inside this
        /// institution's FAK-CAF-Totals.
        /// </summary>
        [XmlElement("Total-FAK-CAF-PerCanton")]
        public List<Total_FAK_CAF_PerCanton> Total_FAK_CAF_PerCanton { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Total_FAK_CAF_PerCanton
    {
        /// <summary>
        /// Non-nullable value with no ShouldSerialize method, so the Canton element is always
        /// written.
        /// </summary>
        public CantonAndEX Canton { get; set; }

        [XmlElement("Total-FAK-CAF-ContributorySalary")]
        public string Total_FAK_CAF_ContributorySalary { get; set; }

        [XmlElement("Total-FAK-CAF-FamilyIncomeSupplement")]
        public string Total_FAK_CAF_FamilyIncomeSupplement { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class KTG_AMC_Totals
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        /// <summary>
        /// A wrapper object rather than XmlArray: it yields &lt;KTG-AMC-CategoryTotals&gt; around
        /// repeated &lt;KTG-AMC-CategoryTotal&gt; items, and a null wrapper omits both levels.
        /// </summary>
        [XmlElement("KTG-AMC-CategoryTotals")]
        public KTG_AMC_CategoryTotals KTG_AMC_CategoryTotals { get; set; }

        [XmlElement("KTG-AMC-MasterTotal")]
        public string KTG_AMC_MasterTotal { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class KTG_AMC_CategoryTotals
    {
        [XmlElement("KTG-AMC-CategoryTotal")]
        public List<GenericCategoryTotal> KTG_AMC_CategoryTotal { get; set; }
    }

    /// <summary>
    /// Shared by the KTG-AMC and UVGZ-LAAC category totals: a category code with one amount per
    /// sex, all held as text.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class GenericCategoryTotal
    {
        public string CategoryCode { get; set; }

        [XmlElement("Male-Total")]
        public string Male_Total { get; set; }

        [XmlElement("Female-Total")]
        public string Female_Total { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class UVG_LAA_Totals
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        /// <summary>
        /// Plain ints, so both person counts are always written, as 0 when unset.
        /// </summary>
        public int NumberOfMalePersons { get; set; }

        public int NumberOfFemalePersons { get; set; }

        [XmlElement("UVG-LAA-BranchTotals")]
        public UVG_LAA_BranchTotals UVG_LAA_BranchTotals { get; set; }

        [XmlElement("UVG-LAA-MasterTotal")]
        public string UVG_LAA_MasterTotal { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class UVG_LAA_BranchTotals
    {
        [XmlElement("UVG-LAA-BranchTotal")]
        public List<UVG_LAA_BranchTotal> UVG_LAA_BranchTotal { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class UVG_LAA_BranchTotal
    {
        public string BranchIdentifier { get; set; }

        /// <summary>
        /// Male and female totals share UVG_LAA_GenericTotal, each with two amounts; either one is
        /// omitted when null.
        /// </summary>
        [XmlElement("Male-Totals")]
        public UVG_LAA_GenericTotal Male_Totals { get; set; }

        [XmlElement("Female-Totals")]
        public UVG_LAA_GenericTotal Female_Totals { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class UVG_LAA_GenericTotal
    {
        [XmlElement("BU-AP-Total")]
        public string BU_AP_Total { get; set; }

        [XmlElement("NBU-BU-ANP-AP-Total")]
        public string NBU_BU_ANP_AP_Total { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class UVGZ_LAAC_Totals
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        /// <summary>
        /// Same wrapper pattern as KTG-AMC-CategoryTotals, reusing GenericCategoryTotal.
        /// </summary>
        [XmlElement("UVGZ-LAAC-CategoryTotals")]
        public UVGZ_LAAC_CategoryTotals UVGZ_LAAC_CategoryTotals { get; set; }

        [XmlElement("UVGZ-LAAC-MasterTotal")]
        public string UVGZ_LAAC_MasterTotal { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class UVGZ_LAAC_CategoryTotals
    {
        [XmlElement("UVGZ-LAAC-CategoryTotal")]
        public List<GenericCategoryTotal> UVGZ_LAAC_CategoryTotal { get; set; }
    }

    /// <summary>
    /// Per-institution source-tax totals, written as one TotalMonth, any number of CorrectionMonth
    /// siblings, then one TotalYear; the elements take the property names, not the class names.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceTotals
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        public TaxAtSourceTotalsMonth TotalMonth { get; set; }

        [XmlElement("CorrectionMonth")]
        public List<TaxAtSourceTotalsCorrectionMonth> CorrectionMonth { get; set; }

        public TaxAtSourceTotalsPeriod TotalYear { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceTotalsMonth
    {
        public string CurrentMonth { get; set; }

        public string TotalTaxableEarning { get; set; }

        public string TotalTaxAtSource { get; set; }

        public string TotalCommission { get; set; }
    }

    /// <summary>
    /// Same three amounts as TaxAtSourceTotalsMonth, keyed by Month rather than CurrentMonth.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceTotalsCorrectionMonth
    {
        public string Month { get; set; }

        public string TotalTaxableEarning { get; set; }

        public string TotalTaxAtSource { get; set; }

        public string TotalCommission { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TaxAtSourceTotalsPeriod
    {
        public TimePeriod Period { get; set; }

        public string TotalTaxableEarning { get; set; }

        public string TotalTaxAtSource { get; set; }

        public string TotalCommission { get; set; }
    }
}
