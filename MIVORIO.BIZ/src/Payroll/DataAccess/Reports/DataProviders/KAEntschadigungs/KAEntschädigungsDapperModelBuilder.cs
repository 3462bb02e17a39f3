namespace Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs
{
    /// <summary>
    /// The short-time work compensation list for the List &amp; Label reports (written from its callers and
    /// registration): the same query (KAEntschädigungsModelBuilderBase) and entries as the builder of the DevExpress
    /// reports, from which it takes its work.
    /// </summary>
    public class KAEntschädigungsDapperModelBuilder : MIVORIO.BIZ.Reports.KAEntschadigungs.KAEntschädigungsDevExpressModelBuilder
    {
    }
}
