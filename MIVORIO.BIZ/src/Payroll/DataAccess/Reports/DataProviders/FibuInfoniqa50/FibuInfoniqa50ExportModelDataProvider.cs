namespace Payroll.DataAccess.Reports.DataProviders.FibuInfoniqa50
{
    /// <summary>
    /// The data provider of a ledger export that ReportsRegistry registers, written from that registration: no file
    /// calls a member of it or names its export model, so it holds none.
    /// </summary>
    public class FibuInfoniqa50ExportModelDataProvider
    {
    }
}
