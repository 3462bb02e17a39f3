/*
 * Gathers payroll data for List & Label reports. Each method gets a model builder or a Dapper data
 * provider from the Bootstrapper container, and may filter and sort what it returns. It then wraps
 * the data in a DataProviderCollection and pairs it with a dictionary of formatted report
 * parameters. The Lohnkonto variants share one order of calls: Init, forward the max-count,
 * progress and error handlers, configure and Build, report progress, filter with
 * LohnkontoModelFilter, then bind employees, the recapitulation or both. Most methods run
 * synchronously and return a completed task; the two that use DapperDataProvider classes await
 * their data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using combit.Reporting.DataProviders;
using Commons;
using NLog;
using Payroll.DataAccess;
using Payroll.DataAccess.Reports;
using Payroll.DataAccess.Reports.DataProviders.AusbezahlteKiZu;
using Payroll.DataAccess.Reports.DataProviders.Auszahlungsliste;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;
using Payroll.DataAccess.Reports.DataProviders.Personalstamm;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Reports.Lohnkonto;
using MIVORIO.BIZ.Reports.Parameters;

namespace MIVORIO.BIZ.Reports
{
    public partial class ListAndLabelsReportsDataProvider : ProgressHandler
    {
        static private readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        public ListAndLabelsReportsDataProvider()
        {
        }
        private readonly int NETTOLOHN = SwissdecDef.GetLohnart(LohnartenDef.OB, SwissdecDef.LohnartTyp.NETTO);
        private readonly int BRUTTOLOHN = SwissdecDef.GetLohnart(LohnartenDef.OB, SwissdecDef.LohnartTyp.BRUTTO);
        /// <summary>
        /// Builds the Lohnkonto model for the year and selection in p, narrows it, sorts the salary
        /// codes numerically and binds only the employee list.
        /// </summary>
        private Task<(DataProviderCollection, Dictionary<string, object>)> LohnkontoPersonAsync(NewReportInputParams p, ISupportedIndexedCulture ci)
        {
            // The builder is initialised and gets this provider's handlers before Build runs.
            // Progress, max-count and error notifications raised while the model loads therefore
            // reach this provider's subscribers.
            var modelBuilder = Bootstrapper.GetInstance<LohnkontoDapperModelBuilder>();
            modelBuilder.Init();
            modelBuilder.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
          
            // ShowZero is fixed to false whatever p holds, while ShowHilfslohnarten follows
            // p.HilfslohnartAnzeigen.
            var model = modelBuilder
                .Language(ci.Language)
                .Year(p.Jahr) 
                .MitarbeiterSelection(p.MitarbeiterSelection) 
                .Lohnstatus(p.LohnstatusNr)
                .Arbeitsort(p.PlzOrtKey)
                .Abteilung(p.AbteilungKey)
                .MitRekap(p.MitRekap)
                .ShowZero(false)
                .ShowHilfslohnarten(p.HilfslohnartAnzeigen)
                .Build();

            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs
                {
                    Text = Properties.Resources.ListAndLabelsReportsDataProvider_LohnkontoPersonAsync_Lohnkonto_Person_Report_Filtering
                });

            // The builder already received the year and the employee selection. The filter applies
            // them again and adds the VonMonat to BisMonat range and the Lohnarten selection,
            // which the builder never sees.
            var filteredCompany = new LohnkontoModelFilter(model.Data)
                .ByEmployees(p.MitarbeiterSelection)
                .ByMonth(p.VonMonat, p.BisMonat)
                .ByLohnarten(p.LohnartenSelection)
                .ByJahr(p.Jahr)
                .MitRekap(p.MitRekap)
                .Filter();
            // Sorting runs after filtering, so only the codes that remain are ordered;
            // filteredCompany is changed in place.
            SortLohnarten(filteredCompany);
            
            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs
                {
                    Text = Properties.Resources.ListAndLabelsReportsDataProvider_LohnkontoPersonAsync_Lohnkonto_Person_Report_Loading
                });

            var dataProviders = new DataProviderCollection();
            dataProviders.Add(new ObjectDataProvider(filteredCompany.Employees));
            // The parameter dictionary is read from the builder after Build and returned with the
            // data. The task is already complete because all the work above ran synchronously.
            return Task.FromResult<(DataProviderCollection, Dictionary<string, object>)>((dataProviders, modelBuilder.FormattedParameters));
        }

        /// <summary>
        /// Runs the same build, filter and sort steps as LohnkontoPersonAsync, but binds only the
        /// company-wide Recapitulation list.
        /// </summary>
        private Task<(DataProviderCollection, Dictionary<string, object>)> LohnkontoRekapAsync(NewReportInputParams p, ISupportedIndexedCulture ci)
        {
            var modelBuilder = Bootstrapper.GetInstance<LohnkontoDapperModelBuilder>();
            modelBuilder.Init();
            modelBuilder.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
          
            var model = modelBuilder
                .Language(ci.Language)
                .Year(p.Jahr) 
                .MitarbeiterSelection(p.MitarbeiterSelection) 
                .Lohnstatus(p.LohnstatusNr)
                .Arbeitsort(p.PlzOrtKey)
                .Abteilung(p.AbteilungKey)
                .MitRekap(p.MitRekap)
                .ShowZero(false)
                .ShowHilfslohnarten(p.HilfslohnartAnzeigen)
                .Build();

            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs
                {
                    Text = Properties.Resources.ListAndLabelsReportsDataProvider_LohnkontoRekapAsync_Lohnkonto_Rekap_Report_Filtering
                });

            var filteredCompany = new LohnkontoModelFilter(model.Data)
                .ByEmployees(p.MitarbeiterSelection)
                .ByMonth(p.VonMonat, p.BisMonat)
                .ByLohnarten(p.LohnartenSelection)
                .ByJahr(p.Jahr)
                .MitRekap(p.MitRekap)
                .Filter();
            SortLohnarten(filteredCompany);

            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs
                {
                    Text = Properties.Resources.ListAndLabelsReportsDataProvider_LohnkontoRekapAsync_Lohnkonto_Rekap_Report_Loading
                });

            var dataProviders = new DataProviderCollection();
            dataProviders.Add(new ObjectDataProvider(filteredCompany.Recapitulation));
            return Task.FromResult<(DataProviderCollection, Dictionary<string, object>)>((dataProviders, modelBuilder.FormattedParameters));
        }

        /// <summary>
        /// Runs the same pipeline as the two methods above and binds two sources: the employees
        /// first, then the recapitulation.
        /// </summary>
        private Task<(DataProviderCollection, Dictionary<string, object>)> LohnkontoPersonRekapAsync(NewReportInputParams p, ISupportedIndexedCulture ci)
        {
            var modelBuilder = Bootstrapper.GetInstance<LohnkontoDapperModelBuilder>();
            modelBuilder.Init();
            modelBuilder.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
          
            var model = modelBuilder
                .Language(ci.Language)
                .Year(p.Jahr) 
                .MitarbeiterSelection(p.MitarbeiterSelection) 
                .Lohnstatus(p.LohnstatusNr)
                .Arbeitsort(p.PlzOrtKey)
                .Abteilung(p.AbteilungKey)
                .MitRekap(p.MitRekap)
                .ShowZero(false)
                .ShowHilfslohnarten(p.HilfslohnartAnzeigen)
                .Build();

            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs
                {
                    Text = Properties.Resources.ListAndLabelsReportsDataProvider_LohnkontoPersonRekapAsync_Lohnkonto_Person_Rekap_Report_Filtering
                });

            var filteredCompany = new LohnkontoModelFilter(model.Data)
                .ByEmployees(p.MitarbeiterSelection)
                .ByMonth(p.VonMonat, p.BisMonat)
                .ByLohnarten(p.LohnartenSelection)
                .ByJahr(p.Jahr)
                .MitRekap(p.MitRekap)
                .Filter();
            SortLohnarten(filteredCompany);

            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs
                {
                    Text = Properties.Resources.ListAndLabelsReportsDataProvider_LohnkontoPersonRekapAsync_Lohnkonto_Person_Rekap_Report_Loading
                });

            var dataProviders = new DataProviderCollection();
            // This binds the employee list as in LohnkontoPersonAsync and the same Recapitulation
            // source as LohnkontoRekapAsync.
            dataProviders.Add(new ObjectDataProvider(filteredCompany.Employees));
            dataProviders.Add(new ObjectDataProvider(filteredCompany.Recapitulation));
            return Task.FromResult<(DataProviderCollection, Dictionary<string, object>)>((dataProviders, modelBuilder.FormattedParameters));
        }

        private Task<(DataProviderCollection, Dictionary<string, object>)> PersonalstammAsync(NewReportInputParams p, ISupportedIndexedCulture ci)
        {
            // The year, billing date and current key come from Lohnlauf, not from p; only
            // p.MitarbeiterSelection is taken from the input. Firma falls back to 1 when there is
            // no current session.
            var modelBuilder = Bootstrapper.GetInstance<PersonalstammDapperModelBuilder>();
            var model = modelBuilder
                .Init(ci.Language)
                .Year(Lohnlauf.Jahr)
                .BillingDate(Lohnlauf.GetAbrechnungsDatum())
                .LohnlaufCurrentKey(Lohnlauf.AktuellerKey)
                .Firma(SessionManager.Current?.Firma ?? 1)
                .MitarbeiterSelection(p.MitarbeiterSelection)
                .Build();

            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs
                {
                    Text = Properties.Resources.ListAndLabelsReportsDataProvider_PersonalstammAsync_Personalstamm_Report_Loading
                });

            var dataProviders = new DataProviderCollection();
            // Only the employee list of the built model is bound; no filter or sort is applied
            // here.
            dataProviders.Add(new ObjectDataProvider(model.Data.Employees));
            return Task.FromResult<(DataProviderCollection, Dictionary<string, object>)>((dataProviders, modelBuilder.FormattedParameters));
        }

        /// <summary>
        /// Init takes the language together with the Lohnlauf from p. Nothing is filtered and no
        /// progress is reported. The built model object itself is bound as the single data source,
        /// not one of its list properties.
        /// </summary>
        private Task<(DataProviderCollection, Dictionary<string, object>)> KurzarbeitEntschädigungAsync(MIVORIO.Biz.Reports.Parameters.KurzarbeitReportParams p, ISupportedIndexedCulture ci)
        {
            var modelBuilder = Bootstrapper.GetInstance<KAEntschädigungsDapperModelBuilder>();
            var model = modelBuilder
                .Init(ci.Language, p.Lohnlauf)
                .MitarbeiterSelection(p.MitarbeiterSelection)
                .Lohnstatus(p.LohnstatusNr)
                .Arbeitsort(p.PlzOrtKey)
                .Abteilung(p.AbteilungKey)
                .Build();

            var dataProviders = new DataProviderCollection();
            dataProviders.Add(new ObjectDataProvider(model));
            return Task.FromResult<(DataProviderCollection, Dictionary<string, object>)>((dataProviders, modelBuilder.FormattedParameters));
        }

        /// <summary>
        /// Orders Recapitulation and each employee's SalaryCodes by the numeric value of Code. For
        /// example, codes "5000", "200" and "1000" come out as 200, 1000, 5000, whereas ordinal
        /// string order would give "1000", "200", "5000". double.Parse uses the current culture and
        /// throws on a code that is not numeric, which stops the whole report.
        /// </summary>
        private void SortLohnarten(Company company)
        {
            // Recapitulation is only replaced when it holds items, so a null or empty list stays
            // as it is.
            if (company.Recapitulation.IsNotNullOrEmpty())
            {
                // ToList creates a new list and assigns it, so any other reference to the old list
                // keeps the old order.
                company.Recapitulation = company.Recapitulation.OrderBy(x =>
                    double.Parse(x.Code)).ToList();
            }

            if (company.Employees.IsNotNullOrEmpty())
            {
                // Employees with a null or empty SalaryCodes list are skipped, because they have
                // nothing to sort.
                foreach (var empl in company.Employees.Where(empl => empl.SalaryCodes.IsNotNullOrEmpty()))
                {
                    empl.SalaryCodes = empl.SalaryCodes.OrderBy(x =>
                        double.Parse(x.Code)).ToList();
                }
            }
        }

        /// <summary>
        /// Missing month bounds default to 1 and 12, and a missing year defaults to the current
        /// year. With no input at all this gives January to December of today's year.
        /// SessionManager.Current is used directly, so a current session must exist.
        /// </summary>
        private async Task<(DataProviderCollection, 
            Dictionary<string,object>)> 
            Ausbezahlung_Kinderzulagen_AllyearAsync(ReportParams p, ISupportedIndexedCulture ci)
        {
            var model = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<AusbezahlteKiZuDapperDataProvider>();
            var result = await model.AddParameters(
               p.VonMonat ?? 1, p.BisMonat ?? 12, p.Jahr ?? DateTime.Today.Year, p.Kanton, p.MitarbeiterList, SessionManager.Current.Firma, p.Language).GetDataAsync();

            var converter = new AusbezahlteKiZuConverter();
            // Item1 is materialised and then reshaped by AusbezahlteKiZuConverter before binding.
            // Item2 is passed on unchanged as the report parameters.
            var result2 = converter.Get(result.Item1.ToList());
            var dataProviders = new DataProviderCollection();
            dataProviders.Add(new ObjectDataProvider(result2));

            return (dataProviders, result.Item2);
        }

        private async Task<(DataProviderCollection, Dictionary<string, object>)> AuszahlungslisteAsync(ReportParams p, ISupportedIndexedCulture ci)
        {
            // Passes the payroll run, employee list, payment type, company account, the session's
            // Firma, the language and the period bounds to the provider. It then awaits the data.
            var model = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<AuszahlungslisteDapperDataProvider>();
            var result = await model.AddParameters(
                    p.Lohnlauf,
                    p.MitarbeiterList,
                    p.ZahlungsArt,
                    p.Firmakonto,
                    SessionManager.Current.Firma,
                    null,
                    p.Language,
                    p.PeriodFrom,
                    p.PeriodTo)
                .GetDataAsync();

            var dataProviders = new DataProviderCollection();
            // The rows in Item1 are materialised into a list before binding, and the provider's
            // own parameter dictionary is returned with them.
            dataProviders.Add(new ObjectDataProvider(result.Item1.ToList()));
             
            return (dataProviders, result.Item2);
        }

        /// <summary>
        /// Builds and filters the same way as LohnkontoPersonAsync, with two differences.
        /// ShowHilfslohnarten is always false here, and SortLohnarten is not called, so salary
        /// codes keep the order the filter returns.
        /// </summary>
        private Task<(DataProviderCollection, Dictionary<string, object>)> KontrolListeLohnausweisAsync(NewReportInputParams p, ISupportedIndexedCulture ci)
        {
            Logger.Debug($"Generating data for Lohnkonto Report for year {p.Jahr}");
            var builder = ioc.Bootstrapper.GetInstance<LohnkontoDapperModelBuilder>();
            builder.Init();
            builder.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
            var m = builder
                .Language(ci.Language).Year(p.Jahr).MitarbeiterSelection(p.MitarbeiterSelection)
                .Lohnstatus(p.LohnstatusNr)
                .Arbeitsort(p.PlzOrtKey).Abteilung(p.AbteilungKey)
                .MitRekap(p.MitRekap).ShowZero(false)
                .ShowHilfslohnarten(false)
                .Build();

            this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_KontrolListeLohnausweisAsync_Kontrolliste_Lohnausweis_Report_Filtering });
            var model = new LohnkontoModelFilter(m.Data).ByEmployees(p.MitarbeiterSelection)
                .ByMonth(p.VonMonat, p.BisMonat)
                .ByLohnarten(p.LohnartenSelection)
                .ByJahr(p.Jahr)
                .MitRekap(p.MitRekap)
                .Filter();
            this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_KontrolListeLohnausweisAsync_Kontrolliste_Lohnausweis_Report_Loading });
            DataProviderCollection dataProviders = new DataProviderCollection();
            dataProviders.Add(new ObjectDataProvider(model.Employees));


            // Task.FromResult infers the tuple type from its argument, so no explicit type
            // argument is needed.
            return Task.FromResult((dataProviders, builder.FormattedParameters));
        }
    }
}
