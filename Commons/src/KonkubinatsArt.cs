namespace Commons
{
    /// <summary>
    /// Concubinage defines the type of tax calculation
    /// </summary>
    public enum KonkubinatsArt
    {
        // constants are stored in db (do NOT CHANGE)
        [LocalizedDescription("Konkubinatsart_yes", typeof(Properties.Resources))]
        Yes = 0,

        /// <summary>
        /// Yes is 0 and No is 1, the reverse of the usual bool mapping. Do not cast a bool to this
        /// type.
        /// </summary>
        [LocalizedDescription("Konkubinatsart_no", typeof(Properties.Resources))]
        No = 1,
        // The tax-at-source code reads No as Kein; the Swissdec export reads two more kinds, which the
        // code gives no number, so they follow 1.
        [LocalizedDescription("Konkubinatsart_no", typeof(Properties.Resources))]
        Kein = No,
        RentnerKonkubianteAndereExerzizeinkommen = 2,
        UnselbstaendigeKonkubinatePartnereinkommenWenigerAls = 3,
    }
}
