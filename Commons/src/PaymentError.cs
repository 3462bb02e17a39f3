/*
 * Lists the errors a payment run can report, each with display text taken from the resource key in
 * its attribute. Fifteen members are single bits from 1 to 16384, declared from highest to lowest.
 * The other 54 are plain codes from 100000 to 100054. No value appears in both ranges, but their
 * bits overlap, so a receiver must check which range a value lies in before it tests any bits.
 */
namespace Commons
{
    /// <summary>
    /// The values up to 16384 are single bits, so several of them can be combined into one error
    /// mask.
    /// </summary>
    public enum PaymentError
    {
        /// <summary>
        /// 16384 is the highest flag bit.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_FIRMAKONTOFEHLT", typeof(Properties.Resources))]
        ERROR_FIRMAKONTOFEHLT = 16384,

        /// <summary>
        /// Each flag below halves the one before it, down to 1. All fifteen set together give 16384
        /// * 2 - 1 = 32767, the largest mask the flag range can form.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_AUSBETRAGZUGROSS", typeof(Properties.Resources))]
        ERROR_AUSBETRAGZUGROSS = 8192,

        /// <summary>
        /// The currency and country ISO checks use separate bits. One mask can carry both: 4096 |
        /// 2048 = 6144, and 6144 &amp; 4096 is non-zero.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_ISOCODE_CURRENCY", typeof(Properties.Resources))]
        ERROR_ISOCODE_CURRENCY = 4096,

        [LocalizedDescription("PaymentError_ERROR_ISOCODE_COUNTRY", typeof(Properties.Resources))]
        ERROR_ISOCODE_COUNTRY = 2048,

        /// <summary>
        /// The 70000 in the name is not the value. The member is bit 1024, and 70000 plays no part
        /// in any mask.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_LOHNCODE_70000", typeof(Properties.Resources))]
        ERROR_LOHNCODE_70000 = 1024,

        /// <summary>
        /// Bit 512 is a flag. The later single codes DIFFERENT_MITARBEITER and
        /// PaymentsAndPositionHaveDifferentEmployee also name an employee mismatch, but they are
        /// not bits and cannot be combined with this one.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_EMPLOYEE_MISMATCH", typeof(Properties.Resources))]
        ERROR_EMPLOYEE_MISMATCH = 512,

        /// <summary>
        /// A zero net (256) and a zero payout (4) are different bits, so both can be set in one
        /// mask. For example, 256 | 4 = 260.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_NETTONULL", typeof(Properties.Resources))]
        ERROR_NETTONULL = 256,

        [LocalizedDescription("PaymentError_ERROR_FAKONTOFEHLT", typeof(Properties.Resources))]
        ERROR_FAKONTOFEHLT = 128,

        /// <summary>
        /// A combined mask such as ERROR_NETTONULL | ERROR_MAKONTOFEHLT = 256 + 64 = 320 matches no
        /// declared member. Each flag must be read with its own test, for example 320 &amp; 64 !=
        /// 0.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_MAKONTOFEHLT", typeof(Properties.Resources))]
        ERROR_MAKONTOFEHLT = 64,

        [LocalizedDescription("PaymentError_ERROR_MACLEARINGFEHLT", typeof(Properties.Resources))]
        ERROR_MACLEARINGFEHLT = 32,

        /// <summary>
        /// Bits 16 and 8 cover the beneficiary name and postal code. Their single-code counterparts
        /// are MissingBegName (100034) and MissingBegPlz (100035).
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_BEGNAMEFEHLT", typeof(Properties.Resources))]
        ERROR_BEGNAMEFEHLT = 16,

        [LocalizedDescription("PaymentError_ERROR_BEGPLZFEHLT", typeof(Properties.Resources))]
        ERROR_BEGPLZFEHLT = 8,

        [LocalizedDescription("PaymentError_ERROR_AUSBETRAGNULL", typeof(Properties.Resources))]
        ERROR_AUSBETRAGNULL = 4,

        /// <summary>
        /// Bit 2 sits between ERROR_AUSBETRAGNULL (4) and ERROR_JAHRFIXIERT (1), so the lowest
        /// three flags together make 7.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_NETTOKLEINERAUSBETRAG", typeof(Properties.Resources))]
        ERROR_NETTOKLEINERAUSBETRAG = 2,

        /// <summary>
        /// 1 is the lowest flag bit.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_JAHRFIXIERT", typeof(Properties.Resources))]
        ERROR_JAHRFIXIERT = 1,


        /// <summary>
        /// The values from here on are not powers of two. Treat them as single codes, not as flags
        /// to combine.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_BIC_FIRMA_EMPTY", typeof(Properties.Resources))]
        ERROR_BIC_FIRMA_EMPTY = 100000,

        /// <summary>
        /// The single codes overlap flag bits. 100000 = 65536 + 32768 + 1024 + 512 + 128 + 32, and
        /// this member adds 1 to that. A bit test such as value &amp; 1 on 100001 therefore matches
        /// ERROR_JAHRFIXIERT even though no flag was set.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_BIC_MIT_EMPTY", typeof(Properties.Resources))]
        ERROR_BIC_MIT_EMPTY = 100001,

