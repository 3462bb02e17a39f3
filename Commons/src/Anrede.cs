/*
 * Two salutations, Frau 0 and Herr 2, each with a localized description.
 */
using Commons.Properties;

namespace Commons
{
    public enum Anrede
    {
        [LocalizedDescription("Anrede_Frau", typeof(Resources))]
        Frau = 0,
        [LocalizedDescription("Anrede_Herr", typeof(Resources))]
        Herr = 2
    }
}
