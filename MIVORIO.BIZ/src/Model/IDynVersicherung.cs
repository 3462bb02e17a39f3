/*
 * Same shape as IDynVers, except that the history is a sal_versicherungenHist reference instead of
 * an int.
 */
namespace MIVORIO.BIZ.Model
{
    public interface IDynVersicherung
    {
        sal_versicherungenHist fk_versichhist { get; }
        int Id { get; }
        string Code { get; }

        string Bezeichnung0 { get; }
        string Bezeichnung1 { get; }
        string Bezeichnung2 { get; }
        string Bezeichnung3 { get; }

        bool Archived { get; }
    }
}
