namespace Commons
{
    /// <summary>
    /// the type of waged remuneration certificate
    /// </summary>
    public enum LohnausweisTyp
    {
        // constants are stored in db (do NOT CHANGE)
        [LocalizedDescription("LohnausweisTyp_A_Lohnausweis", typeof(Properties.Resources))]
        A_Lohnausweis = 0,

        /// <summary>
        /// Only 0 and 1 are defined, and both are stored.
        /// </summary>
        [LocalizedDescription("LohnausweisTyp_B_Rentenbescheinigung", typeof(Properties.Resources))]
        B_Rentenbescheinigung = 1,
        // the salary certificate, as the Swissdec tax builder names it
        [LocalizedDescription("LohnausweisTyp_A_Lohnausweis", typeof(Properties.Resources))]
        nla = A_Lohnausweis,
      
    }
}
