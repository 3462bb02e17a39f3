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
    }
}
