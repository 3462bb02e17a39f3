/*
 * Records, in one StructureMap registry, how the payroll business layer's services, data-access
 * objects and business objects are built and how long each instance lives. Nothing is constructed
 * here: the constructor only stores For/Use pairs, and objects are created later, when the
 * container resolves them. Three lifetimes appear. The default gives one instance per resolution
 * request, shared within that object graph. Singleton gives one instance for the container's
 * lifetime, shared by every consumer. AlwaysUnique gives a new instance at every injection point.
 * A few registrations also run work right after construction, such as setting a property or
 * calling an initializer.
 */
using System;
using System.Windows.Forms;
using Commons.API.Service;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Fibu.API;
using MIVORIO.BIZ.Manager;
using MIVORIO.BIZ.Service;
using StructureMap;
using Commons.API;
using Commons.Service.Notifications;
using NLog;
using MIVORIO.BIZ.Fibu.Com;
using Commons.Service;
using MIVORIO.BIZ.Mail;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;
using MIVORIO.BIZ.Validation;
using MIVORIO.BIZ.Validation.Services;
using Payroll.EPostService;
using MIVORIO.BIZ.Elm;
using MIVORIO.BIZ.Iso20022_2025;
using Commons.Service.ReleaseNotes;
using MIVORIO.BIZ.Fibu.REST;
using MIVORIO.BIZ.Parser;
using Payroll.Swissdec;
using Payroll.Swissdec.API;


