/*
 * Turns a report request into List & Label data providers plus a dictionary of report parameters.
 * Three GetDataProviderAsync overloads choose the report by a query string, by a report id with
 * year and culture, or by a short-time work report id, and each overload throws ProgramException
 * when nothing matches. Most cases go to one private method per report. Those methods share one
 * pattern: resolve a model builder from the container, configure it from ReportParams (client,
 * month, status, run, order, optional staff selection), await Build, and wrap chosen parts of the
 * model in ObjectDataProviders in a fixed order, returning the builder's FormattedParameters. The
 * progress, max-count and error handlers inherited from ProgressHandler are forwarded to some
 * builders, and some steps also raise progress messages directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Commons;
using DevExpress.XtraReports.Parameters;
using combit.Reporting.DataProviders;
using Payroll.Model;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Model;
using System.Threading.Tasks;
using MIVORIO.BIZ.ioc;
using StructureMap;
using System.Runtime.Caching;
using MIVORIO.BIZ.Reports.Parameters;

using NLog;

using MIVORIO.BIZ.Reports.Lohnkonto;
using MIVORIO.Biz.Reports.Parameters;

namespace MIVORIO.BIZ.Reports
{
    /// <summary>
    /// Each resolve gives a new instance. The progress handlers inherited from ProgressHandler
    /// belong to one caller, so instances must not be shared.
    /// </summary>
    [AlwaysUnique]
    public class ListAndLabelsReportsDataProvider : ProgressHandler
    {
        #region Fields (1) 

        /// <summary>
        /// There is one logger per class, shared by all instances.
        /// </summary>
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        #endregion Fields 

        #region Methods (31)
        #region Public Methods (3) 

        /// <summary>
        /// Create appropriate data provider for requested report type.
        /// See BaseModel.PredefinedQuery(string reportName) for predefined reports and queries.
        /// Add your data provider call to appropriate branch in properestablished switch statement.
        /// </summary>
        public async Task<(combit.Reporting.DataProviders.DataProviderCollection, Dictionary<string, object>)> GetDataProviderAsync(ReportModel model, ParameterCollection parameters)
        {
            // ReportParams starts with the current client and is then filled with defaults. Values
            // from the parameter collection can override them.
            var p = new ReportParams(model.CurrentMandant.ID, model.DbOptions, UserId, model.DbOptions.Profile);
            // CurrentMandant, CurrentWage and CurrentLohnLauf are dereferenced for their IDs, so a
            // model without any of them throws NullReferenceException before the query is read.
            // The Default* values are set only in this overload; the Kurzarbeit overload builds
            // ReportParams without them.
            p.DefaultMandant = model.CurrentMandant.ID;
            p.DefaultLohnArt = model.CurrentWage.ID;
            p.DefaultLohnlauf = model.CurrentLohnLauf.ID;

            // Parameters are applied in collection order. A name that appears twice keeps the last
            // value set.
            foreach (var pa in parameters)
                p.SetParam(pa.Name, pa.Value);

            // The Query parameter picks the data source. An unknown query, or one with no case
            // here, throws a ProgramException rather than returning an empty set.
            switch (p.Query.GetString())
            {
                // Every case returns the awaited tuple of its method, so no case falls through to
                // the throw after the switch. The string from p.Query is compared to the
                // PayrollReport constants by exact, case-sensitive string equality.
                case PayrollReport.Lohnspiegel:             return await LSEAsync(p);
                case PayrollReport.Jubilaeum:               return await JubilaeumAsync(p);
                case PayrollReport.PersAdresse:             return await PersAdressAsync(p);
                // The Walke report id is served by the birthday data.
                case PayrollReport.Walke:                   return await GeburtstagAsync(p);  // Geburtstag
                case PayrollReport.Differenzen:             return await DifferenzenAsync(p);  // Differenzen 
                case PayrollReport.Lohnblatt_Pers:          return await LohnBlattPersAsync(p);
                case PayrollReport.Lohnjournal:             return await LohnlaufJournalAsync(p);
                // The journal and its recap configure the builder in the same way; the recap then
                // groups the results into LMResult rows instead of passing them on raw.
                case PayrollReport.SMLohnlaufJournalRecap:  return await LohnlaufJournalRekapAsync(p);
                case PayrollReport.PK:                      return await PKAsync(p);
                case PayrollReport.BVG:                     return await BVGAsync(p);
                // Vorerfassung is also where both short-time work report ids of the third overload
                // end up.
                case PayrollReport.Vorerfassung:            return await VorerfassungAsync(p);
                case PayrollReport.Vorerfassung_Lohnart:    return await VorerfassungLohnartAsync(p);
                case PayrollReport.AusbezahlteKiZu:         return await AusbezahlteKiZuAsync(p);
                case PayrollReport.FIBUJournalNachLoa:      return await FIBUJournalNachLoaAsync(p);
                case PayrollReport.FIBUBebuDetail:          return await FIBUBebuDetailAsync(p);
                case PayrollReport.Fibu_Detail_ohne_KST:    return await FibuDetailohneKSTAsync(p);
                case PayrollReport.Fibu_Detail_mit_KST_KSTR:return await FIBUDetailmitKSTKSTRAsync(p);
                case PayrollReport.Fibu_SaldoJournal:       return await FibuSaldoAsync(p);
                case PayrollReport.Fibu_Detail_mit_KST:     return await FIBUDetailmitKSTAsync(p);
                case PayrollReport.Fibu_KostenProPers:      return await FibuKostenProPersAsync(p);
                case PayrollReport.Fibu_KostenProKstLoa:    return await FibuKostenProKstLoaAsync(p);
                case PayrollReport.Fibu_KostenProKstKst:    return await FibuKostenProKstKstAsync(p);
                case PayrollReport.Fibu_LoaFibuKst:         return await FibuLoaFibuKstAsync(p);
                // Lohnarten uses LohnartstatDapperModelBuilder rather than PayrollModelBuilder, so
                // its providers are wage-type and sum lists instead of employee and result lists.
                case PayrollReport.Lohnarten:               return await LohnartenAsync(p);
                case PayrollReport.Auszahlung:              return await AuszahlungAsync(p);
                // The two withholding tax reports use different builders: QSTBestätigungAsync runs
                // PayrollModelBuilder with the requested query, while QSTAbrechnungRecapAsync uses
                // QSTRecapModelBuilder and sets no query.
                case PayrollReport.QSTBestätigung:          return await QSTBestätigungAsync(p);
                case PayrollReport.QSTAbrechnungRecap:      return await QSTAbrechnungRecapAsync(p);
            }
            // Reached only when the query string matches none of the cases above.
            throw new ProgramException("Not Supported Query");
        }

        /// <summary>
        /// This handles reports that are driven by a year and a culture. The data is built for the
        /// whole year first and then filtered in memory.
        /// </summary>
        public async Task<(combit.Reporting.DataProviders.DataProviderCollection, Dictionary<string, object>)> GetDataProviderAsync(ReportModel model, NewReportInputParams parameters, ISupportedIndexedCulture ci)
        {
            // ReportID alone selects the branch. No case in this overload reads the model
            // argument.
            switch (parameters.ReportID)
            {
                case PayrollReport.AbrechnungRecap:
                    Logger.Debug($"Loading NewReportInputParams for year {parameters.Jahr}");
                    // The builder is resolved fresh for each call. Init runs before the handlers
                    // are forwarded and before any setting is applied, and the KiBe case below
                    // keeps the same order.
                    ChristmasBonusModelBuilder cmb = ioc.Bootstrapper.GetInstance<ChristmasBonusModelBuilder>();
                    cmb.Init();
                    // This passes this instance's max-count, progress and error handlers to the
                    // builder, so events raised by the builder go to the subscribers of this
                    // provider.
                    cmb.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
                    // Zero rows are always hidden. The employee selection is passed both to the
                    // builder and to the filter that follows.
                    var cmm = cmb.Language(ci.Language).Year(parameters.Jahr).MitarbeiterSelection(parameters.MitarbeiterSelection).Lohnstatus(parameters.LohnstatusNr).Arbeitsort(parameters.PlzOrtKey).Abteilung(parameters.AbteilungKey).ShowZero(false).MitRekap(parameters.MitRekap).Build();

                    // Because of the ?. invoke, the text is reported only when a progress handler
                    // is attached; with none the step runs without messages.
                    this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_AbrechnungRecap_Filtering });
                    // The filter works on cmm.Data, the full built data. These inline cases call
                    // Build without await and use its result directly.
                    var cmf = new ChristmasBonusModelFilter(cmm.Data);
                    // ByMonth(null, null) leaves the month range unlimited, so the whole built
                    // year is kept.
                    var christmasmodel = cmf.ByEmployees(parameters.MitarbeiterSelection).ByMonth(null, null).MitRekap(parameters.MitRekap).Filter();
                    this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_AbrechnungRecap_Loading });
                    DataProviderCollection chrissimple = new DataProviderCollection();
                    // Only the filtered Employees go to List & Label. The report parameters come
                    // from the builder's FormattedParameters, not from the filter.
                    chrissimple.Add(new ObjectDataProvider(christmasmodel.Employees));
                    return (chrissimple, cmb.FormattedParameters);

                case PayrollReport.KibeWilligung:
                    Logger.Debug($"Loading KiBe Willigung for year {parameters.Jahr} - {parameters.AbteilungKey}");
                    // The steps match AbrechnungRecap: resolve, Init, forward handlers, build,
                    // filter, publish. Here the employee selection is applied only by the filter,
                    // MitRekap is set on neither the builder nor the filter, and Arbeitsort gets
                    // null instead of a postcode key.
                    KibewilligungModelBuilder kmb = ioc.Bootstrapper.GetInstance<KibewilligungModelBuilder>();
                    kmb.Init();
                    kmb.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
                    // AbteilungKey must hold a number here. An empty or non-numeric key makes
                    // long.Parse throw before anything is loaded.
                    var km = kmb.Language(ci.Language).Year(parameters.Jahr).Arbeitsort(null).Abteilung(long.Parse(parameters.AbteilungKey)).ShowZero(false).Build();

                    // The KiBe case reuses the AbrechnungRecap resource texts for its filtering
                    // and loading messages.
                    this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_AbrechnungRecap_Filtering });
                    var kf = new KibewilligungModelFilter(km.Data);
                    var kibemodel = kf.ByEmployees(parameters.MitarbeiterSelection).ByMonth(null, null).Filter();
                    this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_AbrechnungRecap_Loading });
                    DataProviderCollection kisimple = new DataProviderCollection();
                    kisimple.Add(new ObjectDataProvider(kibemodel.Employees));
                    return (kisimple, kmb.FormattedParameters);

                case PayrollReport.KontrolListeLohnausweis:
                    // The model is not passed on. KontrolListeLohnausweisAsync receives only the
                    // input parameters and the culture.
                    return await KontrolListeLohnausweisAsync(parameters, ci);


            }
            // Reached when ReportID is none of AbrechnungRecap, KibeWilligung and
            // KontrolListeLohnausweis, since each of those cases returns before this line.
            throw new ProgramException("Not Supported Report");

        }

        /// <summary>
        /// Both short-time work report ids are answered with the pre-entry data. The only
        /// difference is the parameters set on ReportParams.
        /// </summary>
        public async Task<(combit.Reporting.DataProviders.DataProviderCollection, Dictionary<string, object>)> GetDataProviderAsync(ReportModel model, KurzarbeitReportParams parameters, ISupportedIndexedCulture ci)
        {
            // p is declared outside the switch so that both cases can build it and share the
            // single VorerfassungAsync call after the switch.
            ReportParams p = null;
            switch (parameters.ReportID)
            {
                case PayrollReport.KurzarbeitAbrechnung:
                    // These are the same constructor arguments as in the parameter-collection
                    // overload. No Default* values are set and no parameter collection is applied;
                    // only the named parameters below are added.
                    p = new ReportParams(model.CurrentMandant.ID, model.DbOptions, UserId, model.DbOptions.Profile);
                    // SetParam takes its names as strings, so a misspelt name is not caught by the
                    // compiler.
                    p.SetParam("AbteilungKey", parameters.AbteilungKey);
                    p.SetParam("LohnstatusNr", parameters.LohnstatusNr);
                    break;
                case PayrollReport.KibeWilligungDashboard:
                    // For the dashboard only the payment weeks value is set. AbteilungKey and
                    // LohnstatusNr keep whatever the constructor gave them.
                    p = new ReportParams(model.CurrentMandant.ID, model.DbOptions, UserId, model.DbOptions.Profile);
                    p.SetParam("zahlwochen", parameters.Zahlwochen);
                    break;
                default:
                    // Any other report id fails here. This keeps p from reaching VorerfassungAsync
                    // as null.
                    throw new ProgramException("Not supported KurzarbeitReport");
            }
            // VorerfassungAsync reads Mandant, Lohnstatus, Lohnlauf, the month and the order
            // options from p. On this path they hold only what the constructor and the one or two
            // SetParam calls put there.
            return await VorerfassungAsync(p);
        }
        #endregion Public Methods 
        #region Private Methods (28) 

        /// <summary>
        /// Builds the wage statistics model from the requested query for one client, wage type and
        /// payroll run. Unlike JubilaeumAsync, neither Init nor ForwardEventHandlers is called
        /// here.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> LSEAsync(ReportParams p)
        {
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            // p.Mandant, p.Lohnart and p.Lohnlauf are dereferenced for their IDs, so each must be
            // set before this runs.
            var f = builder.Query(p.Query.GetString()).Mandant(p.Mandant.ID).Lohnart(p.Lohnart.ID).Lohnlauf(p.Lohnlauf.ID);
            // Ordering is optional here. Other methods pass OrderOptions without checking it.
            if (p.OrderOptions != null) f.Order(p.OrderOptions);
            // Build is called on builder after the settings were made through f. The returned
            // model supplies Summary, Employees and Results.
            var model = await builder.Build();
            
            // The three providers are added in the order Summary, Employees, Results.
            var fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Summary));
            fine.Add(new ObjectDataProvider(model.Employees));
            fine.Add(new ObjectDataProvider(model.Results));

            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Anniversaries are built for the user, the client and the billing month, narrowed by the
        /// employee selection. Init and handler forwarding come before any setting, and only the
        /// Employees part of the model is published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> JubilaeumAsync(ReportParams p)
        {
            JubilaeumModelBuilder builder = ioc.Bootstrapper.GetInstance<JubilaeumModelBuilder>();
            builder.Init();
            builder.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
            var f = builder.User(p.UserID).Mandant(p.Mandant.ID).Month(p.AbrechnungsMonat);
            f.MitarbeiterSelection(p.MitarbeiterSelection);
            if (p.OrderOptions != null) f.Order(p.OrderOptions);
            var model = await builder.Build();

            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Employees));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Builds the address list for the user, the client and the billing month. c keeps how many
        /// employees were explicitly selected, so the result can be checked against it afterwards.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> PersAdressAsync(ReportParams p)
        {
            PersonalSimpleModelBuilder builder = ioc.Bootstrapper.GetInstance<PersonalSimpleModelBuilder>();
            builder.Init();
            builder.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
            var f = builder.User(p.UserID).Mandant(p.Mandant.ID).Month(p.AbrechnungsMonat);
            f.MitarbeiterSelection(p.MitarbeiterSelection);
            // c stays 0 when SelectionFilter is null, which turns off the mismatch warning below.
            var c = 0;
            if (p.SelectionFilter != null)
            {
                // Staff is called twice. StaffFilter.All first widens the set, then the explicit
                // entries narrow it to the selection. The same chain appears in the other report
                // methods.
                f.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
                // Count() enumerates Entries again here, after the chain above has already
                // received the same sequence.
                c = p.SelectionFilter.Entries.Count();
            }

            if (p.OrderOptions != null) f.Order(p.OrderOptions);
            var model = await builder.Build();

            DataProviderCollection fine = new DataProviderCollection();
            // Only Employees is published. Its Personalien list is what the mismatch check counts.
            fine.Add(new ObjectDataProvider(model.Employees));
            // The warning appears only when an explicit selection was made and the number of
            // addresses found differs from the number of entries selected. A filter with no
            // entries sets c to 0 and never warns.
            if (c > 0 && c != model.Employees.Personalien.Count())
                this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ReportDataProvider_PERSADRESSE_EmployeesNotSelected });

            return (fine, builder.FormattedParameters);
        }
        /// <summary>
        /// Builds the birthday list from the user, the client, the payroll run and the employee
        /// selection. Unlike PersAdressAsync, builder is reassigned from the return values of
        /// Monat, Bis and Order, so Build and FormattedParameters use the object those calls
        /// returned.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> GeburtstagAsync(ReportParams p)
        {
            GeburtstagModelBuilder builder = ioc.Bootstrapper.GetInstance<GeburtstagModelBuilder>();
            builder.Init();
            builder.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
            // The payroll run is set here. The month comes from Monat1 below, not from
            // AbrechnungsMonat.
            builder.User(p.UserID).Mandant(p.Mandant.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitarbeiterSelection(p.MitarbeiterSelection);
            var c = 0;
            if (p.SelectionFilter != null)
            {
                builder.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
                c = p.SelectionFilter.Entries.Count();
            }

            // Monat and Bis both get Monat1, so the birthday range always covers exactly one
            // month.
            builder = builder.Monat(p.Monat1);
            builder = builder.Bis(p.Monat1);

            if (p.OrderOptions != null) builder = builder.Order(p.OrderOptions);
            var model = await builder.Build();

            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Employees));
            // This uses the same warning text as the address report. Example: 5 selected entries
            // with 4 Personalien found raise the warning, while 5 and 5 do not.
            if (c > 0 && c != model.Employees.Personalien.Count())
                this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ReportDataProvider_PERSADRESSE_EmployeesNotSelected });

            return (fine, builder.FormattedParameters);
        }
        /// <summary>
        /// Builds the payroll statement model and compares it with PayrollDifferenceComparer. The
        /// report receives the comparison result, not the model itself.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> DifferenzenAsync(ReportParams p)
        {
            Logger.Debug($"Generating data for Differenzen Report for month {p.AbrechnungsMonat}");
            var builder = ioc.Bootstrapper.GetInstance<Payroll.DataAccess.Reports.DataProviders.Abrechnung.AbrechnungDapperModelBuilder>();
            builder.Init();
            builder.ForwardEventHandlers(this.NotifyMaxCountHandler, this.NotifyProgressHandler, this.NotifyErrorHandler);
            // Lohnart is fixed at 1 instead of being taken from p, and the currency is the
            // client's base currency. Order gets p.OrderOptions without a null check.
            var m = builder
                .Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Month(p.AbrechnungsMonat)
                .MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos)
                .Lohnart(1).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID).Waehrung(p.Mandant.BasisWaehrung)
                .Order(p.OrderOptions);
            // With a selection, the staff set is built from departments, locations and entries.
            // Without one, only payrolled staff are taken, the same fallback that BVGAsync and
            // VorerfassungAsync use.
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }
            else m.Staff(StaffFilter.Payrolled);
            var model = await m.Build();
            // This message marks the start of the comparison phase. It is sent after Build has
            // completed.
            NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_DifferenzenAsync_PrepareList });
            // The comparer needs both the chosen payroll run and the current run and status to
            // find the differences.
            List<IItemCompareResult> lst = (new PayrollDifferenceComparer()).Compare(p.AbrechnungsMonat, p.Lohnlauf, p.CurrentPayrollStatus, p.CurrentLohnLauf, model, p.AnzeigeOptions);
            // A second message marks the printing phase. The comparison list is already complete
            // at this point.
            NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_DifferenzenAsync_PrintingLohnresult });
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(lst));
            // The data provider holds the comparison list, while the parameters still come from
            // the builder.
            return (fine, builder.FormattedParameters);
        }
        /// <summary>
        /// Payslip data per employee for the user, the client, the chosen query and the billing
        /// month, with optional term, selection and wage-type filters. Employees is always the
        /// first provider; the ones after it depend on OrderOptions.ASCListe.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> LohnBlattPersAsync(ReportParams p)
        {
            Logger.Debug("Generating data for Lohnblatt Report");
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Query(p.Query.GetString()).Month(p.AbrechnungsMonat).Order(p.OrderOptions);
            m.MitarbeiterSelection(p.MitarbeiterSelection);
            // When TermFilter is set, Term and Staff(TermEmployees) are applied. If
            // SelectionFilter is also set, its Staff chain follows later, so both reach the
            // builder in that order.
            if (p.TermFilter != null)
                m.Term(p.TermFilter).Staff(p.TermEmployees);
            
            var c = 0;
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
                c = p.SelectionFilter.Entries.Count();
            }

            // The wage-type restriction is applied only when p.Lohnarten is not null. With null,
            // this method gives the builder no wage-type list.
            if (p.Lohnarten != null)
                m.Lohnarten(p.Lohnarten);
            var model = await m.Build();

            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Employees));
            // OrderOptions is read without a null check, so this report needs order options to be
            // set. ASCListe gives the header and wage-type lists, otherwise the raw results are
            // used.
            if (p.OrderOptions.ASCListe)
            {
                fine.Add(new ObjectDataProvider(model.LOAHeader));
                fine.Add(new ObjectDataProvider(model.Lohnarten));
            }
            else
            {
                fine.Add(new ObjectDataProvider(model.Results));
            }
            // This mismatch check uses its own resource text, not the address warning that
            // PersAdressAsync and GeburtstagAsync use.
            if (c > 0 && c != model.Employees.Personalien.Count())
                this.NotifyProgressHandler?.Invoke(this, new ProgressEventArgs() { Text = Resources.ListAndLabelsReportsDataProvider_LohnBlattPersAsync_NotAllProgrammedEmployeesHasBeenFound });
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Payroll run journal for the client, month, wage type, status and run, with an optional
        /// staff selection. Employees and the raw Results are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> LohnlaufJournalAsync(ReportParams p)
        {
            Logger.Debug("Generating data for Lohnlaufjournal Report");
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Query(p.Query.GetString()).Month(p.AbrechnungsMonat)
                .Lohnart(p.Lohnart.ID).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID)
                .Order(p.OrderOptions);
            // Without a SelectionFilter no Staff call is made at all. DifferenzenAsync, by
            // contrast, falls back to payrolled staff.
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }

            // Every script type except expenses limits the wage types to the summary type. Ordered
            // is compared on both sides, so any type that ranks the same as Spesen also keeps all
            // wage types.
            if (ImportSetting.Ordered(p.OrderOptions.ScriptType) != ImportSetting.Ordered(LohnscriptType.Spesen))
                m.Lohnarten(LoaTyp.Summary);
            var model = await m.Build();

            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Employees));
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// The builder settings are the same as in LohnlaufJournalAsync. The difference is that
        /// Results are grouped into LMResult rows before they are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> LohnlaufJournalRekapAsync(ReportParams p)
        {
            Logger.Debug("Generating data for Lohnlaufjournal Recap Report");
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Query(p.Query.GetString()).Month(p.AbrechnungsMonat)
                .Lohnart(p.Lohnart.ID).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID)
                .Order(p.OrderOptions);
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }

            if (ImportSetting.Ordered(p.OrderOptions.ScriptType) != ImportSetting.Ordered(LohnscriptType.Spesen))
                m.Lohnarten(LoaTyp.Summary);
            var model = await m.Build();

            // Each result row becomes a key made of the reversed first l_stlen characters of l_st,
            // the group l_logr (null becomes -1), diaLnG, the month as year*100+month and
            // l_datena. When l_stlen is null, two characters are taken. Example: a date in March
            // 2024 gives l_dat 202403.
            var l = model.Results.Select(r => new { l_st = r.l_stlen == 0 ? "" : new string(r.l_st.Substring(0, r.l_stlen ?? 2).Reverse().ToArray()), l_logr = r.l_logr ?? -1, dia = r.diaLnG, l_dat = r.l_date.Year * 100 + r.l_date.Month, r.l_datena, r.l_hilfe })
                .GroupBy(g => new { g.l_logr, g.dia, g.l_hilfe, g.l_dat, g.l_datena })
                .Select(i => new { lohnsummen = i.Key.l_hilfe != 2 ? i.Where(r => r.l_st != "P").Sum(s => s.dia) : i.Where(r => r.l_st != "I").Sum(s => s.dia), l_logr = i.Key.l_logr, dia = i.Key.dia, l_dat = i.Key.l_dat, i.Key.l_datena })
                .Select(l => new LMResult() { LnrGruppe = l.l_logr + "|" + l.dia, Monat = l.l_dat, Stunden = l.lohnsummen, l_datena = l.l_datena })
                .ToArray();             

            // Employees is published together with the grouped array l, and the raw Results are
            // not passed on. The grouping calls Substring(0, l_stlen ?? 2) on l_st, so a row with
            // non-zero l_stlen needs l_st to be at least that long.
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Employees));
            fine.Add(new ObjectDataProvider(l));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Pension fund list from the simple payroll book builder for the user, the client and the
        /// billing month. Init runs, but no handlers are forwarded. Mandants, Employees and Results
        /// are published in that order.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> PKAsync(ReportParams p)
        {
            Logger.Debug($"Generating data for PK Report for month {p.AbrechnungsMonat}");
            var builder = ioc.Bootstrapper.GetInstance<Payroll.DataAccess.Reports.DataProviders.LohnbuechertSimple.LohnbuechertSimpleDapperModelBuilder>();
            builder.Init();
            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Month(p.AbrechnungsMonat)
                .Order(p.OrderOptions);
            // Without a selection, all staff are taken here. BVGAsync and VorerfassungAsync fall
            // back to payrolled staff only.
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }
            else m.Staff(StaffFilter.All);
            // The currency is always CHF here, while BVG and Vorerfassung use the client's base
            // currency.
            m.Waehrung(Waehrung.CHF).NichtZuWeisen(true);
            var model = await m.Build();

            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Mandants));
            fine.Add(new ObjectDataProvider(model.Employees));
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }
        /// <summary>
        /// Occupational pension data for the billing month, wage type, status and run, in the
        /// client's base currency. Unlike the Vorerfassung builder, Lohnart is taken from p, and
        /// only Results are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> BVGAsync(ReportParams p)
        {
            Logger.Debug($"Generating data for BVG Report for month {p.AbrechnungsMonat}");
            var builder = ioc.Bootstrapper.GetInstance<BVGDapperModelBuilder>();
            builder.Init();
            var m = builder
                .Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Month(p.AbrechnungsMonat)
                .MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos)
                .Lohnart(p.Lohnart.ID).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID).Waehrung(p.Mandant.BasisWaehrung)
                .Order(p.OrderOptions);
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }
            else m.Staff(StaffFilter.Payrolled);
            var model = await m.Build();
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }
        /// <summary>
        /// Pre-entry data built with the same builder type and settings as DifferenzenAsync,
        /// including Lohnart 1 and the payrolled-staff fallback, but without handler forwarding.
        /// Four providers are published in the order Results, Employees, Hires, CheckpointState.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> VorerfassungAsync(ReportParams p)
        {
            Logger.Debug($"Generating data for Vorerfassung Report for month {p.AbrechnungsMonat}");
            var builder = ioc.Bootstrapper.GetInstance<Payroll.DataAccess.Reports.DataProviders.Abrechnung.AbrechnungDapperModelBuilder>();
            builder.Init();
            var m = builder
                .Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Month(p.AbrechnungsMonat)
                .MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos)
                .Lohnart(1).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID).Waehrung(p.Mandant.BasisWaehrung)
                .Order(p.OrderOptions);
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }
            else m.Staff(StaffFilter.Payrolled);
            var model = await m.Build();

            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Results));
            fine.Add(new ObjectDataProvider(model.Employees));
            fine.Add(new ObjectDataProvider(model.Hires));
            fine.Add(new ObjectDataProvider(model.CheckpointState));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Wage-type evaluation of pre-entries. The query is fixed to
        /// ReportDAO.Vorerfassung_Auswertung_Lohnarten, so p.Query is not read. Order is applied
        /// after the staff selection rather than in the first chain.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> VorerfassungLohnartAsync(ReportParams p)
        {
            Logger.Debug($"Generating data for Vorerfassung Lohnart Report for month {p.AbrechnungsMonat}");
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Lohnstatus(p.Lohnstatus.ID).Month(p.AbrechnungsMonat).Lohnlauf(p.Lohnlauf.ID);

            m.Query(ReportDAO.Vorerfassung_Auswertung_Lohnarten);
            // MonatspensumOhne(1) and Farmer(false) further limit the employees taken into the
            // wage type evaluation.
            m.MonatspensumOhne(1).Farmer(false);
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }
            m.Order(p.OrderOptions);

            var model = await m.Build();
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Employees));
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Paid child allowances, summed per employee. The builder is set up in separate statements
        /// with the fixed query ReportDAO.Abrechnung_KI2.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> AusbezahlteKiZuAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Query(ReportDAO.Abrechnung_KI2);
            // Lohnstatus 0 and Lohnlauf 99 are fixed values, so the status and run the user chose
            // are ignored here.
            builder.Month(p.AbrechnungsMonat).Lohnstatus(0).Lohnlauf(99);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Lohnart(1).Order(p.OrderOptions);
            if (p.SelectionFilter != null)
            {
                builder.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }

            // The loop below sums Results in the order Build returns them. It does not sort them
            // itself.
            var model = await builder.Build();

            // Summiere Einträge nach Mitarbeiter
            var r = new List<object>();
            // The anonymous type fixes the shapes of key, p1 and p2, so later assignments must use
            // the same types. The start key 0 means no employee has been seen yet.
            var lph = new { key = (long?)0, p1 = (decimal)0, p2 = (decimal)0 };
            foreach (var e in model.Results)
            {
                // The results must arrive ordered by kt2_pkey. When an employee's rows are not
                // next to each other, that employee yields more than one summed row.
                if (lph.key != e.kt2_pkey)
                {
                    // The previous employee's sums are written out only when a real key was
                    // collected. A record with kt2_pkey 0 is summed but never written out.
                    if (lph.key != 0) r.Add(new { p1 = lph.p1, p2 = lph.p2 });
                    // When the key changes, a fresh accumulator starts with zero sums for the new
                    // employee, and the statement after this block adds the current row into it.
                    // Example: keys 7, 7, 9 give one written sum for 7 and an open accumulator for
                    // 9.
                    lph = new { key = e.kt2_pkey, p1 = 0m, p2 = 0m };
                }
                // This adds kt2_wert into p1 and kt2_kura into p2 for the current key. For
                // example, rows (7, 100, 5) and (7, 50, 2) give p1 150 and p2 7.
                lph = new { key = lph.key, p1 = lph.p1 + e.kt2_wert, p2 = lph.p2 + e.kt2_kura };
            }
            // This writes out the last open employee, because the loop only writes when the key
            // changes. With no results nothing is added and the list stays empty.
            if (lph.key != 0)
                r.Add(new { p1 = lph.p1, p2 = lph.p2 });

            // Each entry of r is an anonymous object holding only p1 and p2. The employee key is
            // not written out, so the report sees the sums in the order the employees appeared.
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(r));
            return (fine, builder.FormattedParameters);
        }
        /// <summary>
        /// Finance journal by wage type for the client, month, status and run, using the
        /// FB_Journal_nach_Loa query. SelectionFilter is not read, so an employee selection does
        /// not narrow these rows. Only Results are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FIBUJournalNachLoaAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.FB_Journal_nach_Loa).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Cost accounting posting detail using the FB_Bebuchungdetail query, set up like the other
        /// finance reports. Only Results are published, and no staff selection is applied.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FIBUBebuDetailAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.FB_Bebuchungdetail).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }
        /// <summary>
        /// Finance detail without cost centre using the Fibu_Detail_ohne_KST query. The settings
        /// are the same as in the other finance methods, and only Results are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FibuDetailohneKSTAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.Fibu_Detail_ohne_KST).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Finance detail with cost centre and cost unit. SelectionFilter is not read, and only
        /// Results are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FIBUDetailmitKSTKSTRAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.Fibu_Detail_mit_KST_KSTR).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// This method has the same configuration as FIBUDetailmitKSTKSTRAsync line for line and
        /// publishes only Results.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FIBUDetailmitKSTAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            // This uses the same query as the KST/KSTR detail report, so both return the same
            // rows.
            builder.Query(ReportDAO.Fibu_Detail_mit_KST_KSTR).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();

            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Costs per person using the Fibu_Kosten_proPers query. Roster and the filtered result
        /// lines are published, in that order.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FibuKostenProPersAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.Fibu_Kosten_proPers).Order(p.OrderOptions);
            var model = await builder.Build();
            // Proof and VAT postings are left out of the cost lines. The roster is still delivered
            // in full.
            var r = model.Results.Where(e => e.fb1_fibutn_loa_art != Fibu_LoaArt.Nachweis && e.fb1_fibutn_loa_art != Fibu_LoaArt.Mwst);

            // r is a deferred Where over model.Results, so the filter runs when the provider
            // enumerates it, not at this point.
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Roster));
            fine.Add(new ObjectDataProvider(r));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Costs per cost centre and wage type using the Fibu_Detail_mit_KST_Kst_Lohnart query.
        /// Only Results are published, and no staff selection is applied.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FibuKostenProKstLoaAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.Fibu_Detail_mit_KST_Kst_Lohnart).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();

            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Costs per cost centre using the Fibu_Detail_mit_KST_Kst query, set up in the same way as
        /// the other finance methods. Only Results are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FibuKostenProKstKstAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.Fibu_Detail_mit_KST_Kst).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();

            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Balance journal using the Fibu_Saldo query. Both the Fibu_SaldoJournal query string and
        /// the FibuLohnart data source lead to this method.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FibuSaldoAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.Fibu_Saldo).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();

            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Wage type to finance cost centre mapping using the Fibu_LoaFibuKST query.
        /// SelectionFilter is not read, and only Results are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> FibuLoaFibuKstAsync(ReportParams p)
        {
            // Get entries for report
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID);
            builder.Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID);
            builder.MitUPL(p.PrintUpl).MitLO2(p.PrintLo2).MitEMail(p.PrintEmail).MitFoto(p.PrintFotos);
            builder.Query(ReportDAO.Fibu_LoaFibuKST).Order(p.OrderOptions);
            var model = await builder.Build();
            DataProviderCollection fine = new DataProviderCollection();

            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Wage-type statistics from LohnartstatDapperModelBuilder. Neither Init nor handler
        /// forwarding is called. Lohnarten and Summen are published in that order.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> LohnartenAsync(ReportParams p)
        {
            Logger.Debug("Generating data for Lohnarten Report");
            var builder = ioc.Bootstrapper.GetInstance<LohnartstatDapperModelBuilder>();

            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Month(p.AbrechnungsMonat).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID).Order(p.OrderOptions);
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }

            var model = await m.Build();

            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Lohnarten));
            fine.Add(new ObjectDataProvider(model.Summen));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Payment list for the requested query and billing month. No Lohnstatus, Lohnlauf or Order
        /// is set here. Summary and Results are published.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> AuszahlungAsync(ReportParams p)
        {
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Query(p.Query.GetString()).Month(p.AbrechnungsMonat);

            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }

            var model = await m.Build();

            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Summary));
            fine.Add(new ObjectDataProvider(model.Results));
            return (fine, builder.FormattedParameters);
        }

        /// <summary>
        /// Withholding tax confirmation through PayrollModelBuilder with the requested query, wage
        /// type, status and run. Employees comes before Summary in the collection.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> QSTBestätigungAsync(ReportParams p)
        {
            var builder = ioc.Bootstrapper.GetInstance<PayrollModelBuilder>();
            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID).Query(p.Query.GetString())
                .Month(p.AbrechnungsMonat)
                .Lohnart(p.Lohnart.ID).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID).Order(p.OrderOptions);
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }

            var model = await m.Build();
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Employees));
            fine.Add(new ObjectDataProvider(model.Summary));
            return (fine, builder.FormattedParameters);
        }
        /// <summary>
        /// Withholding tax recap from QSTRecapModelBuilder, which gets no Query call. Employees,
        /// Tarif and Erklärungen are published in that order.
        /// </summary>
        private async Task<(DataProviderCollection, Dictionary<string, object>)> QSTAbrechnungRecapAsync(ReportParams p)
        {
            var builder = ioc.Bootstrapper.GetInstance<QSTRecapModelBuilder>();
            var m = builder.Language(p.Language).User(p.UserID).Mandant(p.Mandant.ID)
                .Month(p.AbrechnungsMonat)
                .Lohnart(p.Lohnart.ID).Lohnstatus(p.Lohnstatus.ID).Lohnlauf(p.Lohnlauf.ID).Order(p.OrderOptions);
            if (p.SelectionFilter != null)
            {
                m.Staff(StaffFilter.All).Companies(p.SelectionFilter.Abteilungen).Locations(p.SelectionFilter.Standorte).Staff(p.SelectionFilter.Entries);
            }

            var model = await m.Build();
            DataProviderCollection fine = new DataProviderCollection();
            fine.Add(new ObjectDataProvider(model.Employees));
            fine.Add(new ObjectDataProvider(model.Tarif));
            fine.Add(new ObjectDataProvider(model.Erklärungen));
            return (fine, builder.FormattedParameters);
        }


        #endregion Private Methods 
        #endregion Methods 
    }
}
