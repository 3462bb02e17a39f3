/*
 * One employee of the declaration: particulars, work and the salaries per insurer (AHV/ALV, FAK, KTG, UVG,
 * UVGZ); amounts and dates are the strings the builders format ("0.00", "yyyy-MM-dd").
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obbenix.Payroll.Swissdec.Xml
{
    /// <summary>
    /// Child elements follow the order declared. The salary lists use XmlArray and XmlArrayItem, so
    /// each list is a wrapper element such as AHV-AVS-Salaries around one item element, such as
    /// AHV-AVS-Salary, per entry. A null list writes no wrapper, while an empty list writes an
    /// empty wrapper.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Person
    {
        public Particulars Particulars { get; set; }

        public Work Work { get; set; }

        [XmlArray("AHV-AVS-Salaries")]
        [XmlArrayItem("AHV-AVS-Salary")]
        public List<AHV_AVS_Salary> AHV_AVS_Salaries { get; set; }

        [XmlArray("FAK-CAF-Salaries")]
        [XmlArrayItem("FAK-CAF-Salary")]
        public List<FAK_CAF_Salary> FAK_CAF_Salaries { get; set; }

        [XmlArray("KTG-AMC-Salaries")]
        [XmlArrayItem("KTG-AMC-Salary")]
        public List<KTG_AMC_Salary> KTG_AMC_Salaries { get; set; }

        [XmlArray("UVG-LAA-Salaries")]
        [XmlArrayItem("UVG-LAA-Salary")]
        public List<UVG_LAA_Salary> UVG_LAA_Salaries { get; set; }

        [XmlArray("UVGZ-LAAC-Salaries")]
        [XmlArrayItem("UVGZ-LAAC-Salary")]
        public List<UVGZ_LAAC_Salary> UVGZ_LAAC_Salaries { get; set; }

        [XmlArray("TaxAtSourceSalaries")]
        [XmlArrayItem("TaxAtSourceSalary")]
        public List<TaxAtSourceSalary> TaxAtSourceSalaries { get; set; }

        public TaxSalaries TaxSalaries { get; set; }

        [XmlArray("StatisticSalaries")]
        [XmlArrayItem("StatisticSalary")]
        public List<StatisticSalary> StatisticSalaries { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Particulars
    {
        public SocialInsuranceIdentification SocialInsuranceIdentification { get; set; }

        public string EmployeeNumber { get; set; }

        public string Lastname { get; set; }

        public string Firstname { get; set; }

        /// <summary>
        /// Sex, ResidenceCanton and MunicipalityID are nullable and each has a ShouldSerialize
        /// method below, which XmlSerializer calls so that a null value is left out instead of
        /// being written as an xsi:nil element.
        /// </summary>
        public Sex? Sex { get; set; }

        public string DateOfBirth { get; set; }

        public string Nationality { get; set; }

        public string ResidenceCategory { get; set; }

        public CantonAndEX? ResidenceCanton { get; set; }

        public int? MunicipalityID { get; set; }

        public CivilStatusAndDate CivilStatus { get; set; }

        public SingleParent SingleParent { get; set; }

        /// <summary>
        /// LanguageCode is not nullable, so it is always written, as "de" when unset.
        /// </summary>
        public LanguageCode LanguageCode { get; set; }

        public string EmailAddress { get; set; }

        public Address Address { get; set; }

        /// <summary>
        /// XmlSerializer finds these methods by the pattern ShouldSerialize plus the property name.
        /// Renaming a property without its method makes the null case appear as a nil element
        /// again.
        /// </summary>
        public bool ShouldSerializeSex() => Sex.HasValue;

        public bool ShouldSerializeResidenceCanton() => ResidenceCanton.HasValue;

        public bool ShouldSerializeMunicipalityID() => MunicipalityID.HasValue;
    }

    /// <summary>
    /// Both children are written when non-null: SVASNumber as text, and unknown as an empty element
    /// named "unknown" after the lower-case property.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class SocialInsuranceIdentification
    {
        public string SVASNumber { get; set; }

        public Unknown unknown { get; set; }
    }

    /// <summary>
    /// Unknown and SingleParent have no members and carry nothing but their presence, written as
    /// empty elements when the property is non-null.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Unknown
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class SingleParent
    {
    }

    /// <summary>
    /// Written under the element name CivilStatus, the property name in Particulars, with Status as
    /// the CivilStatus member name and ValidAsOf as a formatted date string.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class CivilStatusAndDate
    {
        public CivilStatus Status { get; set; }

        public string ValidAsOf { get; set; }
    }

    /// <summary>
    /// The dates are strings and are left out when null. ActivityRate and LeaveEntitlement are
    /// plain ints and always written, as 0 when unset.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class Work
    {
        public string EntryDate { get; set; }

        public string WithdrawalDate { get; set; }

        public int ActivityRate { get; set; }

        public int LeaveEntitlement { get; set; }

        public WorkingTime WorkingTime { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class WorkingTime
    {
        public string WeeklyHours { get; set; }

        /// <summary>
        /// WeeklyLessons is written only when it has a value, through ShouldSerializeWeeklyLessons.
        /// WeeklyHours is a string and is left out when null.
        /// </summary>
        public int? WeeklyLessons { get; set; }

        public bool ShouldSerializeWeeklyLessons() => WeeklyLessons.HasValue;
    }

    /// <summary>
    /// The element names are the lower-case property names, from and until.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class TimePeriod
    {
        public string from { get; set; }

        public string until { get; set; }
    }

    /// <summary>
    /// InstitutionIDRef is written as the institutionIDRef attribute and left out when null. The
    /// amounts are strings written as formatted, and each is left out when null.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class AHV_AVS_Salary
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        public TimePeriod AccountingTime { get; set; }

        public AHV_AVS_DeclarationCategory DeclarationCategory { get; set; }

        [XmlElement("AHV-AVS-Income")]
        public string AHV_AVS_Income { get; set; }

        [XmlElement("AHV-AVS-Open")]
        public string AHV_AVS_Open { get; set; }

        [XmlElement("ALV-AC-Income")]
        public string ALV_AC_Income { get; set; }

        [XmlElement("ALV-AC-Open")]
        public string ALV_AC_Open { get; set; }

        [XmlElement("ALVZ-ACS-Income")]
        public string ALVZ_ACS_Income { get; set; }
    }

    /// <summary>
    /// Entry and Withdrawal here are typed as the base class, so they carry only ValidAsOf and no
    /// Reason, unlike DeclarationCategory.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class AHV_AVS_DeclarationCategory
    {
        public DeclarationCategoryDetailBase Entry { get; set; }

        public DeclarationCategoryDetailBase Withdrawal { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class DeclarationCategoryDetailBase
    {
        public string ValidAsOf { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class DeclarationCategory
    {
        public DeclarationCategoryDetailEntry Entry { get; set; }

        public DeclarationCategoryDetailWithdrawal Withdrawal { get; set; }

        /// <summary>
        /// Mutation uses XmlElement on a list, so each entry is a repeated Mutation element with no
        /// wrapper, while Entry and Withdrawal appear at most once.
        /// </summary>
        [XmlElement("Mutation")]
        public List<DeclarationCategoryDetailMutation> Mutation { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class DeclarationCategoryDetailEntry : DeclarationCategoryDetailBase
    {
        /// <summary>
        /// Reason is nullable and is left out when null through ShouldSerializeReason. ValidAsOf
        /// comes from the base class.
        /// </summary>
        public DeclarationCategoryReasonEntry? Reason { get; set; }

        public bool ShouldSerializeReason() => Reason.HasValue;
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class DeclarationCategoryDetailWithdrawal : DeclarationCategoryDetailBase
    {
        /// <summary>
        /// Reason here is not nullable and has no ShouldSerialize method, so every withdrawal
        /// writes a Reason, Austritt (0) when unset.
        /// </summary>
        public DeclarationCategoryReasonWithdrawal Reason { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class DeclarationCategoryDetailMutation : DeclarationCategoryDetailBase
    {
        public DeclarationCategoryReasonMutation? Reason { get; set; }

        public bool ShouldSerializeReason() => Reason.HasValue;
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class FAK_CAF_Salary
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        [XmlElement("FAK-CAF-Period")]
        public TimePeriod FAK_CAF_Period { get; set; }

        /// <summary>
        /// Nullable and written only when set; when set it may be any canton code or EX.
        /// </summary>
        [XmlElement("FAK-CAF-WorkplaceCanton")]
        public CantonAndEX? FAK_CAF_WorkplaceCanton { get; set; }

        [XmlElement("FAK-CAF-ContributorySalary")]
        public string FAK_CAF_ContributorySalary { get; set; }

        /// <summary>
        /// A wrapper element holding the per-person supplement amount string.
        /// </summary>
        [XmlElement("FAK-CAF-FamilyIncomeSupplement")]
        public FAK_CAF_FamilyIncomeSupplement FAK_CAF_FamilyIncomeSupplement { get; set; }

        public bool ShouldSerializeFAK_CAF_WorkplaceCanton() => FAK_CAF_WorkplaceCanton.HasValue;
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class FAK_CAF_FamilyIncomeSupplement
    {
        [XmlElement("FAK-CAF-FamilyIncomeSupplementPerPerson")]
        public string FAK_CAF_FamilyIncomeSupplementPerPerson { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class KTG_AMC_Salary
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        public TimePeriod AccountingTime { get; set; }

        /// <summary>
        /// KTG-AMC-Code, the contributory salary and Reference-AHV-AVS-Salary are strings, each
        /// written as set and left out when null.
        /// </summary>
        [XmlElement("KTG-AMC-Code")]
        public string KTG_AMC_Code { get; set; }

        [XmlElement("KTG-AMC-ContributorySalary")]
        public string KTG_AMC_ContributorySalary { get; set; }

        [XmlElement("Reference-AHV-AVS-Salary")]
        public string Reference_AHV_AVS_Salary { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class UVG_LAA_Salary
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        public TimePeriod AccountingTime { get; set; }

        /// <summary>
        /// UVG-LAA-Code is a string written as given; the three amounts follow in the order base,
        /// contributory, gross.
        /// </summary>
        [XmlElement("UVG-LAA-Code")]
        public string UVG_LAA_Code { get; set; }

        [XmlElement("UVG-LAA-BaseSalary")]
        public string UVG_LAA_BaseSalary { get; set; }

        [XmlElement("UVG-LAA-ContributorySalary")]
        public string UVG_LAA_ContributorySalary { get; set; }

        [XmlElement("UVG-LAA-GrossSalary")]
        public string UVG_LAA_GrossSalary { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class UVGZ_LAAC_Salary
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        public TimePeriod AccountingTime { get; set; }

        /// <summary>
        /// Same layout as UVG_LAA_Salary, without a gross salary element.
        /// </summary>
        [XmlElement("UVGZ-LAAC-Code")]
        public string UVGZ_LAAC_Code { get; set; }

        [XmlElement("UVGZ-LAAC-BaseSalary")]
        public string UVGZ_LAAC_BaseSalary { get; set; }

        [XmlElement("UVGZ-LAAC-ContributorySalary")]
        public string UVGZ_LAAC_ContributorySalary { get; set; }
    }
}
