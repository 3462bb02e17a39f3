/*
 * Names four kinds, 0 to 3, each with a resource key of the same name and no aliases.
 * AnwartschaftlicheRechte is 0 and so the default.
 */
namespace Commons
{
    public enum MitBeteiligungOhneStEinkommen
    {
        [LocalizedDescription("MitBeteiligungOhneStEinkommen_AnwartschaftlicheRechte", typeof(Properties.Resources))]
        AnwartschaftlicheRechte = 0,

        /// <summary>
        /// This name and NichtBörsenkotiertOderGesperrt contain umlauts, which Enum.Parse by name
        /// needs exactly.
        /// </summary>
        [LocalizedDescription("MitBeteiligungOhneStEinkommen_Veräusserungssperre", typeof(Properties.Resources))]
        Veräusserungssperre = 1,

        [LocalizedDescription("MitBeteiligungOhneStEinkommen_NichtBewertbareOptionen", typeof(Properties.Resources))]
        NichtBewertbareOptionen = 2,

        [LocalizedDescription("MitBeteiligungOhneStEinkommen_NichtBörsenkotiertOderGesperrt", typeof(Properties.Resources))]
        NichtBörsenkotiertOderGesperrt = 3
    }
}
