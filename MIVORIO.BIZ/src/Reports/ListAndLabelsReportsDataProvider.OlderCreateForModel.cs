/*
 * Builds the data for a List & Label report from the report model's ReportDataSource and hands it
 * back with a dictionary of report parameters. CreateForModelAsync wraps the raw
 * ParameterCollection in a ReportParams and dispatches to a per-report method. Those methods
 * resolve a Dapper data provider through the Bootstrapper, call AddParameters before GetDataAsync,
 * and turn the rows into a list. Each list is wrapped in an ObjectDataProvider inside a
 * DataProviderCollection, and that collection is returned together with the provider's parameter
 * dictionary.
 */
using Commons;
using combit.Reporting.DataProviders;
using System;
using System.Threading.Tasks;
using DevExpress.XtraReports.Parameters;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Reports.Parameters;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Reports
{
    public partial class ListAndLabelsReportsDataProvider : ProgressHandler
    {
        /// <summary>
        /// Each case awaits a method that already returns the collection/parameters pair, so the
        /// result passes through unchanged. A new ReportDataType needs its own case here. Some
        /// cases map to differently named methods, such as FibuLohnart to FibuSaldoAsync and
        /// FibuLoaKst to FibuLoaFibuKstAsync.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> CreateForModelAsync(ParameterCollection parameters, ReportModel model)
        {
            // The ReportParams is built once and shared by whichever branch runs.
            var parameter = new ReportParams(parameters);
            switch (model.ReportDataSource)
            {
                case ReportDataType.LohnBlattPers:
                    return await LohnBlattPersAsync(parameter);
                case ReportDataType.Geburtstag:
                    return await GeburtstagAsync(parameter);
                case ReportDataType.Differenzen:
                    return await DifferenzenAsync(parameter);
                case ReportDataType.Jubilaeum:
                    return await JubilaeumAsync(parameter);
                case ReportDataType.PersAdress:
                    return await PersAdressAsync(parameter);
                case ReportDataType.LohnartenStatistik:
                    return await LohnartenAsync(parameter);
                case ReportDataType.Auszahlung:
                    return await AuszahlungAsync(parameter);
                case ReportDataType.BVG:
                    return await BVGAsync(parameter);
                case ReportDataType.PK:
                    return await PKAsync(parameter);
                case ReportDataType.Vorerfassung:
                    return await VorerfassungAsync(parameter);
                case ReportDataType.VorerfassungLohnart:
                    return await VorerfassungLohnartAsync(parameter);
                case ReportDataType.AusbezahlteKiZu:
                    return await AusbezahlteKiZuAsync(parameter);
                case ReportDataType.LohnlaufJournal:
                    return await LohnlaufJournalAsync(parameter);
                case ReportDataType.LohnlaufJournalRekap:
                    return await LohnlaufJournalRekapAsync(parameter);

                case ReportDataType.QSTAbrechnungRecap:
                    return await QSTAbrechnungRecapAsync(parameter);
                case ReportDataType.QSTBestätigung:
                    return await QSTBestätigungAsync(parameter);

                case ReportDataType.FibuDetailohneKST:
                    return await FibuDetailohneKSTAsync(parameter);
                case ReportDataType.FIBUJournalNachLoa:
                    return await FIBUJournalNachLoaAsync(parameter);
                case ReportDataType.FIBUBebuDetail:
                    return await FIBUBebuDetailAsync(parameter);
                case ReportDataType.FIBUDetailmitKST:
                    return await FIBUDetailmitKSTAsync(parameter);
                case ReportDataType.FIBUDetailmitKSTKSTR:
                    return await FIBUDetailmitKSTKSTRAsync(parameter);
                case ReportDataType.FibuKostenProPers:
                    return await FibuKostenProPersAsync(parameter);
                case ReportDataType.FibuKostenProKstLoa:
                    return await FibuKostenProKstLoaAsync(parameter);
                case ReportDataType.FibuKostenProKstKst:
                    return await FibuKostenProKstKstAsync(parameter);
                case ReportDataType.FibuLohnart:
                    return await FibuSaldoAsync(parameter);
                case ReportDataType.FibuLoaKst:
                    return await FibuLoaFibuKstAsync(parameter);
                case ReportDataType.LSE:
                    return await LSEAsync(parameter);
                // Any data source without a case ends here and throws, so the caller gets no data.
                default:
                    throw new NotSupportedException("Selected report is not supported");
            }
        }

        /// <summary>
        /// Item1 of the provider's result holds the birthday rows and Item2 the parameter
        /// dictionary, which is returned as it is.
        /// </summary>
        private async Task<(DataProviderCollection DataProviders, Dictionary<string, object> Parameters)> GetGeburtstagReportDataAsync(ReportParams p)
        {
            var rep = Bootstrapper.GetInstance<GeburstagDapperDataProvider>();
            var result = await rep.AddParameters().GetDataAsync();

            // The rows are turned into a list before GeburstagConverter reshapes them, and the
            // converted output is what the report binds to.
            var converted = new GeburstagConverter().Get(result.Item1.ToList()); 

            var dps = new DataProviderCollection
                            {
                                new ObjectDataProvider(converted), 
                            };

            return (dps, result.Item2);
        }

        /// <summary>
        /// Builds the wage-type statistics from the employee list, wage-type items, department key
        /// and language. These are passed to AddParameters in that order.
        /// </summary>
        private static async Task<(DataProviderCollection, Dictionary<string, object>)> LohnartenAsync(ReportParams p)
        {
            var lne = ioc.Bootstrapper
                .GetInstance<LohnartenDapperDataProvider>()
                .AddParameters(p.MitarbeiterList, p.LohnartenItems, p.AbteilungKey, p.Language);
            // The result is split into the query rows and the parameter dictionary that goes back
            // to the caller.
            var (pQuery, pParam) = await lne.GetDataAsync();
            // The rows are turned into a list before they are handed to the ObjectDataProvider.
            var lohnartenListe = pQuery.ToList();

            var providers = new DataProviderCollection();
            providers.Add(new ObjectDataProvider(lohnartenListe));

            return (providers, pParam);
        }

        /// <summary>
        /// Report data provider for the QST Bestätigung
        /// </summary>
        public async Task<(DataProviderCollection DataProvider, Dictionary<string, object> ParamsDictionary)> GetQstABestätigungDataProviderAsync(ReportParams p)
        {
            // Missing filters get defaults: VonMonat null becomes 1, BisMonat null becomes 12, and
            // Jahr null becomes the current year. A Kanton that is empty or starts with "Alle" is
            // sent as string.Empty, so "Alle Kantone" becomes empty while "ZH" passes through. The
            // company comes from the current session rather than from p.
            var result = await Bootstrapper.GetInstance<QSTABestätigungDapperDataProvider>()
                .AddParameters(p.VonMonat ?? 1, p.BisMonat ?? 12, p.Jahr ?? DateTime.Today.Year,
                    string.IsNullOrEmpty(p.Kanton) || p.Kanton.StartsWith("Alle") ? string.Empty : p.Kanton,
                    p.MitarbeiterList, SessionManager.Current.Firma, p.Language, p.GroupByCanton)
                .GetDataAsync();

            var dataProvider = new DataProviderCollection();
            // The DataModels element of the result is turned into a list and becomes the single
            // provider in the collection.
            dataProvider.Add(new ObjectDataProvider(result.DataModels.ToList()));
            return (dataProvider, result.Params);
        }
    }
}
