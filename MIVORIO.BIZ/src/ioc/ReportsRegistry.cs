/*
 * Configures a StructureMap container with report services: a ReportDaten type that is never
 * shared, the report data provider reachable through its interface and through its own class, and
 * a long run of report model builders and data providers, each mapped to itself with a Transient
 * lifecycle. The constructor does all the work when the registry is instantiated and logs a debug
 * line before and after. Nothing is resolved here. The mappings take effect once the registry is
 * added to a container, and consumers then request these types by class or, for the one interface,
 * by IReportDataProvider.
 */
using NLog;
using MIVORIO.BIZ.Reports.AdressListe;
using MIVORIO.BIZ.Reports.AusbezahlteKiZu;
using MIVORIO.BIZ.Reports.Auszahlungsliste;
using MIVORIO.BIZ.Reports.BVGAbrechnung;
using MIVORIO.BIZ.Reports.Differenzen;
using MIVORIO.BIZ.Reports.FibuDetail;
using MIVORIO.BIZ.Reports.FibuLoaFibuKst;
using MIVORIO.BIZ.Reports.FibuSaldo;
using MIVORIO.BIZ.Reports.GenerelleLohndaten;
using MIVORIO.BIZ.Reports.Jubilaeum;
using MIVORIO.BIZ.Reports.KAEntschadigungs;
using MIVORIO.BIZ.Reports.LohnBlattPers;
using MIVORIO.BIZ.Reports.LSE;
using MIVORIO.BIZ.Reports.Lohnarten;
using MIVORIO.BIZ.Reports.Personalstamm;
using MIVORIO.BIZ.Reports.Lohnkonto;
using MIVORIO.BIZ.Reports.PKAbrechnung;
using MIVORIO.BIZ.Reports.QSTAbrechnungRekap;
using MIVORIO.BIZ.Reports.StundenFerienKontrolle;
using MIVORIO.BIZ.Reports.Vorerfassung;
using MIVORIO.BIZ.Reports.VorerfassungLohnart;
using MIVORIO.BIZ.Reports.VerarbeitungsProtokoll;
using Payroll.DataAccess.Reports.API;
using Payroll.DataAccess.Reports.DataProviders.AdressListe;
using Payroll.DataAccess.Reports.DataProviders.AusbezahlteKiZu;
using Payroll.DataAccess.Reports.DataProviders.Auszahlungsliste;
using Payroll.DataAccess.Reports.DataProviders.BVGAbrechnung;
using Payroll.DataAccess.Reports.DataProviders.Differenzen;
using Payroll.DataAccess.Reports.DataProviders.FibuDetail;
using Payroll.DataAccess.Reports.DataProviders.FibuDetailmitKST_S3S4;
using Payroll.DataAccess.Reports.DataProviders.FibuDetailohneKST;
using Payroll.DataAccess.Reports.DataProviders.FibuInfoniqa50;
using Payroll.DataAccess.Reports.DataProviders.FibuKst;
using Payroll.DataAccess.Reports.DataProviders.FibuLoaFibuKst;
using Payroll.DataAccess.Reports.DataProviders.FibuSaldo;
using Payroll.DataAccess.Reports.DataProviders.Geburtstag;
using Payroll.DataAccess.Reports.DataProviders.Jubilaeum;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs;
using Payroll.DataAccess.Reports.DataProviders.Lohnarten;
using Payroll.DataAccess.Reports.DataProviders.LohnblattPerson;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournalRekap;
using Payroll.DataAccess.Reports.DataProviders.LSE;
using Payroll.DataAccess.Reports.DataProviders.Personalstamm;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto;
using Payroll.DataAccess.Reports.DataProviders.PKAbrechnung;
using Payroll.DataAccess.Reports.DataProviders.QSTAbrechnungRekap;
using Payroll.DataAccess.Reports.DataProviders.QstABestätigung;
using Payroll.DataAccess.Reports.DataProviders.Vorerfassung;
using Payroll.DataAccess.Reports.DataProviders.VorerfassungLohnart;

