/*
 * Codes Keine as -1 and four kinds as 1 to 4. Three of the four kinds gain two more names each,
 * and each extra name carries the same key as its target. Because Keine is -1, default(LSE) is 0,
 * an unnamed value rather than Keine.
 */
namespace Commons
{
    /// <summary>
    /// legal situation of employees
    /// </summary>
    public enum LSE
    {
        // constants are stored in db (do NOT CHANGE)

        [LocalizedDescription("LSE_Keine", typeof(Properties.Resources))]
        Keine = -1,

        /// <summary>
        /// Lohnvereinbarung, value 1, is the only positive value without a second name.
        /// </summary>
        [LocalizedDescription("LSE_Lohnvereinbarung", typeof(Properties.Resources))]
        Lohnvereinbarung = 1,

        [LocalizedDescription("LSE_AusbildungdesArbeitnehmers", typeof(Properties.Resources))]
        AusbildungdesArbeitnehmers = 2,

        [LocalizedDescription("LSE_BeruflicheStellungdesArbeitnehmers", typeof(Properties.Resources))]
        BeruflicheStellungdesArbeitnehmers = 3,

        [LocalizedDescription("LSE_ArbeitsVertrag", typeof(Properties.Resources))]
        ArbeitsVertrag = 4,
        // the names the staff report and the Swissdec statistics read
        [LocalizedDescription("LSE_AusbildungdesArbeitnehmers", typeof(Properties.Resources))]
        Ausbildung = AusbildungdesArbeitnehmers,
        [LocalizedDescription("LSE_AusbildungdesArbeitnehmers", typeof(Properties.Resources))]
        Education = AusbildungdesArbeitnehmers,
        [LocalizedDescription("LSE_BeruflicheStellungdesArbeitnehmers", typeof(Properties.Resources))]
        beruflicheStellung = BeruflicheStellungdesArbeitnehmers,
        [LocalizedDescription("LSE_BeruflicheStellungdesArbeitnehmers", typeof(Properties.Resources))]
        Position = BeruflicheStellungdesArbeitnehmers,
        /// <summary>
        /// Arbeitsvertrag differs from ArbeitsVertrag only in letter case. Enum.Parse without
        /// ignoreCase tells them apart, with ignoreCase either one matches, and both are 4.
        /// </summary>
        [LocalizedDescription("LSE_ArbeitsVertrag", typeof(Properties.Resources))]
        Arbeitsvertrag = ArbeitsVertrag,
        [LocalizedDescription("LSE_ArbeitsVertrag", typeof(Properties.Resources))]
        Contract = ArbeitsVertrag,
    }
}
