/*
 * Turns a report's chosen data source into the pair the List & Label engine consumes: a
 * DataProviderCollection holding one ObjectDataProvider over materialized rows, plus a dictionary
 * of report parameters. The public DataProvider overloads dispatch on model.ReportDataSource to an
 * async builder per source. Each builder resolves a Dapper-based provider from the bootstrapper
 * container, sets its parameters, awaits GetDataAsync, and materializes the query with ToList
 * before wrapping it.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using combit.Reporting;
using combit.Reporting.DataProviders;
using Commons;
using Payroll.DataAccess.Reports;
using Payroll.DataAccess.Reports.DataProviders;
using Payroll.DataAccess.Reports.DataProviders.Auszahlungsliste;
using Payroll.DataAccess.Reports.DataProviders.Jubilaeum;
using Payroll.DataAccess.Reports.DataProviders.Lohnarten;
using Payroll.DataAccess.Reports.DataProviders.LohnblattPerson;
using Payroll.DataAccess.Reports.DataProviders.LohnblattPerson.Model;
using Payroll.DataAccess.Reports.DataProviders.LSE;
using Payroll.Model;
using MIVORIO.BIZ.Model;
using MIVORIO.Biz.Reports.Parameters;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Reports.Parameters;

#endregion

namespace MIVORIO.BIZ.Reports
{
    public partial class ListAndLabelsReportsDataProvider : ProgressHandler
    {
        /// <summary>
        /// Covers the pension and income-statement reports; only the five listed data source types
        /// are handled, and any other value throws NotSupportedException naming the type.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> DataProvider(ReportModel model,
            NewReportInputParams parameters, ISupportedIndexedCulture ci)
        {
            switch (model.ReportDataSource)
            {
                case ReportDataType.ReportEmployeeCurrentPensionInformation:
                    return await LohnkontoPersonAsync(parameters, ci);
                case ReportDataType.ReportSumEmployeeCurrentPensionInformation:
                    return await LohnkontoRekapAsync(parameters, ci);
                case ReportDataType.ReportEmployeePensionInformation:
                    return await LohnkontoPersonRekapAsync(parameters, ci);
                case ReportDataType.ReportPayrollListPensionInformation:
                    return await PersonalstammAsync(parameters, ci);
                case ReportDataType.ReportEmployerControlListIncomeStatement:
                    return await KontrolListeLohnausweisAsync(parameters, ci);
                default:
                    throw new NotSupportedException($"Report data source type: {model.ReportDataSource} is not supported");
            }
        }

        /// <summary>
        /// Overload for short-time work reports, whose only supported source is the compensation
        /// report; every other type throws.
        /// </summary>
        public async Task<(DataProviderCollection, Dictionary<string, object>)> DataProvider(ReportModel model,
            KurzarbeitReportParams parameters, ISupportedIndexedCulture ci)
        {
            switch (model.ReportDataSource)
            {
                case ReportDataType.KurzarbeitEntschädigung:
                    return await KurzarbeitEntschädigungAsync(parameters, ci);
                default:
                    throw new NotSupportedException($"Report data source type: {model.ReportDataSource} is not supported");
            }
        }

        private async Task<(DataProviderCollection, Dictionary<string, object>)> JubiläumAsync(ReportParams p)
        {
            // Besides the caller's filters, the company is taken from the current session, so the
            // result depends on SessionManager.Current being set.
            var jubilaeumParam = ioc.Bootstrapper
                .GetInstance<JubilaeumDapperDataProvider>()
                .AddParameters(p.MitarbeiterList, SessionManager.Current.Firma, p.VonMonat, p.BisMonat, p.Language, p.AbteilungKey);
            var (query, param) = await jubilaeumParam.GetDataAsync();
            // ToList runs the query once, so the data provider wraps a fixed list rather than the
            // query itself.
            var jubilaeum = query.ToList();
            var providers = new DataProviderCollection();
            providers.Add(new ObjectDataProvider(jubilaeum));
            return (providers, param);
        }
    
       private async Task<(DataProviderCollection, Dictionary<string, object>)> LohnblattAsync(ReportParams p)
        {
            var lohnblattperson = ioc.Bootstrapper
                .GetInstance<LohnBlattPersDapperDataProvider>()
                .AddParameters(p.LohnlaufDate, p.Lohnlauf, p.AbteilungKey, p.PlzOrtKey, p.LohnstatusNr, p.VormonatBeachten, NETTOLOHN, BRUTTOLOHN, p.PeriodFrom, p.PeriodTo, p.Language, p.NurMitAuszahlung, p.MitarbeiterList);
            var (pQuery, pParam) = await lohnblattperson.GetDataAsync();
            var lohnblattModels = pQuery.ToList();
            // A second provider loads payout rows for the same payroll run, employees, language
            // and period, so the pay sheets can be combined with their payments.
            var lohnblattauszahlung = ioc.Bootstrapper
                .GetInstance<AuszahlungslisteDapperDataProvider>()
                .AddParameters(p.Lohnlauf, p.MitarbeiterList, default(int?), null, 1, default(int?), p.Language, p.PeriodFrom, p.PeriodTo);
            var (aQuery, aParam) = await lohnblattauszahlung.GetDataAsync();

            // The converter merges the payout rows into the pay sheet rows, producing the single
            // list bound to the report.
            var lohnblatt = new LohnblattModelConverter().UsePayments(aQuery.ToList()).Get(lohnblattModels);
            // This is the same dictionary instance as pParam, not a copy, so the loop below adds
            // into pParam.
            var param = pParam;
            // Payout parameters are merged in, except ReportName, PassWord and ReportReference,
            // which keep the pay sheet provider's values. Dictionary.Add throws ArgumentException
            // for any other key already present, so the two providers must not share further keys.
            foreach (var item in aParam.Where(item => !new [] {"ReportName", "PassWord", "ReportReference"}.Any(f => f == item.Key)))
            {
                param.Add(item.Key, item.Value);
            }
            var providers = new DataProviderCollection();
            providers.Add(new ObjectDataProvider(lohnblatt));
            return (providers, param);
        }
   
        private async Task<(DataProviderCollection, Dictionary<string, object>)> LSEAsync(ReportParams p)
        {
            var lse = ioc.Bootstrapper
                .GetInstance<LSEDapperDataProvider>()
                .AddParameters(p.MitarbeiterList, p.Language, p.Jahr ?? DateTime.Today.Year);
            var (query, pram) = await lse.GetDataAsync();

            // The converter reshapes the queried rows into the collection bound to the report,
            // while the query's parameters are returned unchanged.
            var collection = new LseModelConverter().Get(query.ToList());

            var providers = new DataProviderCollection();
            providers.Add(new ObjectDataProvider(collection));
            return (providers, pram);
        }
    }
}
