// ReSharper disable CheckNamespace
// ReSharper disable inconsistentNaming
namespace MIVORIO.BIZ.Reports
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Commons;
    using combit.Reporting.DataProviders;
    using global::Payroll.DataAccess.Reports.DataProviders.Geburtstag;
    using global::Payroll.DataAccess.Reports.Entities;
    using ioc;
    using Parameters;
    using StructureMap;
    using Payroll.DataAccess.Reports.DataProviders.FibuKst;
    using Payroll.DataAccess.Reports.DataProviders.FibuKst.Model;
    using Payroll.DataAccess.Reports.DataProviders.FibuSaldo;
    using Payroll.DataAccess.Reports.DataProviders.FibuDetailohneKST;
    using Payroll.DataAccess.Reports.DataProviders.FibuDetailohneKST.Model;
    using Payroll.DataAccess.Reports.DataProviders.FibuLoaFibuKst;
    using Payroll.DataAccess.Reports.DataProviders.FibuLoaFibuKst.Model;

    /// <summary>
    /// Gets the Data for LL-based Reports.
    /// </summary>
    public partial class ListAndLabelsReportsDataProvider : ProgressHandler
    {
        /// <summary>
        /// Builds the data for the detailed finance report without cost centres: it fetches
        /// filtered rows, converts them, and returns one data source together with the parameter
        /// dictionary from the fetch, passed on unchanged.
        /// </summary>
        private async Task<(DataProviderCollection DataProviders, Dictionary<string, object> Parameters)> GetFibuDetailohneKSTReportDataAsync(ReportParams p)
        {
            // The provider is resolved through Bootstrapper on each call, and each call configures
            // it fresh with AddParameters before fetching.
            var rep = Bootstrapper.GetInstance<FibuDetailohneKSTDapperDataProvider>();
            // The positional order here must match what AddParameters expects. The company comes
            // from SessionManager.Current, not from ReportParams, so a current session must exist;
            // otherwise reading Firma throws.
            var result = await rep.AddParameters(
                                                    p.MitarbeiterList,
                                                    p.Lohnlauf,
                                                    p.VonDatum,
                                                    p.BisDatum,
                                                    p.VonLoa,
                                                    p.BisLoa,
                                                    p.VonBetrag,
                                                    p.BisBetrag,
                                                    p.FibuKontoList,
                                                    p.FibuKstList,
                                                    SessionManager.Current.Firma,
                                                    p.Language
                                                ).GetDataAsync();

            // Item1 holds the fetched rows and is made into a list first, because the converter's
            // Get method takes a list.
            var converted = new FibuDetailOhneKstConverter().Get(result.Item1.ToList()); 

            // The report gets exactly one object data source, built from the converted rows.
            var dps = new DataProviderCollection
                            {
                                new ObjectDataProvider(converted), 
                            };

            // Item2 is the parameter dictionary from the data provider and is handed back as is,
            // next to the data sources.
            return (dps, result.Item2);
        }

        /// <summary>
        /// Fetches through FibuKstDapperDataProvider with the same filters as the two methods below
        /// it. Only the converter differs, so the same rows can be grouped in different ways.
        /// </summary>
        private async Task<(DataProviderCollection DataProviders, Dictionary<string, object> Parameters)> GetFibuKostenProKstKstReportDataAsync(ReportParams p)
        {
            var rep = Bootstrapper.GetInstance<FibuKstDapperDataProvider>();
            // The arguments are identical to those in the cost-per-Loa and cost-per-person
            // methods; a filter added to one of them is not applied to the others.
            var result = await rep.AddParameters(
                                                    p.MitarbeiterList,
                                                    p.Lohnlauf,
                                                    p.VonDatum,
                                                    p.BisDatum,
                                                    p.VonLoa,
                                                    p.BisLoa,
                                                    p.VonBetrag,
                                                    p.BisBetrag,
                                                    p.FibuKontoList,
                                                    p.FibuKstList,
                                                    SessionManager.Current.Firma,
                                                    p.Language
                                                ).GetDataAsync();

            // The FibuKostenProKstKstConverter decides the grouping for this variant; the row
            // order is whatever that converter returns, since nothing is sorted here.
            var converted = new FibuKostenProKstKstConverter().Get(result.Item1.ToList()); 

            var dps = new DataProviderCollection
                            {
                                new ObjectDataProvider(converted), 
                            };

            return (dps, result.Item2);
        }

        /// <summary>
        /// A second view on the same FibuKst rows, differing from the method above only in using
        /// FibuKostenProKstLoaConverter.
        /// </summary>
        private async Task<(DataProviderCollection DataProviders, Dictionary<string, object> Parameters)> GetFibuKostenProKstLoaReportDataAsync(ReportParams p)
        {
            var rep = Bootstrapper.GetInstance<FibuKstDapperDataProvider>();
            // The same twelve arguments in the same order as the other FibuKst fetches.
            var result = await rep.AddParameters(
                    p.MitarbeiterList,
                    p.Lohnlauf,
                    p.VonDatum,
                    p.BisDatum,
                    p.VonLoa,
                    p.BisLoa,
                    p.VonBetrag,
                    p.BisBetrag,
                    p.FibuKontoList,
                    p.FibuKstList,
                    SessionManager.Current.Firma,
                    p.Language
                ).GetDataAsync();

            // Only this converter sets this variant apart from the other two FibuKst reports.
            var converted = new FibuKostenProKstLoaConverter().Get(result.Item1.ToList()); 

            var dps = new DataProviderCollection
                            {
                                new ObjectDataProvider(converted)
                            };

            return (dps, result.Item2);
        }
        /// <summary>
        /// A third view on the FibuKst rows, here shaped by FibuKostenProPersonConverter.
        /// </summary>
        private async Task<(DataProviderCollection DataProviders, Dictionary<string, object> Parameters)> GetFibuKostenProPersonReportDataAsync(ReportParams p)
        {
            var rep = Bootstrapper.GetInstance<FibuKstDapperDataProvider>();
            var result = await rep.AddParameters(
                                                    p.MitarbeiterList,
                                                    p.Lohnlauf,
                                                    p.VonDatum,
                                                    p.BisDatum,
                                                    p.VonLoa,
                                                    p.BisLoa,
                                                    p.VonBetrag,
                                                    p.BisBetrag,
                                                    p.FibuKontoList,
                                                    p.FibuKstList,
                                                    SessionManager.Current.Firma,
                                                    p.Language
                                                ).GetDataAsync();

            // The converted list becomes the single data source; no sorting is added after
            // conversion.
            var converted = new FibuKostenProPersonConverter().Get(result.Item1.ToList()); 

            var dps = new DataProviderCollection
                            {
                                new ObjectDataProvider(converted), 
                            };

            return (dps, result.Item2);
        }

        /// <summary>
        /// Uses its own provider with a narrower filter set: the payroll run, the Loa range, the
        /// NichtKontierteLoaAusblenden flag, the company and the language. Employee, date, amount,
        /// account and cost centre filters in ReportParams have no effect on this report.
        /// </summary>
        private async Task<(DataProviderCollection DataProviders, Dictionary<string, object> Parameters)> GetFibuLoaFibuKstReportDataAsync(ReportParams p)
        {
            var rep = Bootstrapper.GetInstance<FibuLoaFibuKstDapperDataProvider>();
            // NichtKontierteLoaAusblenden is passed only to this provider; none of the other
            // methods here take it.
            var result = await rep.AddParameters(
                                                    p.Lohnlauf,
                                                    p.VonLoa,
                                                    p.BisLoa,
                                                    p.NichtKontierteLoaAusblenden,
                                                    SessionManager.Current.Firma,
                                                    p.Language
                                                ).GetDataAsync();

            // The rows are converted with FibuLoaFibuKstModelConverter and kept in the order it
            // returns.
            var converted = new FibuLoaFibuKstModelConverter().Get(result.Item1.ToList());

            var dps = new DataProviderCollection
                            {
                                new ObjectDataProvider(converted), 
                            };

            return (dps, result.Item2);
        }

        /// <summary>
        /// Builds the balance report from the payroll run, the employee list, the account list and
        /// the amount range. Date, Loa and cost-centre filters are not passed.
        /// </summary>
        private async Task<(DataProviderCollection DataProviders, Dictionary<string, object> Parameters)> GetFibuSaldoReportDataAsync(ReportParams p)
        {
            var rep = Bootstrapper.GetInstance<FibuSaldoDapperDataProvider>();
            // Here FibuKontoList comes before VonBetrag and BisBetrag, unlike in the FibuKst
            // calls, so the arguments must not be copied across between these calls.
            var result = await rep.AddParameters(
                                                    p.MitarbeiterList,
                                                    p.Lohnlauf,
                                                    p.FibuKontoList,
                                                    p.VonBetrag,
                                                    p.BisBetrag,
                                                    SessionManager.Current.Firma,
                                                    p.Language
                                                ).GetDataAsync();
            
            // This is the only method here that sorts after conversion, by Mitarbeiter ascending.
            // OrderBy is stable, so entries with the same Mitarbeiter keep the converter's order;
            // for example, two rows for one employee stay in the order they came out of Get.
            var converted = new FibuSaldoModelConverter().Get(result.Item1.ToList()).OrderBy(fs=>fs.Mitarbeiter).ToList();

            // The sorted list becomes the single data source, so the report shows entries grouped
            // by employee order.
            var dps = new DataProviderCollection
                            {
                                new ObjectDataProvider(converted), 
                            };

            // As in the other methods, the provider's parameter dictionary is returned unchanged.
            return (dps, result.Item2);
        }
    }
}
