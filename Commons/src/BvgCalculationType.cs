/*
 * Distinguishes two BVG calculation kinds, 0 and 1, each with a second name; 0 is also the default
 * of an unset field.
 */
namespace Commons
{
    public enum BvgCalculationType
    {
       
        [LocalizedDescription("BvgCalculationType_VORAUSSICHTLICH", typeof(Properties.Resources))]
        VORAUSSICHTLICH = 0,
       
        [LocalizedDescription("BvgCalculationType_RÜCKWIRKEND", typeof(Properties.Resources))]
        RÜCKWIRKEND = 1,

        // the names BvgBerechnung uses (IsBvgRückwirkend 1 is RetroActive)
        [LocalizedDescription("BvgCalculationType_VORAUSSICHTLICH", typeof(Properties.Resources))]
        Regular = VORAUSSICHTLICH,

        /// <summary>
        /// RetroActive equals RÜCKWIRKEND, 1, and Enum.Parse by the German name needs the Ü.
        /// </summary>
        [LocalizedDescription("BvgCalculationType_RÜCKWIRKEND", typeof(Properties.Resources))]
        RetroActive = RÜCKWIRKEND
    }
}
