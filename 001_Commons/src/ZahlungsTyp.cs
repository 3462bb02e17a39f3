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
        AUSLAND_NOT_EUR = 4
    }
}
