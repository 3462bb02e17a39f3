/*
 * The wage-structure statistics of one position, with the values of October.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obbenix.Payroll.Swissdec.Xml
{
    /// <summary>
    /// One statistics record per position, pointing at a Workplace through the workplaceIDRef
    /// attribute. The nullable Position, Contract and Education are left out when null through the
    /// ShouldSerialize methods, while TotalLessonsOfWork, a plain int, is always written, as 0 when
    /// unset.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class StatisticSalary
    {
        [XmlAttribute("workplaceIDRef")]
        public string WorkplaceIDRef { get; set; }

        public TimePeriod Period { get; set; }

        public string JobTitle { get; set; }

        public Position? Position { get; set; }

        public EmploymentContract? Contract { get; set; }

        public Education? Education { get; set; }

        public string TotalHoursOfWork { get; set; }

        public int TotalLessonsOfWork { get; set; }

        public string GrossEarnings { get; set; }

        public string Earnings13th { get; set; }

        public string Overtime { get; set; }

        public string SporadicBenefits { get; set; }

        public string Allowances { get; set; }

        public string FamilyIncomeSupplement { get; set; }

        public string FringeBenefits { get; set; }

        public string CapitalPayment { get; set; }

        public string OtherBenefits { get; set; }

        public string PaymentsByThird { get; set; }

        public string SocialContributions { get; set; }

        [XmlElement("BVG-LPP-RegularContribution")]
        public string BVG_LPP_RegularContribution { get; set; }

        [XmlElement("BVG-LPP-PurchaseContribution")]
        public string BVG_LPP_PurchaseContribution { get; set; }

        /// <summary>
        /// October values are nested in their own MonthValues element; null omits the whole block.
        /// </summary>
        public MonthValues October { get; set; }

        /// <summary>
        /// Each method must match its property name; without it a null value would be written as an
        /// xsi:nil element.
        /// </summary>
        public bool ShouldSerializePosition() => Position.HasValue;

        public bool ShouldSerializeContract() => Contract.HasValue;

        public bool ShouldSerializeEducation() => Education.HasValue;
    }

    /// <summary>
    /// ActivityRate and TotalLessonsOfWork are plain ints with no ShouldSerialize method, so both
    /// are always written, as 0 when unset, while null strings are omitted.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.Declaration)]
    public class MonthValues
    {
        public int ActivityRate { get; set; }

        public string TotalHoursOfWork { get; set; }

        public int TotalLessonsOfWork { get; set; }

        public string GrossEarnings { get; set; }

        public string Allowances { get; set; }

        public string FamilyIncomeSupplement { get; set; }

        public string PaymentsByThird { get; set; }

        public string SocialContributions { get; set; }

        [XmlElement("BVG-LPP-RegularContribution")]
        public string BVG_LPP_RegularContribution { get; set; }
    }
}
