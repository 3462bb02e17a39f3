/*
 * Each method loads rows for one List & Label report. It resolves a Dapper data provider from the
 * Bootstrapper, passes it the report parameters plus the current session's firm, and awaits its
 * rows together with a parameter dictionary. The rows are then wrapped in an ObjectDataProvider
 * inside a new DataProviderCollection, and that collection is returned with the dictionary. The
 * QST confirmation path also converts the rows into a report model first.
 */
using combit.Reporting.DataProviders;
using Commons;
using Payroll.DataAccess.Reports.DataProviders.QstABestätigung;
using Payroll.DataAccess.Reports.DataProviders.Vorerfassung;
using Payroll.DataAccess.Reports.DataProviders.VorerfassungLohnart;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIVORIO.BIZ.Reports
{
    public partial class ListAndLabelsReportsDataProvider : ProgressHandler
    {
        public async Task<(DataProviderCollection dataProviderCollection, Dictionary<string, object> param)> GetVorerfassungExistingData(ReportParams p)
        {
            // The Vorerfassung and Lohnart variants pass the same six arguments in the same order
            // and differ only in the provider type they resolve.
            var dataProvider = Bootstrapper.GetInstance<VorerfassungDapperDataProvider>()
                                           .AddParameters(p.Lohnlauf, p.VonLoa, p.BisLoa, p.MitarbeiterList, SessionManager.Current.Firma, p.Language);

            var (data, param) = await dataProvider.GetDataAsync();

            var dataProviderCollection = new DataProviderCollection();
            // ToList enumerates the rows once, so the ObjectDataProvider holds a materialized list
            // rather than the raw sequence.
            dataProviderCollection.Add(new ObjectDataProvider(data.ToList()));
            return (dataProviderCollection, param);
        }

        #region Vorerfassung Lohn Arten
        public async Task<(DataProviderCollection dataProviderCollection, Dictionary<string, object> param)> GetVorerfassungLohnArtenExistingData(ReportParams p)
        {
            var dataProvider = Bootstrapper.GetInstance<VorerfassungLohnartDapperDataProvider>()
                                           .AddParameters(p.Lohnlauf, p.VonLoa, p.BisLoa, p.MitarbeiterList, SessionManager.Current.Firma, p.Language);

            var (data, param) = await dataProvider.GetDataAsync();

            var dataProviderCollection = new DataProviderCollection();
            dataProviderCollection.Add(new ObjectDataProvider(data.ToList()));
            return (dataProviderCollection, param);
        }
        #endregion Vorerfassung Lohn Arten

        #region QST A-Bestätigung
        public async Task<(DataProviderCollection dataProviderCollection, Dictionary<string, object> param)> GetQstABestatigung(ReportParams p)
        {
            var dataProvider = Bootstrapper.GetInstance<QstBestätigungDapperDataProvider>()
                                      .AddParameters(p.VonMonat ?? 1, p.BisMonat ?? 12, p.Jahr ?? DateTime.Today.Year, p.MitarbeiterList, SessionManager.Current.Firma, p.Language);

            var (data, param) = await dataProvider.GetDataAsync();

            // The rows go through QstBestätigungModelConverter with the report language, so the
            // model is what is bound to the report, not the rows themselves.
            var model = new QstBestätigungModelConverter().Get(data.ToList(), p.Language);

            var dataProviderCollection = new DataProviderCollection();
            dataProviderCollection.Add(new ObjectDataProvider(model));
            return (dataProviderCollection, param);
        }
        #endregion QST Bestätigung
    }
}
