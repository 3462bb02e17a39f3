/*
 * Builds the data sources for several payroll reports. Each method resolves a Dapper-based
 * provider from the container and passes it the report parameters plus the current session's
 * company and the chosen language. It then awaits GetDataAsync, which yields a pair: rows and a
 * dictionary. The rows, either as returned or after a report-specific converter, are wrapped in an
 * ObjectDataProvider inside a new DataProviderCollection. The dictionary is handed back unchanged
 * next to it, so the caller receives both in one tuple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using combit.Reporting.DataProviders;
using Commons;
using Payroll.DataAccess.Reports.DataProviders;
using Payroll.DataAccess.Reports.DataProviders.BVGAbrechnung;
using Payroll.DataAccess.Reports.DataProviders.Differenzen;
using Payroll.DataAccess.Reports.DataProviders.FibuDetail;
using Payroll.DataAccess.Reports.DataProviders.FibuDetail.Model;
using Payroll.DataAccess.Reports.DataProviders.FibuDetailmitKST_S3S4;
using Payroll.DataAccess.Reports.DataProviders.FibuDetailmitKST_S3S4.Model;
using Payroll.DataAccess.Reports.DataProviders.FibuDetailohneKST;
using Payroll.DataAccess.Reports.Entities;
using MIVORIO.BIZ.Reports.Parameters;
using StructureMap;

namespace MIVORIO.BIZ.Reports
{
    public partial class ListAndLabelsReportsDataProvider : ProgressHandler
    {
        /// <summary>
        /// Returns the BVG statement rows for a month range of one year, together with the
        /// provider's dictionary.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> GetBVGAbrechnungReportAsync(
            ReportParams p)
        {
            // Missing bounds widen to the whole year and a missing year falls back to the current
            // one; for example, with only Jahr set, months 1 to 12 of that year are requested.
            var data = await ioc.Bootstrapper.GetInstance<BVGAbrechnungDapperDataProvider>()
                .AddParameters(p.VonMonat ?? 1,
                    p.BisMonat ?? 12,
                    p.Jahr ?? DateTime.Today.Year,
                    SessionManager.Current.Firma,
                    p.MitarbeiterList, p.Language).GetDataAsync();
            var dpc = new DataProviderCollection();
            // ToList enumerates the provider's rows once here, so the reporting engine receives a
            // finished list rather than a deferred sequence.
            dpc.Add(new ObjectDataProvider(data.Item1.ToList()));

            // Item2 is returned as is, beside the collection, and is not added to it.
            return (dpc, data.Item2);
        }

        /// <summary>
        /// Returns the difference rows for the selected employees, payroll runs, wage type range
        /// and amount range.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> GetDifferenzenReportAsync(
            ReportParams p)
        {
            // A missing wage type bound falls back to NETTOLOHN, so with neither bound set the
            // range runs from NETTOLOHN to NETTOLOHN.
            var data = await ioc.Bootstrapper.GetInstance<DifferenzenDapperDataProvider>()
                .AddParameters(p.MitarbeiterList,
                    SessionManager.Current.Firma,
                    p.VonLoa ?? NETTOLOHN,
                    p.BisLoa ?? NETTOLOHN,
                    p.Lohnlauf,
                    p.Lohnlauf2,
                    p.VonBetrag,
                    p.BisBetrag,
                    p.Language)
                .GetDataAsync();
            var dpc = new DataProviderCollection();
            dpc.Add(new ObjectDataProvider(data.Item1.ToList()));

            return (dpc, data.Item2);
        }


        /// <summary>
        /// Returns the accounting detail rows after FibuDetailConverter has reshaped them, together
        /// with the provider's dictionary.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> GetFibuDetailReportAsync(
            ReportParams p)
        {
            // Daten aus der Provider-Datenklasse holen
            var data = await ioc.Bootstrapper.GetInstance<FibuDetailDapperDataProvider>()
                .AddParameters(p.MitarbeiterList, p.Lohnlauf, p.VonDatum, p.BisDatum, p.VonLoa, p.BisLoa, p.VonBetrag,
                    p.BisBetrag, p.FibuKontoList, p.FibuKstList, SessionManager.Current.Firma, p.Language)
                .GetDataAsync();

            // This converter's result is copied into a list once more, while the converter results
            // in the methods below are passed on directly.
            var aggregatedData = new FibuDetailConverter().Get(data.Item1.ToList());

            var dpc = new DataProviderCollection();
            dpc.Add(new ObjectDataProvider(aggregatedData.ToList()));

            return (dpc, data.Item2);
        }

        /// <summary>
        /// Uses the S3S4 provider and reshapes its rows with FibuDetailMitKstModelConverter before
        /// binding.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> GetFibuDetailmitKST_S3S4ReportAsync(
            ReportParams p)
        {
            // Daten aus der Provider-Datenklasse holen
            var data = await ioc.Bootstrapper.GetInstance<FibuDetailmitKST_S3S4_DapperDataProvider>()
                .AddParameters(p.MitarbeiterList, p.Lohnlauf, p.VonDatum, p.BisDatum, p.VonLoa, p.BisLoa, p.VonBetrag,
                    p.BisBetrag, p.FibuKontoList, p.FibuKstList, SessionManager.Current.Firma, p.Language)
                .GetDataAsync();
            
            var aggregatedData = new FibuDetailMitKstModelConverter().Get(data.Item1.ToList());

            var dpc = new DataProviderCollection();
            dpc.Add(new ObjectDataProvider(aggregatedData));

            return (dpc, data.Item2);
        }

        /// <summary>
        /// Uses the same provider and parameters as GetFibuDetailmitKST_S3S4ReportAsync and differs
        /// only in the converter, so changes to the shared parameter list must be made in both
        /// methods.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> GetFibuDetailmitKstKstrReportAsync(
            ReportParams p)
        {
            // Daten aus der Provider-Datenklasse holen
            var data = await ioc.Bootstrapper.GetInstance<FibuDetailmitKST_S3S4_DapperDataProvider>()
                .AddParameters(p.MitarbeiterList, p.Lohnlauf, p.VonDatum, p.BisDatum, p.VonLoa, p.BisLoa, p.VonBetrag,
                    p.BisBetrag, p.FibuKontoList, p.FibuKstList, SessionManager.Current.Firma, p.Language)
                .GetDataAsync();

            var aggregatedData = new FibuDetailMitKstKstrModelConverter().Get(data.Item1.ToList());

            var dpc = new DataProviderCollection();
            dpc.Add(new ObjectDataProvider(aggregatedData));

            return (dpc, data.Item2);
        }

        /// <summary>
        /// Uses the same provider and parameters as GetFibuDetailReportAsync, but groups the rows
        /// with FibuDetailNachLoaConverter instead.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> GetFibuJournalNachLoaReportAsync(
            ReportParams p)
        {
            // Daten aus der Provider-Datenklasse holen
            var data = await ioc.Bootstrapper.GetInstance<FibuDetailDapperDataProvider>()
                .AddParameters(p.MitarbeiterList, p.Lohnlauf, p.VonDatum, p.BisDatum, p.VonLoa, p.BisLoa, p.VonBetrag,
                    p.BisBetrag, p.FibuKontoList, p.FibuKstList, SessionManager.Current.Firma, p.Language)
                .GetDataAsync();

            var aggregatedData = new FibuDetailNachLoaConverter().Get(data.Item1.ToList());

            var dpc = new DataProviderCollection();
            dpc.Add(new ObjectDataProvider(aggregatedData));

            return (dpc, data.Item2);
        }

        /// <summary>
        /// Unlike the other accounting reports, the rows from this provider are bound as returned,
        /// without any converter.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> GetFibuDetailohneKSTReportAsync(
            ReportParams p)
        {
            // Daten aus der Provider-Datenklasse holen
            var data = await ioc.Bootstrapper.GetInstance<FibuDetailohneKSTDapperDataProvider>()
                .AddParameters(p.MitarbeiterList, p.Lohnlauf, p.VonDatum, p.BisDatum, p.VonLoa, p.BisLoa, p.VonBetrag,
                    p.BisBetrag, p.FibuKontoList, p.FibuKstList, SessionManager.Current.Firma, p.Language)
                .GetDataAsync();

            var dpc = new DataProviderCollection();
            dpc.Add(new ObjectDataProvider(data.Item1.ToList()));

            return (dpc, data.Item2);
        }
    }
}
