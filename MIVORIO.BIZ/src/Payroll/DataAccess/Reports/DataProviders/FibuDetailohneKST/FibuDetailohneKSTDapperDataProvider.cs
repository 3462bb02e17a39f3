namespace Payroll.DataAccess.Reports.DataProviders.FibuDetailohneKST
{
    /// <summary>
    /// The ledger rows of the journal without cost centres (written from its callers, which pass the same filters as to the detailed
    /// journal): the ledger detail rows as FibuDetailDapperDataProvider reads them; the report's converter shapes them.
    /// </summary>
    public class FibuDetailohneKSTDapperDataProvider : FibuDetail.FibuDetailDapperDataProvider
    {
    }
}
