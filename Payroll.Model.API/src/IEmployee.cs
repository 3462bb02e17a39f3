/*
 * Describes an employee: identity and social insurance number, civil state and partner data,
 * contact details, addresses and nationality. It also holds tax-related settings and template
 * flags. Most enum-typed members are nullable, so each can be left unset.
 */
using System;
using Commons;

namespace Payroll.Model.API
{
    public interface IEmployee
    {
        int Id { get; set; }
        
        /// <summary>
        /// The custody value is a nullable enum kept beside the plain InConcubinage flag.
        /// </summary>
        ConcubinageCustody? ConcubinageCustody { get; set; }

        bool InConcubinage { get; set; }

        Zivilstand? CivilState { get; set; }

        /// <summary>
        /// CivilStateValidFrom is nullable, so a civil state may be recorded without a start date.
        /// </summary>
        DateTime? CivilStateValidFrom { get; set; }        

        /// <summary>
        /// The partner fields cover name, birth date, social insurance number, home and work
        /// addresses, and activity and pension periods. Each period's end date is nullable.
        /// </summary>
        string PartnerLastName { get; set; }

        string PartnerFirstName { get; set; }

        DateTime? PartnerBirthDate { get; set; }

        string PartnerSocialInsuranceNr { get; set; }

        IAddress PartnerHomeTown { get; set; }

        IAddress PartnerWorkingAddress { get; set; }

        DateTime? PartnerActivityFrom { get; set; }

        DateTime? PartnerActivityTill { get; set; }

        DateTime? PartnerPensionFrom { get; set; }

        DateTime? PartnerPensionTill { get; set; }

        /// <summary>
        /// Gender is the only non-nullable enum here, so every employee always has a value.
        /// </summary>
        Geschlecht Gender { get; set; }

        Certificate? Certificate { get; set; }

        string SocialInsuranceNr { get; set; }
        
        string PersNr { get; set; }
        
        string LastName { get; set; }
        
        string FirstName { get; set; }

        Language? Language { get; set; }
        DateTime? BirthDate { get; set; }
        string Email { get; set; }
        Konfession? Confession { get; set; }
        IAddress HometownAddress { get; set; }
        IAddress EmploymentDomicileAddress { get; set; }
        INationality Nationality { get; set; }
        string MobilePhoneNumber { get; set; }
        string PhoneNumber { get; set; }
                
        /// <summary>
        /// Fk_Fak is a nullable int rather than an object reference.
        /// </summary>
        int? Fk_Fak { get; set; }

        QstWohnsitzAusland? KindOfResidence { get; set; }

        string ShortName { get; set; }

        /// <summary>
        /// IsTemplate marks the record as a template.
        /// </summary>
        bool IsTemplate { get; set; }

        bool SpecialGrantTaxAtSourceCode { get; set; }
    }
}
