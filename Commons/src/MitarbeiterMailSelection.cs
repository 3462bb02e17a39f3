/*
 * Three selections, each with a resource key: ALL is 0 and the default, WITH_EMAIL is 1, and
 * WITHOUT_EMAIL is 2.
 */
namespace Commons
{ 
    public enum MitarbeiterMailSelection
    {
        [LocalizedDescription("MitarbeiterMailSelection_ALL", typeof(Properties.Resources))]
        ALL = 0,
        [LocalizedDescription("MitarbeiterMailSelection_WITH_EMAIL", typeof(Properties.Resources))]
        WITH_EMAIL = 1,
        [LocalizedDescription("MitarbeiterMailSelection_WITHOUT_EMAIL", typeof(Properties.Resources))]
        WITHOUT_EMAIL = 2
    }
}
