namespace Payroll.DataAccess.Reports.DataProviders.Lohnkonto
{
    /// <summary>
    /// The yearly payroll account for the List &amp; Label reports (written from its callers and registration): the same
    /// model, queries (LohnkontoModelBuilderBase) and aggregation as the builder of the DevExpress reports, from which
    /// it takes its work.
    /// </summary>
    public class LohnkontoDapperModelBuilder : MIVORIO.BIZ.Reports.Lohnkonto.LohnkontoDevExpressModelBuilder
    {
    }
}
