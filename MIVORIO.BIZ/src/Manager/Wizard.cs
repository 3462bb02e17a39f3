/*
 * Enumerates two wizard choices, Mitarbeiter and Stelle.
 */
namespace MIVORIO.BIZ.Manager
{
    public enum Wizard
    {
        Mitarbeiter, Stelle
    }
}
