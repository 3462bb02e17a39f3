/*
 * Read-only view of a dynamic insurance entry: an int VersicherungHistory, a code, four
 * Bezeichnung slots and an Archived flag.
 */
namespace MIVORIO.BIZ.Model
{
    public interface IDynVers
    {
        int VersicherungHistory { get; }
        int? Id { get; }
        string Code { get; }

        string Bezeichnung0 { get; }
        string Bezeichnung1 { get; }
        string Bezeichnung2 { get; }
        string Bezeichnung3 { get; }

        bool Archived { get; }
    }
}
