namespace Payroll.DataAccess.Reports.DataProviders.FibuKst
{
    /// <summary>
    /// The ledger rows of the costs per cost centre, per cost centre and wage type and per person (written from its callers, which pass the same filters as to the detailed
    /// journal): the ledger detail rows as FibuDetailDapperDataProvider reads them; the report's converter shapes them.
    /// </summary>
    public class FibuKstDapperDataProvider : FibuDetail.FibuDetailDapperDataProvider
    {
    }
}
