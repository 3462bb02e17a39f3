/*
 * Report data model that carries a Company as its Data, together with an Id and creation
 * timestamp.
 */
namespace Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model {
    public class LohnkontoPersonModel : Commons.API.Model.Reports.IReportDataModel<Company> {
        public string Id { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Company Data { get; set; }
    }
}
