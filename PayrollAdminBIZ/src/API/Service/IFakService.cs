using System;

namespace PayrollAdminBIZ.API.Service
{
    /// <summary>
    /// Family allowance (FAK) values of a canton on a date, from the history in force then.
    /// </summary>
    public interface IFakService
    {
        double? GetRowData(string canton, DateTime date, int codenummer);
        double GetFakTarif(string canton, DateTime date, int zulagenArt, int kinderNr, int age);
    }
}
