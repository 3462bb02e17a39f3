/*
 * Lookup targets for foreign-key checks, valued 0 to 16 in declaration order from Ortschaften to
 * Sprache. Inserting a member renumbers every member after it.
 */
namespace MIVORIO.BIZ.Validation.FkChecker
{
    public enum FkType
    {
        Ortschaften,
        Funktionen,
        FFunktionen,
        Abteilungen,
        Verwandschaftsgrad,
        Titel,
        Ausbildungen,
        Nationalitäten,
        OrgCodes,
        StelleBezeichnungen,
        Austrittsgründe,
        Sperrgründe,
        Währungen,
        MwSt,
        Bank,
        Pk,
        Sprache
    }
}
