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

        // the same two values under the names the other parts use
        [LocalizedDescription("Geschlecht_Maennlich", typeof(Properties.Resources))]
        Male = Maennlich,
        [LocalizedDescription("Geschlecht_Maennlich", typeof(Properties.Resources))]
        MALE = Maennlich,
        [LocalizedDescription("Geschlecht_Maennlich", typeof(Properties.Resources))]
        Mann = Maennlich,
        [LocalizedDescription("Geschlecht_Maennlich", typeof(Properties.Resources))]
        mannlich = Maennlich,
        [LocalizedDescription("Geschlecht_Weiblich", typeof(Properties.Resources))]
        Female = Weiblich,
        [LocalizedDescription("Geschlecht_Weiblich", typeof(Properties.Resources))]
        Frau = Weiblich,
        [LocalizedDescription("Geschlecht_Weiblich", typeof(Properties.Resources))]
        weiblich = Weiblich,
    }
}
