using Commons.Properties;

namespace Commons
{
    /// <summary>
    /// The values start at 1, so 0 is not a valid payout method.
    /// </summary>
    public enum AuszahlungsArt
    {
        [LocalizedDescription("AuszahlungsArt_GEMAESS_OPTIONEN", typeof(Resources))]
        GEMAESS_OPTIONEN = 1,

        [LocalizedDescription("AuszahlungsArt_SALAER", typeof(Resources))]
        SALAER = 2,

        [LocalizedDescription("AuszahlungsArt_KEIN_SALAER", typeof(Resources))]
        KEIN_SALAER = 3,

        /// <summary>
        /// The names the payment code uses: DTA counts as salary as the dtasalaerzahlung option
        /// says (GEMAESS_OPTIONEN), CONSOLIDATED always (SALAER).
        /// </summary>
        [LocalizedDescription("AuszahlungsArt_GEMAESS_OPTIONEN", typeof(Resources))]
        DTA = GEMAESS_OPTIONEN,
        [LocalizedDescription("AuszahlungsArt_SALAER", typeof(Resources))]
        CONSOLIDATED = SALAER,
    }
}
