namespace Payroll.DataAccess.Reports.DataProviders.FibuDetailmitKST_S3S4
{
    /// <summary>
    /// The ledger rows of the journals by cost centre and by cost centre and cost unit (written from its callers, which pass the same filters as to the detailed
    /// journal): the ledger detail rows as FibuDetailDapperDataProvider reads them; the report's converter shapes them.
    /// </summary>
    public class FibuDetailmitKST_S3S4_DapperDataProvider : FibuDetail.FibuDetailDapperDataProvider
    {
    }
}
