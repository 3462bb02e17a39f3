/*
 * Builds the data sources for several payroll reports. Every method follows the same path: it
 * resolves a Dapper data provider from the Bootstrapper container, passes it values from the
 * ReportParams, awaits GetDataAsync, and wraps the returned DataModels in an ObjectDataProvider
 * inside a new DataProviderCollection. The method returns that collection together with the
 * provider's Params dictionary. Some methods reshape the models before wrapping them, either by
 * running them through a converter or by sorting them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using combit.Reporting.DataProviders;
using Payroll.DataAccess.Reports.DataProviders.AdressListe;
using Payroll.DataAccess.Reports.DataProviders.Lohnarten;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal.Model;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournalRekap;
using Payroll.DataAccess.Reports.DataProviders.PKAbrechnung;
using Payroll.DataAccess.Reports.DataProviders.QSTAbrechnungRekap;
using Payroll.DataAccess.Reports.DataProviders.QSTAbrechnungRekap.Model;
using Payroll.DataAccess.Reports.DataProviders.QstABestätigung;
using Payroll.DataAccess.Reports.Entities;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Reports.Parameters;
using MIVORIO.BIZ.ioc;
using StructureMap;

namespace MIVORIO.BIZ.Reports
{
    [AlwaysUnique]
    public partial class ListAndLabelsReportsDataProvider : ProgressHandler

    {
        /// <summary>
        /// Restricts the data to the VonLoa to BisLoa range. It uses the company from the current
        /// session rather than a value from the ReportParams.
        /// </summary>
        public async Task<(DataProviderCollection DataProvider, Dictionary<string, object> ParamsDictionary)>
            GetLohnartDataProviderAsync(ReportParams p)
        {
            var result = await Bootstrapper.GetInstance<LohnartenDapperDataProvider>()
                .AddParameters(p.VonLoa, p.BisLoa, SessionManager.Current.Firma, p.Language)
                .GetDataAsync();

            var dataProvider = new DataProviderCollection();
            dataProvider.Add(new ObjectDataProvider(result.DataModels.ToList()));

            // The Params dictionary is passed on exactly as the data provider returned it. This
            // method adds no entries of its own.
            return (dataProvider, result.Params);
        }

        public async Task<(DataProviderCollection DataProvider, Dictionary<string, object> ParamsDictionary)>
            GetLohnlaufJournalDataProviderAsync(ReportParams p)
        {
            // PrepareMitarbeiterList is called on the result of AddParameters, before
            // GetDataAsync. The employee list is therefore prepared on the same provider instance
            // that later runs the query.
            var result = await Bootstrapper.GetInstance<LohnlaufJournalDapperDataProvider>()
                .AddParameters(p.Lohnlauf, p.VonLoa, p.BisLoa, p.VonBetrag, p.BisBetrag, p.AbteilungKey, p.PlzOrtKey,
                    p.LohnstatusNr, p.Language)
                .PrepareMitarbeiterList(p.MitarbeiterList)
                .GetDataAsync();
            
            // The converter's output replaces the raw models as the report source. The report
            // receives the converted list, not the DataModels returned by the provider.
            var listWithPackages = new LohnlaufJournalModelConverter().Get(result.DataModels.ToList());

            var dataProvider = new DataProviderCollection();
            dataProvider.Add(new ObjectDataProvider(listWithPackages));

            return (dataProvider, result.Params);
        }

        public async Task<(DataProviderCollection DataProvider, Dictionary<string, object> ParamsDictionary)>
            GetLohnlaufJournalRekapDataProviderAsync(ReportParams p)
        {
            var result = await Bootstrapper.GetInstance<LohnlaufJournalRekapDapperDataProvider>()
                .AddParameters(p.Lohnlauf, p.VonLoa, p.BisLoa, p.VonBetrag, p.BisBetrag, p.Language)
                .PrepareMitarbeiterList(p.NurMitAuszahlung, p.MitarbeiterList)
                .GetDataAsync();

            var dataProvider = new DataProviderCollection();
            // Rows are sorted by KstId and then by KostenstellenTypId before being handed to the
            // report. Rows with the same KstId come out ordered by type.
            dataProvider.Add(new ObjectDataProvider(result.DataModels.OrderBy(x => x.KstId).ThenBy(x => x.KostenstellenTypId).ToList()));

            return (dataProvider, result.Params);
        }

        public async Task<(DataProviderCollection DataProvider, Dictionary<string, object> ParamsDictionary)>
            GetPKAbrechnungDataProviderAsync(ReportParams p)
        {
            // Missing period values fall back to defaults. If VonMonat, BisMonat and Jahr are all
            // null, the query covers months 1 to 12 of the year taken from DateTime.Today.
            var result = await Bootstrapper.GetInstance<PKAbrechnungDapperDataProvider>()
                .AddParameters(p.VonMonat ?? 1, p.BisMonat ?? 12, p.Jahr ?? DateTime.Today.Year, SessionManager.Current.Firma,
                    p.MitarbeiterList, p.Language)
                .GetDataAsync();

            var dataProvider = new DataProviderCollection();
            dataProvider.Add(new ObjectDataProvider(result.DataModels.ToList()));

            return (dataProvider, result.Params);
        }

        public async Task<(DataProviderCollection DataProvider, Dictionary<string, object> ParamsDictionary)>
            GetAdresslisteDataProviderAsync(ReportParams p)
        {
            var resultEnumerable = await Bootstrapper.GetInstance<AdressListeDapperDataProvider>()
                .AddParameters(p.MitarbeiterList, p.Language)
                .GetDataAsync();

            var dataProvider = new DataProviderCollection();
            dataProvider.Add(new ObjectDataProvider(resultEnumerable.DataModels.ToList()));

            return (dataProvider, resultEnumerable.Params);
        }

        public async Task<(DataProviderCollection DataProvider, Dictionary<string, object> ParamsDictionary)>
            GetQstAbrechnungRekapDataProviderAsync(ReportParams p)
        {
            // The month and year values fall back to the same defaults as the pension fund method.
            var result = await Bootstrapper.GetInstance<QSTAbrechnungRekapDapperDataProvider>()
                .AddParameters(p.VonMonat ?? 1, p.BisMonat ?? 12, p.Jahr ?? DateTime.Today.Year,
                    string.IsNullOrEmpty(p.Kanton) || p.Kanton.StartsWith("Alle") ? string.Empty : p.Kanton,
                    p.MitarbeiterList, SessionManager.Current.Firma, p.Language)
                .GetDataAsync();
            
            // Unlike the journal converter, this converter is constructed with the report language
            // before the models are passed to it.
            var list = new QstAbrechnungModelConverter(p.Language).Get(result.DataModels.ToList());

            var dataProvider = new DataProviderCollection();
            dataProvider.Add(new ObjectDataProvider(list.ToList()));

            return (dataProvider, result.Params);
        }
    }
}
