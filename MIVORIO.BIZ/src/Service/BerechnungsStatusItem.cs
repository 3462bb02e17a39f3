namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// Calculation status of an employee row; the browser and export models carry it, no caller reads a member.
    /// </summary>
    public class BerechnungsStatusItem
    {
    }
}
