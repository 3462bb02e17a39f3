/*
 * Declares five callback signatures nested in Loer: two take a maximum and a position, two receive
 * a PersBrowserStruct, and one receives a PersStruct.
 */
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ;

public partial class Loer
{
    public delegate void ProgressValue(int max, int pos);
    public delegate void ProgressValueAll(int max, int pos);

    public delegate void ProgressPersBrowserStart(PersBrowserStruct pers);

    public delegate void ProgressPersBrowserEnd(PersBrowserStruct pers);

    public delegate void ProgressPerson(MIVORIO.BIZ.Model.PersStruct pers);
}
