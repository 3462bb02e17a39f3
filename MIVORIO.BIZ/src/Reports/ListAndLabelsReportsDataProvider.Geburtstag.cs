/*
 * Builds the birthday report's data source by querying a Dapper-based provider for the selected
 * employees, the session's company and the report language, then wrapping the rows in a provider
 * collection that is returned with the provider's argument dictionary.
 */
using combit.Reporting.DataProviders;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using Payroll.Model;
using Payroll.DataAccess.Reports.DataProviders.Geburtstag;
using Payroll.DataAccess.Reports.Entities;
using MIVORIO.BIZ.Reports.Parameters;
using System.Net.NetworkInformation;

namespace MIVORIO.BIZ.Reports
{
    public partial class ListAndLabelsReportsDataProvider : ProgressHandler
    {
        private async Task<(DataProviderCollection collection, Dictionary<string, object> args)> GetGeburtstagCollection(Dictionary<string, object> args, ReportParams p)
        {
            var repo = ioc.Bootstrapper.GetInstance<GeburtstagDapperDataProvider>();
            // Missing months default to the whole year (1 to 12). A missing year falls back to the
            // year of the payroll accounting date.
            var (geburtstageListe, newArgs) = await repo
                .AddParameters(p.MitarbeiterList, 
                    SessionManager.Current.Firma, 
                    p.Language, 
                    p.VonMonat ?? 1,
                    p.BisMonat ?? 12,
                    p.Jahr ?? Lohnlauf.GetAbrechnungsDatum().Year)
                .GetDataAsync();

            DataProviderCollection collection = new DataProviderCollection();
            // ToList materializes the query result before it is handed to the data provider.
            collection.Add(new ObjectDataProvider(geburtstageListe.ToList()));
            return (collection, newArgs);
        }
    }
}
