namespace Payroll.DataAccess.Reports.DataProviders.Personalstamm
{
    /// <summary>
    /// The personnel master data for the List &amp; Label reports (written from its callers and registration): the same
    /// model, read the same way, as the builder of the DevExpress reports, from which it takes its work.
    /// </summary>
    public class PersonalstammDapperModelBuilder : MIVORIO.BIZ.Reports.Personalstamm.PersonalstammDevExpressModelBuilder
    {
    }
}