namespace MIVORIO.BIZ.ioc
{
    /// <summary>
    /// Registry for Reports
    /// </summary>
    public class ReportsRegistry : StructureMap.Registry
    {
        /// <summary>
        /// One static logger for the class, shared by every instance of the registry and used only
        /// for the two debug messages around registration.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// StructureMap collects a Registry's configuration from the calls made during its
        /// construction, so every mapping has to be declared inside this constructor.
        /// </summary>
        public ReportsRegistry()
        {
            Logger.Debug("Scanning ReportsRegistry");

            // AlwaysUnique hands out a fresh ReportDaten on every request, even when several
            // objects built in the same resolution depend on it, so no two consumers share its
            // state. The Transient entries below instead share one instance within a single object
            // graph and create a new one for each top-level resolution.
            this.For<ReportDaten>().AlwaysUnique().Use<ReportDaten>();
            // Resolving IReportDataProvider yields the concrete ReportDataProvider. The next line
            // registers the class under its own type as well. These are two separate
            // registrations, so a consumer taking the interface and one taking the class receive
            // different objects.
            this.For<IReportDataProvider>().Use<Reports.ReportDataProvider>().Transient();
            this.For<Reports.ReportDataProvider>().Use<Reports.ReportDataProvider>().Transient();

            // This class is mapped to itself only, with no interface entry, so callers must
            // request the class directly.
            this.For<Reports.ListAndLabelsReportsDataProvider>().Use<Reports.ListAndLabelsReportsDataProvider>().Transient();

            // Most reports come in pairs, a DevExpress builder or provider and a Dapper one. Both
            // are registered, so either can be resolved on its own. A new report follows the same
            // pattern of Transient self-mappings.
            this.For<KAEntschädigungsDevExpressModelBuilder>().Use<KAEntschädigungsDevExpressModelBuilder>().Transient();
            this.For<KAEntschädigungsDapperModelBuilder>().Use<KAEntschädigungsDapperModelBuilder>().Transient();

            this.For<PersonalstammDevExpressModelBuilder>().Use<PersonalstammDevExpressModelBuilder>().Transient();
            this.For<PersonalstammDapperModelBuilder>().Use<PersonalstammDapperModelBuilder>().Transient();

            this.For<LohnkontoDevExpressModelBuilder>().Use<LohnkontoDevExpressModelBuilder>().Transient();
            this.For<LohnkontoDapperModelBuilder>().Use<LohnkontoDapperModelBuilder>().Transient();

            // From here on the registered types are data providers rather than model builders,
            // still mapped one-to-one onto themselves.
            this.For<LSEDevExpressDataProvider>().Use<LSEDevExpressDataProvider>().Transient();
            this.For<LSEDapperDataProvider>().Use<LSEDapperDataProvider>().Transient();

            this.For<LohnBlattPersDevExpressDataProvider>().Use<LohnBlattPersDevExpressDataProvider>().Transient();
            this.For<LohnBlattPersDapperDataProvider>().Use<LohnBlattPersDapperDataProvider>().Transient();

            // Only a Dapper provider is registered for this report and for the Rekap report on the
            // following line. Neither has a DevExpress entry in this registry.
            this.For<LohnlaufJournalDapperDataProvider>().Use<LohnlaufJournalDapperDataProvider>().Transient();

            this.For<LohnlaufJournalRekapDapperDataProvider>().Use<LohnlaufJournalRekapDapperDataProvider>().Transient();

            this.For<AdressListeDevExpressDataProvider>().Use<AdressListeDevExpressDataProvider>().Transient();
            this.For<AdressListeDapperDataProvider>().Use<AdressListeDapperDataProvider>().Transient();

            this.For<VorerfassungLohnartDevExpressDataProvider>().Use<VorerfassungLohnartDevExpressDataProvider>().Transient();
            this.For<VorerfassungLohnartDapperDataProvider>().Use<VorerfassungLohnartDapperDataProvider>().Transient();

            this.For<JubilaeumDevExpressDataProvider>().Use<JubilaeumDevExpressDataProvider>().Transient();
            this.For<JubilaeumDapperDataProvider>().Use<JubilaeumDapperDataProvider>().Transient();

            // This report has only a DevExpress provider, while the Vorerfassung lines that follow
            // again register both variants.
            this.For<VerarbeitungsProtokollDevExpressDataProvider>().Use<VerarbeitungsProtokollDevExpressDataProvider>().Transient();
            this.For<VorerfassungDevExpressDataProvider>().Use<VorerfassungDevExpressDataProvider>().Transient();
            this.For<VorerfassungDapperDataProvider>().Use<VorerfassungDapperDataProvider>().Transient();

            this.For<QSTAbrechnungRekapDevExpressDataProvider>().Use<QSTAbrechnungRekapDevExpressDataProvider>().Transient();
            this.For<QSTAbrechnungRekapDapperDataProvider>().Use<QSTAbrechnungRekapDapperDataProvider>().Transient();

            // This is a Dapper-only entry with no DevExpress counterpart in this registry.
            this.For<QstBestätigungDapperDataProvider>().Use<QstBestätigungDapperDataProvider>().Transient();

            this.For<DifferenzenDevExpressDataProvider>().Use<DifferenzenDevExpressDataProvider>().Transient();
            this.For<DifferenzenDapperDataProvider>().Use<DifferenzenDapperDataProvider>().Transient();

            this.For<GeburtstagDevExpressDataProvider>().Use<GeburtstagDevExpressDataProvider>().Transient();
            this.For<GeburtstagDapperDataProvider>().Use<GeburtstagDapperDataProvider>().Transient();

            this.For<PKAbrechnungDevExpressDataProvider>().Use<PKAbrechnungDevExpressDataProvider>().Transient();
            this.For<PKAbrechnungDapperDataProvider>().Use<PKAbrechnungDapperDataProvider>().Transient();

            this.For<AusbezahlteKiZuDevExpressDataProvider>().Use<AusbezahlteKiZuDevExpressDataProvider>().Transient();
            this.For<AusbezahlteKiZuDapperDataProvider>().Use<AusbezahlteKiZuDapperDataProvider>().Transient();

            this.For<BVGAbrechnungDevExpressDataProvider>().Use<BVGAbrechnungDevExpressDataProvider>().Transient();
            this.For<BVGAbrechnungDapperDataProvider>().Use<BVGAbrechnungDapperDataProvider>().Transient();

            // The Fibu detail group holds five entries: the usual DevExpress and Dapper pair plus
            // three more Dapper-only providers. Each is a distinct class with its own
            // registration.
            this.For<FibuDetailDevExpressDataProvider>().Use<FibuDetailDevExpressDataProvider>().Transient();
            this.For<FibuDetailDapperDataProvider>().Use<FibuDetailDapperDataProvider>().Transient();
            this.For<FibuDetailohneKSTDapperDataProvider>().Use<FibuDetailohneKSTDapperDataProvider>().Transient();
            this.For<FibuDetailmitKST_S3S4_DapperDataProvider>().Use<FibuDetailmitKST_S3S4_DapperDataProvider>().Transient();
            this.For<FibuKstDapperDataProvider>().Use<FibuKstDapperDataProvider>().Transient();

            this.For<FibuSaldoDevExpressDataProvider>().Use<FibuSaldoDevExpressDataProvider>().Transient();
            this.For<FibuSaldoDapperDataProvider>().Use<FibuSaldoDapperDataProvider>().Transient();

            this.For<FibuLoaFibuKstDevExpressDataProvider>().Use<FibuLoaFibuKstDevExpressDataProvider>().Transient();
            this.For<FibuLoaFibuKstDapperDataProvider>().Use<FibuLoaFibuKstDapperDataProvider>().Transient();

            this.For<LohnartenDevExpressDataProvider>().Use<LohnartenDevExpressDataProvider>().Transient();
            this.For<LohnartenDapperDataProvider>().Use<LohnartenDapperDataProvider>().Transient();

            this.For<AuszahlungslisteDevExpressDataProvider>().Use<AuszahlungslisteDevExpressDataProvider>().Transient();
            this.For<AuszahlungslisteDapperDataProvider>().Use<AuszahlungslisteDapperDataProvider>().Transient();

            // GenerelleLohndaten and the export model provider below each have a single
            // registration and no paired variant.
            this.For<GenerelleLohndatenDevExpressDataProvider>().Use<GenerelleLohndatenDevExpressDataProvider>().Transient();

            this.For<FibuInfoniqa50ExportModelDataProvider>().Use<FibuInfoniqa50ExportModelDataProvider>().Transient();

            // This is logged only if every registration above completed without throwing, so its
            // absence after the first debug message points to a failure inside this constructor.
            Logger.Debug("ReportsRegistry successfully scanned");
        }
    }
}
