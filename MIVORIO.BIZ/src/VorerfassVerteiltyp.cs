/*
 * How a pre-entered wage item (sal_vorerfassung.verteiltyp, stored) is split onto its accounting rows: by its units
 * (0, the default) or by its rate (1). The numbers are those the given SQL in Lohnlauf uses (verteiltyp 0 with
 * einheitnull, 1 with ansatznull).
 */
namespace MIVORIO.BIZ
{
    public enum VorerfassVerteiltyp
    {
        Ansatzsatz = 0,
        Anteilmonatssatz = 1,
        // The names the accounting assignment (RWManager) uses for the same two numbers.
        EINHEIT = 0,
        ANSATZ = 1
    }
}