        [LocalizedDescription("PaymentError_ERROR_UNKNOWN", typeof(Properties.Resources))]
        ERROR_UNKNOWN = 100002,

        /// <summary>
        /// The codes go up by one from 100000 to 100003, then jump to 100005. No member has the
        /// value 100004.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_BEGSTRASSEFEHLT", typeof(Properties.Resources))]
        ERROR_BEGSTRASSEFEHLT = 100003,

        [LocalizedDescription("PaymentError_ERROR_KTO_NOT_IBAN", typeof(Properties.Resources))]
        ERROR_KTO_NOT_IBAN = 100005,

        [LocalizedDescription("PaymentError_ERROR_NO_AUSZAHLUNGSTYPE", typeof(Properties.Resources))]
        ERROR_NO_AUSZAHLUNGSTYPE = 100006,

        [LocalizedDescription("PaymentError_ERROR_KEIN_ORTSCHAFT_GEFUNDEN", typeof(Properties.Resources))]
        ERROR_KEIN_ORTSCHAFT_GEFUNDEN = 100007,

        [LocalizedDescription("PaymentError_ERROR_ORTSCHAFT_GELÖSCHT", typeof(Properties.Resources))]
        ERROR_ORTSCHAFT_GELÖSCHT = 100008,

        [LocalizedDescription("PaymentError_ERROR_MITSTRASSEFEHLT", typeof(Properties.Resources))]
        ERROR_MITSTRASSEFEHLT = 100009,

        [LocalizedDescription("PaymentError_ERROR_KEIN_FIRMA_ORTSCHAFT", typeof(Properties.Resources))]
        ERROR_KEIN_FIRMA_ORTSCHAFT = 100010,

        /// <summary>
        /// 100011 closes the first run of single codes. The builder codes that follow continue
        /// straight on from 100012.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_KEIN_RESTBETRAG_KONTO", typeof(Properties.Resources))]
        ERROR_KEIN_RESTBETRAG_KONTO = 100011,

        /// <summary>
        /// The codes the payment builders and services report (single codes, not flags).
        /// </summary>
        [LocalizedDescription("PaymentError_AUSZAHLUNGSTYP_NOT_SET", typeof(Properties.Resources))]
        AUSZAHLUNGSTYP_NOT_SET = 100012,

        [LocalizedDescription("PaymentError_BeneficiaryAddressMissing", typeof(Properties.Resources))]
        BeneficiaryAddressMissing = 100013,

        [LocalizedDescription("PaymentError_BeneficiaryStreetMissing", typeof(Properties.Resources))]
        BeneficiaryStreetMissing = 100014,

        [LocalizedDescription("PaymentError_BothOrtschaftenDeleted", typeof(Properties.Resources))]
        BothOrtschaftenDeleted = 100015,

        /// <summary>
        /// CompanyAccountNotSet, CompanyNoAccount, FIRMAKONTO_NOT_FOUND and MissingCompanyAccount
        /// each have their own value. A check for a missing company account has to list every code
        /// it accepts.
        /// </summary>
        [LocalizedDescription("PaymentError_CompanyAccountNotSet", typeof(Properties.Resources))]
        CompanyAccountNotSet = 100016,

        [LocalizedDescription("PaymentError_CompanyNoAccount", typeof(Properties.Resources))]
        CompanyNoAccount = 100017,

        [LocalizedDescription("PaymentError_CompanyNoBic", typeof(Properties.Resources))]
        CompanyNoBic = 100018,

        [LocalizedDescription("PaymentError_DIFFERENT_MITARBEITER", typeof(Properties.Resources))]
        DIFFERENT_MITARBEITER = 100019,

        [LocalizedDescription("PaymentError_EMPTY_BERECHNUNG", typeof(Properties.Resources))]
        EMPTY_BERECHNUNG = 100020,

        [LocalizedDescription("PaymentError_EmployeeAdressesMissing", typeof(Properties.Resources))]
        EmployeeAdressesMissing = 100021,

        [LocalizedDescription("PaymentError_EmployeeCountryCode", typeof(Properties.Resources))]
        EmployeeCountryCode = 100022,

        [LocalizedDescription("PaymentError_EmployeeNameMissing", typeof(Properties.Resources))]
        EmployeeNameMissing = 100023,

        /// <summary>
        /// EmployeeNoBic (100024) and MissingMitSwift (100042) are separate values even though both
        /// concern the employee's bank identifier. Comparing with one of them does not match the
        /// other.
        /// </summary>
        [LocalizedDescription("PaymentError_EmployeeNoBic", typeof(Properties.Resources))]
        EmployeeNoBic = 100024,

        [LocalizedDescription("PaymentError_EmployeeNoClearing", typeof(Properties.Resources))]
        EmployeeNoClearing = 100025,

        [LocalizedDescription("PaymentError_FIRMAKONTO_NOT_FOUND", typeof(Properties.Resources))]
        FIRMAKONTO_NOT_FOUND = 100026,

        [LocalizedDescription("PaymentError_ISO_CODE_INVALID", typeof(Properties.Resources))]
        ISO_CODE_INVALID = 100027,

