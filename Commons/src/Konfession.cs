/*
 * Codes five affiliations as 2, 3, 4, 20 and 30, each with a Konfession_ key. Four of them get a
 * second name with the same key, and otherOrNone does not. No member is 0 or 1, so
 * default(Konfession) names nothing.
 */
namespace Commons
{
    /// <summary>
    /// the type of the ecclesial affiliation
    /// </summary>
    public enum Konfession
    {
        // constants are stored in db (do NOT CHANGE)

        [LocalizedDescription("Konfession_romanCatholic", typeof(Properties.Resources))]
        romanCatholic = 2,

        [LocalizedDescription("Konfession_christianCatholic", typeof(Properties.Resources))]
        christianCatholic = 3,

        [LocalizedDescription("Konfession_reformedEvangelical", typeof(Properties.Resources))]
        reformedEvangelical = 4,

        /// <summary>
        /// jewishCommunity jumps to 20 and otherOrNone to 30. A stored 5 or 21 still casts to
        /// Konfession without error but matches no member.
        /// </summary>
        [LocalizedDescription("Konfession_jewishCommunity", typeof(Properties.Resources))]
        jewishCommunity = 20,

        [LocalizedDescription("Konfession_otherOrNone", typeof(Properties.Resources))]
        otherOrNone = 30,
        // the names the Swissdec export reads
        [LocalizedDescription("Konfession_romanCatholic", typeof(Properties.Resources))]
        RömischKatholisch = romanCatholic,
        [LocalizedDescription("Konfession_christianCatholic", typeof(Properties.Resources))]
        ChristKatholisch = christianCatholic,
        [LocalizedDescription("Konfession_reformedEvangelical", typeof(Properties.Resources))]
        Protestantisch = reformedEvangelical,
        /// <summary>
        /// KeineChristlich is 20, the same value as jewishCommunity, and it shows that member's
        /// text.
        /// </summary>
        [LocalizedDescription("Konfession_jewishCommunity", typeof(Properties.Resources))]
        KeineChristlich = jewishCommunity,
    }
}
