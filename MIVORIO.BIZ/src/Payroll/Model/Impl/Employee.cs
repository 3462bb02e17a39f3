/*
 * An employee with partner, addresses and tax-at-source data, as ModelConverter builds it from sal_mitarbeiter,
 * PersStruct and the employee history.
 */
using System;
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    /// <summary>
    /// A plain data holder: every member is an auto-property with no checks and no derived values,
    /// so whatever a builder assigns is kept as given, and keeping related members consistent is
    /// left to that builder.
    /// </summary>
    public class Employee : IEmployee
    {
        public int Id { get; set; }
        /// <summary>
        /// This nullable enum, like the nullable enums and dates below, stays null when no value is
        /// assigned, which differs from the enum's zero member.
        /// </summary>
        public ConcubinageCustody? ConcubinageCustody { get; set; }
        public bool InConcubinage { get; set; }
        public Zivilstand? CivilState { get; set; }
        public DateTime? CivilStateValidFrom { get; set; }
        public string PartnerLastName { get; set; }
        public string PartnerFirstName { get; set; }
        public DateTime? PartnerBirthDate { get; set; }
        public string PartnerSocialInsuranceNr { get; set; }
        public IAddress PartnerHomeTown { get; set; }
        public IAddress PartnerWorkingAddress { get; set; }
        public DateTime? PartnerActivityFrom { get; set; }
        public DateTime? PartnerActivityTill { get; set; }
        public DateTime? PartnerPensionFrom { get; set; }
        public DateTime? PartnerPensionTill { get; set; }
        /// <summary>
        /// Neither flag is computed from the partner activity or pension dates above; each is set
        /// on its own, so a flag can disagree with those dates.
        /// </summary>
        public bool PartnerPensioned { get; set; }
        public bool PartnerWorking { get; set; }
        /// <summary>
        /// Gender cannot be null, unlike the nullable enums, so an unset value reads as the enum's
        /// zero member.
        /// </summary>
        public Geschlecht Gender { get; set; }
        public Certificate? Certificate { get; set; }
        public string SocialInsuranceNr { get; set; }
        public string PersNr { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public Language? Language { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Email { get; set; }
        public Konfession? Confession { get; set; }
        /// <summary>
        /// The address and nationality members are interface references and stay null unless
        /// assigned.
        /// </summary>
        public IAddress HometownAddress { get; set; }
        public IAddress EmploymentDomicileAddress { get; set; }
        public INationality Nationality { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string PhoneNumber { get; set; }
        public int? Fk_Fak { get; set; }
        public QstWohnsitzAusland? KindOfResidence { get; set; }
        public string ShortName { get; set; }
        public bool IsTemplate { get; set; }
        public bool SpecialGrantTaxAtSourceCode { get; set; }
        public bool IsDomicileInCH { get; set; }
        public bool IsXBorder { get; set; }
        public string QstCountry { get; set; }
        public string ReportPwd { get; set; }
    }
}