namespace MIVORIO.BIZ.ioc
{
    /// <summary>
    /// Registry subclass whose constructor holds the whole configuration; the container picks it up
    /// when it is built with this registry, and every later resolution follows the lifetimes chosen
    /// here.
    /// </summary>
    public class BizRegistry : Registry
    {
        /// <summary>
        /// Static, so one logger serves all instances of this registry; it is used only for the
        /// debug messages that bracket the registrations.
        /// </summary>
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        #region constructor: BizRegistry
        /// <summary>
        /// Each call below only adds configuration, and a later For of the same type would replace
        /// the default set earlier, so each type should appear once.
        /// </summary>
        public BizRegistry()
        {
            // Debug traces show when registration starts and, at the end, that the constructor
            // completed.
            Logger.Debug("Scanning BizRegistry");

            Logger.Debug("Scanning PayrollBiz");
            // After building each CredentialsService, the container sets its CredentialsConfig
            // property to a new CredentialsConfig, so no two service instances share a config
            // object.
            For<CredentialsService>().Use<CredentialsService>().SetProperty(s => s.CredentialsConfig = new CredentialsConfig());
            For<IFilePwdService>().Use<FilePwdService>();
            // QST calculation 2021
            For<IQstModelService>().Use<QstModelService>();

            // Services from here on have no lifetime call, so they get the default lifetime: one
            // instance per resolution request.
            For<NebenbeschService>().Use<NebenbeschService>();
            For<LoginService>().Use<LoginService>();
            For<DbBackupService>().Use<DbBackupService>();
            For<LogService>().Use<LogService>();

            //from api
            For<INotificationsService>().Use<NotificationsService>().Singleton();

            // BIZ
            For<ParamConfig>().Use<ParamConfig>();

            For<FibuDataCopyHelper>().Use<FibuDataCopyHelper>();
            For<VersicherungItemManager>().Use<VersicherungItemManager>();
            For<VersicherungInfoHelper>().Use<VersicherungInfoHelper>();
            For<JahrBerechKoordMigrator>().Use<JahrBerechKoordMigrator>();
            // IParser and JintParser are separate registrations, so asking for the interface and
            // asking for the class give different JintParser objects.
            For<IParser>().Use<JintParser>();
            For<JintParser>().Use<JintParser>();


            For<ELMDialogDao>().Use<ELMDialogDao>();
            // AlwaysUnique makes every consumer get its own SMTP config object, even two consumers
            // in the same object graph, so changes made to one do not show up in another.
            For<ISMTPConfig>().Use<SMTPConfig>().AlwaysUnique();
            // Same per-injection lifetime as the SMTP config, for the same reason.
            For<IEPostConfig>().Use<EPostConfig>().AlwaysUnique();
            For<MailTexteDao>().Use<MailTexteDao>();
            For<BvgTabelleDao>().Use<BvgTabelleDao>();

            // Singleton, so one CantonService and any state it holds is shared across the whole
            // application for the container's life.
            For<CantonService>().Use<CantonService>().Singleton();
            // Interface and concrete type are registered separately, so a consumer of
            // IVersicherungDao and a consumer of VersicherungDao in one graph hold two different
            // DAO objects.
            For<IVersicherungDao>().Use<VersicherungDao>();
            For<VersicherungDao>().Use<VersicherungDao>();

            // Same pattern as the VersicherungDao pair: IConfigDao and ConfigDao resolve to
            // separate instances.
            For<IConfigDao>().Use<ConfigDao>();
            For<ConfigDao>().Use<ConfigDao>();

            For<FirmaVersicherungDao>().Use<FirmaVersicherungDao>();
            For<SpracheDao>().Use<SpracheDao>();

            For<LohnLaufErrorDao>().Use<LohnLaufErrorDao>();
            For<LohncodesDao>().Use<LohncodesDao>();
            For<JahrBerKoordDao>().Use<JahrBerKoordDao>();
            For<MitarbQstDao>().Use<MitarbQstDao>();
            For<MitarbeiterKinderDao>().Use<MitarbeiterKinderDao>();
            For<MitarbeiterStelleCompositeDao>().Use<MitarbeiterStelleCompositeDao>();
            For<MitarbQstCodeHistDao>().Use<MitarbQstCodeHistDao>();
            For<LohncodeMAHistMappingDao>().Use<LohncodeMAHistMappingDao>();
            For<LohncodeHistory>().Use<LohncodeHistory>();


            For<DllFibuService>().Use<DllFibuService>();
            For<RestFibuService>().Use<RestFibuService>();

            //dao
            For<NLA2Dao>().Singleton().Use<NLA2Dao>();
            // Singleton on the family: every request for this version DAO returns the same object
            // for the container's lifetime.
            For<AppDBVersionDao>().Singleton().Use<AppDBVersionDao>();
            For<AppMasterDBVersionDao>().Singleton().Use<AppMasterDBVersionDao>();
            For<QstNebenbeschItemDao>().Use<QstNebenbeschItemDao>();
            For<QstNebenbeschDao>().Use<QstNebenbeschDao>();



            For<ReportCategoryDao>().Use<ReportCategoryDao>();
            For<ReportSubCategoryDao>().Use<ReportSubCategoryDao>();
            For<MitarbeiterHistoryDao>().Use<MitarbeiterHistoryDao>();
            For<ReWeExportData>().Use<ReWeExportData>();
            For<PersonalExportDataDao>().Use<PersonalExportDataDao>();
            For<PersonalHistoryExportDataDao>().Use<PersonalHistoryExportDataDao>();
            For<GlobalMutationenDao>().Use<GlobalMutationenDao>();

            For<SpezLohnlaufLohnartMappingDao>().Use<SpezLohnlaufLohnartMappingDao>();
            For<SpezLohnlaufTemplateDao>().Use<SpezLohnlaufTemplateDao>();
            For<MitarbeiterStelleHistoryDao>().Use<MitarbeiterStelleHistoryDao>();

            //bo
            For<Abteilung>().Singleton().Use<Abteilung>();
            // Most business objects below are Singleton, so one instance, with whatever state it
            // keeps, is shared by every screen and service that injects it; any mutable field on
            // them is effectively global.
            For<Anrede>().Singleton().Use<Anrede>();
            For<Ausbildung>().Singleton().Use<Ausbildung>();
            For<AustrittGrund>().Singleton().Use<AustrittGrund>();
            For<BizHelper>().Singleton().Use<BizHelper>();
            For<BUR>().Singleton().Use<BUR>();
            For<BURStelle>().Singleton().Use<BURStelle>();
            For<Clearing>().Singleton().Use<Clearing>();
            For<DynAHV>().Singleton().Use<DynAHV>();
            For<DynFAK>().Singleton().Use<DynFAK>();
            For<DynPK>().Singleton().Use<DynPK>();
            For<DynSUVA>().Singleton().Use<DynSUVA>();
            For<ELMConfig>().Singleton().Use<ELMConfig>();
            For<Fak>().Singleton().Use<Fak>();
            For<FamilienAK>().Singleton().Use<FamilienAK>();
            For<Feldbez>().Singleton().Use<Feldbez>();
            For<FFunktion>().Singleton().Use<FFunktion>();
            For<FibuConfigBasis>().Singleton().Use<FibuConfigBasis>();
            For<FibuConfigLoa>().Singleton().Use<FibuConfigLoa>();
            For<FibuConfigOrganisation>().Singleton().Use<FibuConfigOrganisation>();
            For<FibuConfigStelle>().Singleton().Use<FibuConfigStelle>();
            For<FibuKonto>().Singleton().Use<FibuKonto>();
            For<FibuVorerfassung>().Singleton().Use<FibuVorerfassung>();
            For<Firma>().Singleton().Use<Firma>();
            For<FirmaIndividualTabelle>().Singleton().Use<FirmaIndividualTabelle>();
            For<FirmaKonto>().Singleton().Use<FirmaKonto>();
            For<Firmareslohncode>().Singleton().Use<Firmareslohncode>();
            For<Firmareslohncodepers>().Singleton().Use<Firmareslohncodepers>();
            For<FirmaZusatzFelder>().Singleton().Use<FirmaZusatzFelder>();
            For<Funktion>().Singleton().Use<Funktion>();
            For<GesperrtGruende>().Singleton().Use<GesperrtGruende>();
            For<IndividualTabelle>().Singleton().Use<IndividualTabelle>();
            For<Jahr>().Singleton().Use<Jahr>();
            For<Jahrauszahlung>().Singleton().Use<Jahrauszahlung>();
            For<JahrFibu>().Singleton().Use<JahrFibu>();
            For<Kostenstelle>().Singleton().Use<Kostenstelle>();
            For<KstSichten>().Singleton().Use<KstSichten>();
            For<KstVerteilung>().Singleton().Use<KstVerteilung>();
            For<LA_Loa>().Singleton().Use<LA_Loa>();
            // Loer is one of the few business objects with AlwaysUnique, so each injection point
            // gets a fresh instance and no state carries over between consumers.
            For<Loer>().AlwaysUnique().Use<Loer>();
            For<Lohnart>().Singleton().Use<Lohnart>();
            For<LohnartIndivBasen>().Singleton().Use<LohnartIndivBasen>();
            For<LohnblattBemerkungen>().Singleton().Use<LohnblattBemerkungen>();
            // Lohnlauf is likewise fresh at every injection, unlike the shared singletons around
            // it.
            For<Lohnlauf>().AlwaysUnique().Use<Lohnlauf>();
            For<LohnLaufJahr>().Singleton().Use<LohnLaufJahr>();
            For<LohnPeriode>().Singleton().Use<LohnPeriode>();
            // Mitarbeiter gets a new instance per injection, so two consumers never share a
            // half-loaded employee object.
            For<Mitarbeiter>().AlwaysUnique().Use<Mitarbeiter>();
            For<MitarbeiterAdressen>().Singleton().Use<MitarbeiterAdressen>();
            For<MitarbeiterAusbildung>().Singleton().Use<MitarbeiterAusbildung>();
            For<MitarbeiterAuszahlung>().Singleton().Use<MitarbeiterAuszahlung>();
            // Fresh per injection, like Mitarbeiter.
            For<MitarbeiterEinAustritt>().AlwaysUnique().Use<MitarbeiterEinAustritt>();
            For<MitarbeiterOrgCode>().Singleton().Use<MitarbeiterOrgCode>();
            For<MitarbeiterResLohncode>().Singleton().Use<MitarbeiterResLohncode>();
            For<MitarbeiterResLohncodePers>().Singleton().Use<MitarbeiterResLohncodePers>();
            For<MitarbeiterStelle>().Singleton().Use<MitarbeiterStelle>();
            For<MitarbQSTKorrektur>().Singleton().Use<MitarbQSTKorrektur>();
            For<Mwst>().Singleton().Use<Mwst>();
            For<Nationalitaet>().Singleton().Use<Nationalitaet>();
            For<Optionen>().Singleton().Use<Optionen>();
            For<Organisationscode>().Singleton().Use<Organisationscode>();
            For<PLZOrt>().Singleton().Use<PLZOrt>();
            For<Qst>().Singleton().Use<Qst>();
            For<QstTabelle>().Singleton().Use<QstTabelle>();
            // Registered among the business objects with Singleton, so this DAO is also shared
            // application-wide.
            For<ReportDao>().Singleton().Use<ReportDao>();
            For<Resfelder>().Singleton().Use<Resfelder>();
            For<ResfelderPers>().Singleton().Use<ResfelderPers>();
            // RWManager is created anew at every injection point.
            For<RWManager>().AlwaysUnique().Use<RWManager>();
            For<Salaer>().Singleton().Use<Salaer>();
            For<Stelle>().Singleton().Use<Stelle>();
            For<SubReportDao>().Singleton().Use<SubReportDao>();
            For<SwissdecDef>().Singleton().Use<SwissdecDef>();
            For<TaskNotification>().Singleton().Use<TaskNotification>();
            For<Titel>().Singleton().Use<Titel>();
            For<Topal>().Singleton().Use<Topal>();
            // Both registrations are Singleton but separate, so the interface and the concrete
            // class yield two distinct long-lived VersicherungsHistory objects rather than one.
            For<IVersicherungsHistory>().Singleton().Use<VersicherungsHistory>();
            For<VersicherungsHistory>().Singleton().Use<VersicherungsHistory>();
            For<Version>().Singleton().Use<Version>();
            For<Verwandtschaftsgrad>().Singleton().Use<Verwandtschaftsgrad>();
            For<Vorerfassung>().Singleton().Use<Vorerfassung>();
            For<Waehrung>().Singleton().Use<Waehrung>();
            For<Zusatzfelderbezeichnung>().Singleton().Use<Zusatzfelderbezeichnung>();
            // Singleton, so one BerechnungDataService instance and whatever it keeps is shared by
            // every consumer.
            For<BerechnungDataService>().Singleton().Use<BerechnungDataService>();
            For<IAppInfoService>().Use<AppInfoService>();
            For<ResLohncodeDynBezDao>().Use<ResLohncodeDynBezDao>();


            For<ElmTransmitterProvider>().Use<ElmTransmitterProvider>();

            // OnCreation calls Init on every newly built ModelConverter before it is handed out;
            // since the lifetime is the default, Init runs once per resolution request.
            For<ModelConverter>().Use<ModelConverter>().OnCreation(x => x.Init());

            For<AhvSplitDao>().Use<AhvSplitDao>();
            For<AhvSplitItemDao>().Use<AhvSplitItemDao>();
            For<AhvSplitService>().Use<AhvSplitService>();

            For<BvgDataDao>().Use<BvgDataDao>();
            For<BvgDataItemDao>().Use<BvgDataItemDao>();
            For<BvgDataService>().Use<BvgDataService>();
            For<VersicherungsService>().Use<VersicherungsService>();
            For<QstFilialeDao>().Use<QstFilialeDao>();
            For<ImportLogDao>().Use<ImportLogDao>();
            For<StelleStatisticDao>().Use<StelleStatisticDao>();
            For<BvgChangeTrackerService>().Use<BvgChangeTrackerService>();
            For<IElmDataArchiver>().Use<ElmDataArchiver>();

            For<CompanyValidatorService>().Use<CompanyValidatorService>();
            For<EmployeeValidatorService>().Use<EmployeeValidatorService>();
            For<BurValidatorService>().Use<BurValidatorService>();
            For<ValidationService>().Use<ValidationService>();

            For<IReleaseNotesService>().Use<ReleaseNotesService>();
            For<ReportLabelDao>().Use<ReportLabelDao>();
            For<ReportLabelsService>().Use<ReportLabelsService>();
            For<TempFileService>().Use<TempFileService>();

            For<FamilyAllowanceAssociationDetailsDao>().Use<FamilyAllowanceAssociationDetailsDao>();

            For<ReportPublishServiceProvider>().Use<ReportPublishServiceProvider>();
            For<PublishingDao>().Use<PublishingDao>();
            For<PublishingDataDao>().Use<PublishingDataDao>();
            For<PublishingProfileDao>().Use<PublishingProfileDao>();
            For<PublishingStatusDao>().Use<PublishingStatusDao>();

            For<IReportStateStoreService>().Use<ReportStateStoreService>();
            For<ReportFavoritesDao>().Use<ReportFavoritesDao>();
            For<ReportFavoritService>().Use<ReportFavoritService>();
            For<HistoryService>().Use<HistoryService>();
            For<FakVerbandDao>().Use<FakVerbandDao>();
            For<AhvHistoryDao>().Use<AhvHistoryDao>();
            For<RectificateDao>().Use<RectificateDao>();
            For<EmaDao>().Use<EmaDao>();
            For<EmaService>().Use<EmaService>();
            // Registered with the default lifetime, so each resolution request builds its own
            // cache; contents are not shared across separate requests.
            For<EmployeeSalaryPositionCache>().Use<EmployeeSalaryPositionCache>();
            For<LohnartImportService>().Use<LohnartImportService>();
            For<QstKantonenDao>().Use<QstKantonenDao>();
            For<LicenseService>().Use<LicenseService>();
            // Same default lifetime as the salary position cache, so each resolution request
            // starts with its own license cache.
            For<LicenseCache>().Use<LicenseCache>();
            For<CounterService>().Use<CounterService>();
            // The namespace-qualified name picks the factory from the Iso20022_2025 namespace,
            // since the Iso20022 namespace is imported as well.
            For<Iso20022_2025.Iso20022Factory>().Use<Iso20022_2025.Iso20022Factory>();
            For<PaymentsService>().Use<PaymentsService>();
            For<VorerfassungUpdater>().Use<VorerfassungUpdater>();
            For<ExchangeRatesService>().Use<ExchangeRatesService>();

            // Reached only once every registration above has been recorded; no object has been
            // constructed by this point.
            Logger.Debug("PayrollBiz successfully scanned");
        }
        #endregion
    }
}