        /// <summary>
        /// InvalidCountryCode and InvalidCountrycode differ only in letter case, and both point to
        /// the same resource key. A user sees the same text for 100028 and 100029, but the two
        /// values compare unequal.
        /// </summary>
        [LocalizedDescription("PaymentError_InvalidCountryCode", typeof(Properties.Resources))]
        InvalidCountryCode = 100028,

        [LocalizedDescription("PaymentError_InvalidCountryCode", typeof(Properties.Resources))]
        InvalidCountrycode = 100029,

        [LocalizedDescription("PaymentError_InvalidCurrencyCode", typeof(Properties.Resources))]
        InvalidCurrencyCode = 100030,

        [LocalizedDescription("PaymentError_InvalidOrtschaftPlzCombination", typeof(Properties.Resources))]
        InvalidOrtschaftPlzCombination = 100031,

        [LocalizedDescription("PaymentError_InvalidPaymentSetup", typeof(Properties.Resources))]
        InvalidPaymentSetup = 100032,

        [LocalizedDescription("PaymentError_MISSING_FIRMA_ORT", typeof(Properties.Resources))]
        MISSING_FIRMA_ORT = 100033,

        [LocalizedDescription("PaymentError_MissingBegName", typeof(Properties.Resources))]
        MissingBegName = 100034,

        [LocalizedDescription("PaymentError_MissingBegPlz", typeof(Properties.Resources))]
        MissingBegPlz = 100035,

        [LocalizedDescription("PaymentError_MissingBegStrasseEUR", typeof(Properties.Resources))]
        MissingBegStrasseEUR = 100036,

        [LocalizedDescription("PaymentError_MissingCompanyAccount", typeof(Properties.Resources))]
        MissingCompanyAccount = 100037,

        [LocalizedDescription("PaymentError_MissingEmployeeAccount", typeof(Properties.Resources))]
        MissingEmployeeAccount = 100038,

        [LocalizedDescription("PaymentError_MissingFirmaBic", typeof(Properties.Resources))]
        MissingFirmaBic = 100039,

        [LocalizedDescription("PaymentError_MissingFirmaKontonr", typeof(Properties.Resources))]
        MissingFirmaKontonr = 100040,

        [LocalizedDescription("PaymentError_MissingMitStrasseEUR", typeof(Properties.Resources))]
        MissingMitStrasseEUR = 100041,

        [LocalizedDescription("PaymentError_MissingMitSwift", typeof(Properties.Resources))]
        MissingMitSwift = 100042,

        [LocalizedDescription("PaymentError_MissingPersClearingnr", typeof(Properties.Resources))]
        MissingPersClearingnr = 100043,

        /// <summary>
        /// MissingPersKontoNrIBAN (100044) and MissingPersKontonr (100045) are separate codes. A
        /// test for a missing employee account number does not match both unless it names both.
        /// </summary>
        [LocalizedDescription("PaymentError_MissingPersKontoNrIBAN", typeof(Properties.Resources))]
        MissingPersKontoNrIBAN = 100044,

        [LocalizedDescription("PaymentError_MissingPersKontonr", typeof(Properties.Resources))]
        MissingPersKontonr = 100045,

        [LocalizedDescription("PaymentError_NO_REST_BETRAG", typeof(Properties.Resources))]
        NO_REST_BETRAG = 100046,

        [LocalizedDescription("PaymentError_PaymentCapsense", typeof(Properties.Resources))]
        PaymentCapsense = 100047,

        [LocalizedDescription("PaymentError_PaymentsAndPositionHaveDifferentEmployee", typeof(Properties.Resources))]
        PaymentsAndPositionHaveDifferentEmployee = 100048,

        [LocalizedDescription("PaymentError_PaypaymentTypeIsMissing", typeof(Properties.Resources))]
        PaypaymentTypeIsMissing = 100049,

        [LocalizedDescription("PaymentError_REQUIRED_LOHNART_BERECHNUNG", typeof(Properties.Resources))]
        REQUIRED_LOHNART_BERECHNUNG = 100050,

        [LocalizedDescription("PaymentError_SalaryPositionPaymentHasWrongSalaryPosition", typeof(Properties.Resources))]
        SalaryPositionPaymentHasWrongSalaryPosition = 100051,

        [LocalizedDescription("PaymentError_SalaryPositionPaymentIsWrong", typeof(Properties.Resources))]
        SalaryPositionPaymentIsWrong = 100052,

        /// <summary>
        /// A zero salary-position payment has its own code, 100053. It is not the flag
        /// ERROR_AUSBETRAGNULL (4), so a bit test for 4 does not catch it.
        /// </summary>
        [LocalizedDescription("PaymentError_SalaryPositionPaymentIsZero", typeof(Properties.Resources))]
        SalaryPositionPaymentIsZero = 100053,

        /// <summary>
        /// 100054 is the highest value. The single codes cover 100000 to 100054 except 100004,
        /// which gives 54 members, and none of them is a power of two.
        /// </summary>
        [LocalizedDescription("PaymentError_UnableToGetBalanceAccount", typeof(Properties.Resources))]
        UnableToGetBalanceAccount = 100054
    }
}
