namespace Commons
{
    /// <summary>
    /// The payment type of a payout (dta_art / dtaart): the DTA record types 827 (domestic),
    /// 830 (foreign) and 836 (IBAN), and foreign payments outside the euro zone.
    /// </summary>
    public enum ZahlungsTyp
    {
        // constants are stored in db (do NOT CHANGE)
        [LocalizedDescription("ZahlungsTyp_INLAND", typeof(Properties.Resources))]
        INLAND = 1,

        [LocalizedDescription("ZahlungsTyp_AUSLAND", typeof(Properties.Resources))]
        AUSLAND = 2,

        [LocalizedDescription("ZahlungsTyp_IBAN", typeof(Properties.Resources))]
        IBAN = 3,

        /// <summary>
        /// A payout of this type names the bank by BIC as a foreign non-euro account.
        /// </summary>
        [LocalizedDescription("ZahlungsTyp_AUSLAND_NOT_EUR", typeof(Properties.Resources))]
        AUSLAND_NOT_EUR = 4,
        // The code gives no numbers for these; they follow 4 in the order the code first names
        // them. ISO20022_PAIN_001_003_03 is another name of CTA: both require an IBAN account.
        SEPA = 5,
        POST_MEX = 6,
        CTA = 7,
        ISO20022_PAIN_001_003_03 = CTA
    }
}
