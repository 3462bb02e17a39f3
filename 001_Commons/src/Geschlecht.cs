namespace Commons
{
    /// <summary>
    /// the sex of the person
    /// </summary>
    public enum Geschlecht
    {
        // constants are stored in db (do NOT CHANGE)
        [LocalizedDescription("Geschlecht_Maennlich", typeof(Properties.Resources))]
        Maennlich = 1,

        /// <summary>
        /// The values start at 1, so 0 is not a valid sex.
        /// </summary>
        [LocalizedDescription("Geschlecht_Weiblich", typeof(Properties.Resources))]
        Weiblich = 2,

        /// <summary>
        /// Other names of the same two values, as some callers spell them.
        /// </summary>
        Mann = Maennlich,
        Frau = Weiblich,
    }
}
