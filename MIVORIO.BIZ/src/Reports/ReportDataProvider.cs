/*
 * Builds report data for the Lohnkonto, Kurzarbeit Entschädigung and Personalstamm reports through
 * fluent model builders resolved from the Bootstrapper. The caller's ReportDataType picks the
 * builder. Lohnkonto accepts only the four PDF types and Entschädigung only DevExpress, so no
 * single value serves both; any other value throws NotSupportedException. The Lohnkonto builder
 * gets this instance's progress and error handlers, so its progress reaches the subscribers of
 * this ProgressHandler. Personalstamm ignores the type and takes its year, billing date and key
 * from Lohnlauf.
 */
using Commons;
using NLog;
using Payroll.DataAccess.Reports.API;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs.Model;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;
using Payroll.DataAccess.Reports.DataProviders.Personalstamm;
using Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model;
using Payroll.Model;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.KAEntschadigungs;
using MIVORIO.BIZ.Reports.Lohnkonto;
using MIVORIO.BIZ.Reports.Personalstamm;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Reports
{
    public class ReportDataProvider : ProgressHandler, IReportDataProvider
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #region Kurzarbeit Lohnkonto
        public List<Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model.Company> GetLohnkontoData(ReportDataType reportDataType, Language language, int year, List<int> mitarbeiterSelection, bool mitRekap,
                                              int? abteilung, int? arbeitsort, int? lohnstatus, bool showZero, bool showHilfslohnarten)
        {
            Logger.Debug($"Generating data for Lohnkonto Report for year {year}");

            // Every filter is applied to the builder before Build. The resulting Data is returned
            // as a list, with MitRekap taken from the caller.
            return GetLohnkontoModelBuilder(reportDataType)
                .Language(language)
                .Year(year)
                .MitarbeiterSelection(mitarbeiterSelection)
                .Lohnstatus(lohnstatus)
                .Arbeitsort(arbeitsort)
                .Abteilung(abteilung)
                .MitRekap(mitRekap)
                .ShowZero(showZero)
                .ShowHilfslohnarten(showHilfslohnarten)
                .Build()
                .Data.AsList();
        }

        /// <summary>
        /// Recap variant: it takes no mitRekap argument because it always sets MitRekap to true.
        /// </summary>
        public List<Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model.Company> GetLohnkontoDataRekap(ReportDataType reportDataType, Language language, int year, List<int> mitarbeiterSelection,
                                                   int? abteilung, int? arbeitsort, int? lohnstatus, bool showZero, bool showHilfslohnarten)
        {
            Logger.Debug($"Generating data for Lohnkonto Report for year {year}");
            var data = GetLohnkontoModelBuilder(reportDataType)
                .Language(language)
                .Year(year)
                .MitarbeiterSelection(mitarbeiterSelection)
                .ShowZero(showZero)
                .Lohnstatus(lohnstatus)
                .Arbeitsort(arbeitsort)
                .Abteilung(abteilung)
                .MitRekap(true)
                .ShowHilfslohnarten(showHilfslohnarten)
                .Build().Data;
            // Clearing Employees after Build leaves only the company-level data in the returned
            // list, so the report gets the recap without per-employee entries.
            data.Employees = null;
            return data.AsList();
        }
        #endregion Kurzarbeit Lohnkonto

        #region Kurzarbeit Entschädigung

        public List<KurzarbeitEntry> GetKurzarbeitEntschädigungsList(ReportDataType reportDataType, Language language, List<int> mitarbeiterSelection, int lohnlauf,
            int? abteilung, int? arbeitsort, int? lohnstatus)
        {
            // Language and Lohnlauf go in through Init on this builder, because
            // GetEntschädigungsModelBuilder neither initializes it nor forwards progress handlers.
            return GetEntschädigungsModelBuilder(reportDataType)
                .Init(language, lohnlauf)
                .MitarbeiterSelection(mitarbeiterSelection)
                .Lohnstatus(lohnstatus)
                .Arbeitsort(arbeitsort)
                .Abteilung(abteilung)
                .Build();
        }
        #endregion

        #region Personalstamm
        public List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Company> GetPersonalStammData(ReportDataType reportDataType, Language language, List<int> mitarbeiterSelection)
        {
            // The firm falls back to 1 when there is no current session. Year, billing date and
            // current Lohnlauf key come from Lohnlauf rather than from the parameters.
            return Bootstrapper.GetInstance<PersonalstammDevExpressModelBuilder>()
                .Init(language)
                .Year(Lohnlauf.Jahr)
                .BillingDate(Lohnlauf.GetAbrechnungsDatum())
                .LohnlaufCurrentKey(Lohnlauf.AktuellerKey)
                .Firma(SessionManager.Current?.Firma ?? 1)
                .MitarbeiterSelection(mitarbeiterSelection)
                .Build().Data.AsList();
        }
        #endregion
        /// <summary>
        /// Maps the four PDF output types to the DevExpress Lohnkonto builder and calls Init on it
        /// before handing it back. The caller's fluent settings are therefore applied to an already
        /// initialized builder.
        /// </summary>
        private LohnkontoModelBuilderBase GetLohnkontoModelBuilder(ReportDataType reportDataType)
        {
            LohnkontoModelBuilderBase builder;
            switch (reportDataType)
            {
                case ReportDataType.PdfBatch:
                case ReportDataType.PdfMail:
                case ReportDataType.PdfPartialMail:
                case ReportDataType.PdfSingle:
                    builder = Bootstrapper.GetInstance<LohnkontoDevExpressModelBuilder>();
                    break;
                default:
                    // Any other type, DevExpress included, ends up here, and the message names the
                    // rejected value.
                    throw new System.NotSupportedException($"Report data source type: {reportDataType} is not supported");
            }
            builder.Init();
            // The max-count, progress and error handlers of this instance are passed on, so events
            // raised while the builder works reach listeners registered here.
            builder.ForwardEventHandlers(NotifyMaxCountHandler, NotifyProgressHandler, NotifyErrorHandler);
            return builder;
        }

        /// <summary>
        /// Only DevExpress is accepted. The builder is returned without Init, so the caller must
        /// call Init before the other settings.
        /// </summary>
        private KAEntschädigungsModelBuilderBase GetEntschädigungsModelBuilder(ReportDataType reportDataType)
        {
            switch (reportDataType)
            {
                case ReportDataType.DevExpress:
                    return Bootstrapper.GetInstance<KAEntschädigungsDevExpressModelBuilder>();
                default:
                    throw new System.NotSupportedException($"Report data source type: {reportDataType} is not supported");
            }
        }
    }
}
