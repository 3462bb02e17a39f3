/*
 * Describes an insurance record with type, optional canton, short name, contract and accounting
 * numbers, company and two insurance numbers. It also holds a UID and an enabled flag, with texts
 * from the inherited i18n interfaces.
 */
using Commons;
using Commons.API.i18n;

namespace Payroll.Model.API
{
    public interface IInsurance: I18nNoneReason, I18nBezeichnung
    {
        int Id { get; set; }

        /// <summary>
        /// VersType and Canton are nullable, so either may be unset.
        /// </summary>
        LohncodePerson? VersType { get; set; }

        Canton? Canton { get; set; }

        string ShortName { get; set; }

        string InsuranceContractNr { get; set; }

        string InsuranceContractAccountingNr { get; set; }

        string Company { get; set; }

        string InsuranceNr1 { get; set; }

        string InsuranceNr2 { get; set; }

        string UID { get; set; }

        bool Enabled { get; set; }
    }
}
