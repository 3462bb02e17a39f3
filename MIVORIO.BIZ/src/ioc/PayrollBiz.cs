/*
 * Registers the business layer's services, data access classes and model types with a StructureMap
 * container, so that each can later be resolved by type. All the work happens in the constructor
 * of a Registry subclass. Each For<T>().Use<U>() call records that a request for T is answered by
 * building U. The optional Singleton, AlwaysUnique and OnCreation calls set how long that object
 * lives or what runs right after it is built. Nothing is constructed here; objects are built
 * later, when a container configured with this registry resolves them, and two debug log entries
 * bracket the registration run.
 */
using MIVORIO.BIZ.Dao;
using Commons.API.Service;
using Commons.Service;
using StructureMap;
using StructureMap.Configuration.DSL;
using StructureMap.Graph;
using ISMTPConfig = MIVORIO.BIZ.Mail.ISMTPConfig;
using LogService = MIVORIO.BIZ.Service.LogService;
using Payroll.Swissdec.API;
using MIVORIO.BIZ.Validation;
using MIVORIO.BIZ.Validation.Services;

namespace MIVORIO.BIZ.ioc
{
    /// <summary>
    /// Being a StructureMap Registry, its rules only take effect once a container is configured
    /// with it; being internal, it can only be named from inside this assembly.
    /// </summary>
    internal class PayrollBiz : Registry
    {
        /// <summary>
        /// Static, so one logger, named after this class by GetCurrentClassLogger, is shared by
        /// every instance of the registry.
        /// </summary>
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        public PayrollBiz()
        {
            // Written before any rule is added, so if a registration throws, this entry shows up
            // in the log without the closing entry at the end of the constructor.
            Logger.Debug("Scanning PayrollBiz");

            // A rule with no lifecycle call gets StructureMap's default transient lifecycle: a new
            // object for each resolution request, shared only within that one object graph.
            For<Service.CredentialsService>().Use<Service.CredentialsService>();
            For<IFilePwdService>().Use<Service.FilePwdService>();
            For<Qst2021.API.IQstModelService>().Use<Qst2021.Impl.QstModelService>();
            For<NebenbeschService>().Use<NebenbeschService>();
            For<Service.LoginService>().Use<Service.LoginService>();
            For<Service.DbBackupService>().Use<Service.DbBackupService>();
            For<LogService>().Use<LogService>();
            // Singleton makes the container build one NotificationsService and hand that same
            // object to every consumer for the container's lifetime, so any state it holds is seen
            // by all of them.
            For<INotificationsService>().Use<Commons.Service.Notifications.NotificationsService>().Singleton();
            For<ParamConfig>().Use<ParamConfig>();
            For<Manager.FibuDataCopyHelper>().Use<Manager.FibuDataCopyHelper>();
            For<Manager.VersicherungItemManager>().Use<Manager.VersicherungItemManager>();
            For<VersicherungInfoHelper>().Use<VersicherungInfoHelper>();
            For<Service.JahrBerechKoordMigrator>().Use<Service.JahrBerechKoordMigrator>();
            // IParser and JintParser are two separate plugin families, each with its own rule. A
            // consumer that asks for the interface and one that asks for the concrete class each
            // get an object built by their own rule.
            For<Parser.IParser>().Use<Parser.JintParser>();
            For<Parser.JintParser>().Use<Parser.JintParser>();
            For<Dao.ELMDialogDao>().Use<Dao.ELMDialogDao>();
            // AlwaysUnique builds a fresh SMTPConfig for every injection point, even two inside
            // the same object graph. A change made to one consumer's config therefore never shows
            // up in another's.
            For<ISMTPConfig>().Use<Mail.SMTPConfig>().AlwaysUnique();
            // Same per-injection lifecycle as the SMTP config above: every consumer of
            // IEPostConfig receives its own EPostConfig object.
            For<Service.IEPostConfig>().Use<Service.EPostConfig>().AlwaysUnique();
            For<Dao.MailTexteDao>().Use<Dao.MailTexteDao>();

            For<BvgTabelleDao>().Use<BvgTabelleDao>();
            // One CantonService per container; every service that depends on it shares the same
            // object and whatever it loads.
            For<CantonService>().Use<CantonService>().Singleton();

            // The interface and the concrete DAO are registered as two families. Code can ask for
            // either one, and under the transient default each family builds its own
            // VersicherungDao.
            For<IVersicherungDao>().Use<VersicherungDao>();
            For<VersicherungDao>().Use<VersicherungDao>();

            // Same pairing as the insurance DAO: requests for IConfigDao and for ConfigDao are
            // both answered with a ConfigDao, each by its own rule.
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

            For<Fibu.Com.DllFibuService>().Use<Fibu.Com.DllFibuService>();
            For<Fibu.REST.RestFibuService>().Use<Fibu.REST.RestFibuService>();



            // Calling Singleton before Use sets the lifecycle for the whole NLA2Dao family. The
            // result is the same as calling it after Use: one shared object per container.
            For<NLA2Dao>().Singleton().Use<NLA2Dao>();

            // Both version DAOs are container-wide singletons, so every caller reads through the
            // same two objects.
            For<AppDBVersionDao>().Singleton().Use<AppDBVersionDao>();
            For<AppMasterDBVersionDao>().Singleton().Use<AppMasterDBVersionDao>();
            
            // replacement for AppQueries
            For<QstNebenbeschItemDao>().Use<QstNebenbeschItemDao>();
            For<QstNebenbeschDao>().Use<QstNebenbeschDao>();
            For<ReportCategoryDao>().Use<ReportCategoryDao>();
            For<ReportSubCategoryDao>().Use<ReportSubCategoryDao>();
            For<MitarbeiterHistoryDao>().Use<MitarbeiterHistoryDao>();
            For<ReWeExportData>().Use<ReWeExportData>();
            For<PersonalExportData>().Use<PersonalExportData>();
            For<GlobalMutationenDao>().Use<GlobalMutationenDao>();
            For<SpezLohnlaufLohnartMappingDao>().Use<SpezLohnlaufLohnartMappingDao>();
            For<SpezLohnlaufTemplateDao>().Use<SpezLohnlaufTemplateDao>();
            For<MitarbeiterStelleHistoryDao>().Use<MitarbeiterStelleHistoryDao>();

            //replacements for App Model
            For<Abteilung>().Singleton().Use<Abteilung>();
            For<Anrede>().Singleton().Use<Anrede>();
            For<Ausbildung>().Singleton().Use<Ausbildung>();
            For<AustrittGrund>().Singleton().Use<AustrittGrund>();
            For<BizHelper>().Singleton().Use<BizHelper>();
            For<Model.BUR>().Singleton().Use<Model.BUR>();
            For<BURStelle>().Singleton().Use<BURStelle>();
            For<Model.Clearing>().Singleton().Use<Model.Clearing>();
            For<Model.DynAHV>().Singleton().Use<Model.DynAHV>();
            For<Model.DynFAK>().Singleton().Use<Model.DynFAK>();
            For<Model.DynPK>().Singleton().Use<Model.DynPK>();
            For<Model.DynSUVA>().Singleton().Use<Model.DynSUVA>();
            For<Model.ELMConfig>().Singleton().Use<Model.ELMConfig>();
            For<Model.ELMResult>().Singleton().Use<Model.ELMResult>();
            For<Model.ELMStatus>().Singleton().Use<Model.ELMStatus>();
            For<Model.Fak>().Singleton().Use<Model.Fak>();
            For<Model.FamilienAK>().Singleton().Use<Model.FamilienAK>();
            For<Model.Feldbez>().Singleton().Use<Model.Feldbez>();
            For<Model.FFunktion>().Singleton().Use<Model.FFunktion>();
            For<Model.FibuConfigBasis>().Singleton().Use<Model.FibuConfigBasis>();
            For<Model.FibuConfigLoa>().Singleton().Use<Model.FibuConfigLoa>();
            For<Model.FibuConfigOrganisation>().Singleton().Use<Model.FibuConfigOrganisation>();
            For<Model.FibuConfigStelle>().Singleton().Use<Model.FibuConfigStelle>();
            For<Model.FibuKonto>().Singleton().Use<Model.FibuKonto>();
            For<Model.FibuVorerfassung>().Singleton().Use<Model.FibuVorerfassung>();
            For<Model.Firma>().Singleton().Use<Model.Firma>();
            For<Model.FirmaIndividualTabelle>().Singleton().Use<Model.FirmaIndividualTabelle>();
            For<Model.FirmaKonto>().Singleton().Use<Model.FirmaKonto>();
            For<Model.Firmareslohncode>().Singleton().Use<Model.Firmareslohncode>();
            For<Model.Firmareslohncodepers>().Singleton().Use<Model.Firmareslohncodepers>();
            For<Model.FirmaZusatzFelder>().Singleton().Use<Model.FirmaZusatzFelder>();
            For<Model.Funktion>().Singleton().Use<Model.Funktion>();
            For<Model.GesperrtGruende>().Singleton().Use<Model.GesperrtGruende>();
            For<Model.IndividualTabelle>().Singleton().Use<Model.IndividualTabelle>();
            For<Model.Jahr>().Singleton().Use<Model.Jahr>();
            For<Model.Jahrauszahlung>().Singleton().Use<Model.Jahrauszahlung>();
            For<Model.JahrFibu>().Singleton().Use<Model.JahrFibu>();
            For<Model.Kostenstelle>().Singleton().Use<Model.Kostenstelle>();
            For<Model.KstSichten>().Singleton().Use<Model.KstSichten>();
            For<Model.KstVerteilung>().Singleton().Use<Model.KstVerteilung>();
            For<Model.LA_Loa>().Singleton().Use<Model.LA_Loa>();
            // Unlike its singleton neighbours, Loer is AlwaysUnique: each request yields a new
            // object, so state set by one caller stays with that caller.
            For<Model.Loer>().AlwaysUnique().Use<Model.Loer>();
            For<Model.Lohnart>().Singleton().Use<Model.Lohnart>();
            For<Model.LohnartIndivBasen>().Singleton().Use<Model.LohnartIndivBasen>();
            For<Model.LohnblattBemerkungen>().Singleton().Use<Model.LohnblattBemerkungen>();
            // Lohnlauf also gets a fresh object for every request instead of a shared singleton.
            For<Model.Lohnlauf>().AlwaysUnique().Use<Model.Lohnlauf>();
            For<Model.LohnLaufJahr>().Singleton().Use<Model.LohnLaufJahr>();
            For<Model.LohnPeriode>().Singleton().Use<Model.LohnPeriode>();
            // Each consumer of Mitarbeiter gets its own instance via AlwaysUnique, so data loaded
            // into one is not visible through another.
            For<Model.Mitarbeiter>().AlwaysUnique().Use<Model.Mitarbeiter>();
            For<Model.MitarbeiterAdressen>().Singleton().Use<Model.MitarbeiterAdressen>();
            For<Model.MitarbeiterAusbildung>().Singleton().Use<Model.MitarbeiterAusbildung>();
            For<Model.MitarbeiterAuszahlung>().Singleton().Use<Model.MitarbeiterAuszahlung>();
            // Per-request instance, like the other AlwaysUnique model types in this section.
            For<Model.MitarbeiterEinAustritt>().AlwaysUnique().Use<Model.MitarbeiterEinAustritt>();
            For<Model.MitarbeiterOrgCode>().Singleton().Use<Model.MitarbeiterOrgCode>();
            For<Model.MitarbeiterResLohncode>().Singleton().Use<Model.MitarbeiterResLohncode>();
            For<Model.MitarbeiterResLohncodePers>().Singleton().Use<Model.MitarbeiterResLohncodePers>();
            For<Model.MitarbeiterStelle>().Singleton().Use<Model.MitarbeiterStelle>();
            For<Model.MitarbQSTKorrektur>().Singleton().Use<Model.MitarbQSTKorrektur>();
            For<Model.Mwst>().Singleton().Use<Model.Mwst>();
            For<Model.Nationalitaet>().Singleton().Use<Model.Nationalitaet>();
            For<Model.Optionen>().Singleton().Use<Model.Optionen>();
            For<Model.Organisationscode>().Singleton().Use<Model.Organisationscode>();
            For<Model.PLZOrt>().Singleton().Use<Model.PLZOrt>();
            For<Model.Qst>().Singleton().Use<Model.Qst>();
            For<Model.QstTabelle>().Singleton().Use<Model.QstTabelle>();
            For<ReportDao>().Singleton().Use<ReportDao>();
            For<Model.Resfelder>().Singleton().Use<Model.Resfelder>();
            For<Model.ResfelderPers>().Singleton().Use<Model.ResfelderPers>();
            // RWManager is AlwaysUnique too, so each injection point holds a separate manager.
            For<Model.RWManager>().AlwaysUnique().Use<Model.RWManager>();
            For<Model.Salaer>().Singleton().Use<Model.Salaer>();
            For<Model.Stelle>().Singleton().Use<Model.Stelle>();
            For<SubReportDao>().Singleton().Use<SubReportDao>();
            For<Model.SwissdecDef>().Singleton().Use<Model.SwissdecDef>();
            For<Model.TaskNotification>().Singleton().Use<Model.TaskNotification>();
            For<Model.Titel>().Singleton().Use<Model.Titel>();
            For<Model.Obbenix>().Singleton().Use<Model.Obbenix>();
            // The interface and the concrete class are separate families, and each keeps its own
            // singleton. A consumer of IVersicherungsHistory and a consumer of
            // VersicherungsHistory therefore hold two different objects, not one shared instance.
            For<Model.IVersicherungsHistory>().Singleton().Use<Model.VersicherungsHistory>();
            For<Model.VersicherungsHistory>().Singleton().Use<Model.VersicherungsHistory>();
            For<Model.Version>().Singleton().Use<Model.Version>();
            For<Model.Verwandtschaftsgrad>().Singleton().Use<Model.Verwandtschaftsgrad>();
            For<Model.Vorerfassung>().Singleton().Use<Model.Vorerfassung>();
            For<Model.Waehrung>().Singleton().Use<Model.Waehrung>();
            For<Model.Zusatzfelderbezeichnung>().Singleton().Use<Model.Zusatzfelderbezeichnung>();

            // Single BerechnungDataService per container, shared by every consumer that depends on
            // it.
            For<BerechnungDataService>().Singleton().Use<BerechnungDataService>();
            For<IAppInfoService>().Use<AppInfoService>();

            For<ResLohncodeDynBezDao>().Use<ResLohncodeDynBezDao>();
            For<Elm.ElmTransmitterProvider>().Use<Elm.ElmTransmitterProvider>();

            // OnCreation calls Init on each new ModelConverter after its constructor runs and
            // before the container returns it. Under the transient default this happens once per
            // object graph, and a converter created with new skips this step.
            For<ModelConverter>().Use<ModelConverter>().OnCreation(x => x.Init());

            For<AhvSplitDao>().Use<AhvSplitDao>();
            For<AhvSplitItemDao>().Use<AhvSplitItemDao>();
            // The split service and its two DAOs all use the default lifecycle, so each resolution
            // builds new DAOs for the service that needs them.
            For<Service.AhvSplitService>().Use<Service.AhvSplitService>();

            For<BvgDataDao>().Use<BvgDataDao>();
            For<BvgDataItemDao>().Use<BvgDataItemDao>();
            For<Service.BvgDataService>().Use<Service.BvgDataService>();

            For<Service.VersicherungsService>().Use<Service.VersicherungsService>();

            For<QstFilialeDao>().Use<QstFilialeDao>();
            
            For<ImportLogDao>().Use<ImportLogDao>();
            For<StelleStatisticDao>().Use<StelleStatisticDao>();
            For<Service.BvgChangeTrackerService>().Use<Service.BvgChangeTrackerService>();
            // The archiver is resolved through its interface, so consumers depend only on
            // IElmDataArchiver, and the ElmDataArchiver class named here is what they get.
            For<IElmDataArchiver>().Use<Service.ElmDataArchiver>();

            // validation
            For<CompanyValidatorService>().Use<CompanyValidatorService>();
            For<EmployeeValidatorService>().Use<EmployeeValidatorService>();
            For<BurValidatorService>().Use<BurValidatorService>();
            For<ValidationService>().Use<ValidationService>();
            // IReleaseNotesService is mapped to an implementation from the
            // Commons.Service.ReleaseNotes namespace rather than from this assembly.
            For<IReleaseNotesService>().Use<Commons.Service.ReleaseNotes.ReleaseNotesService>();

            For<ReportLabelDao>().Use<ReportLabelDao>();
            For<Service.ReportLabelsService>().Use<Service.ReportLabelsService>();
            For<Service.TempFileService>().Use<Service.TempFileService>();

            For<FamilyAllowanceAssociationDetailsDao>().Use<FamilyAllowanceAssociationDetailsDao>();

            // reports online publishing
            For<Service.ReportPublishServiceProvider>().Use<Service.ReportPublishServiceProvider>();
            For<PublishingDao>().Use<PublishingDao>();
            For<PublishingDataDao>().Use<PublishingDataDao>();
            For<PublishingProfileDao>().Use<PublishingProfileDao>();
            For<PublishingStatusDao>().Use<PublishingStatusDao>();

            // Consumers of IReportStateStoreService get a ReportStateStoreService, built per
            // object graph under the default lifecycle.
            For<IReportStateStoreService>().Use<Service.ReportStateStoreService>();

            For<ReportFavoritesDao>().Use<ReportFavoritesDao>();
            For<Service.ReportFavoritService>().Use<Service.ReportFavoritService>();
            For<Service.HistoryService>().Use<Service.HistoryService>();
            For<FakVerbandDao>().Use<FakVerbandDao>();


            For<AhvHistoryDao>().Use<AhvHistoryDao>();
            For<RectificateDao>().Use<RectificateDao>();
            For<EmaDao>().Use<EmaDao>();
            For<Service.EmaService>().Use<Service.EmaService>();


            // Registered without Singleton, so each object graph gets its own
            // EmployeeSalaryPositionCache. Its contents are not shared between separate
            // resolutions.
            For<Service.EmployeeSalaryPositionCache>().Use<Service.EmployeeSalaryPositionCache>();
            For<Service.LohnartImportService>().Use<Service.LohnartImportService>();
            For<QstKantonenDao>().Use<QstKantonenDao>();
            For<Service.LicenseService>().Use<Service.LicenseService>();
            // Also transient: every resolution request builds a new LicenseCache.
            For<LicenseCache>().Use<LicenseCache>();
            

            For<Service.CounterService>().Use<Service.CounterService>();

            // Reached only if every registration above ran without throwing.
            Logger.Debug("PayrollBiz successfully scanned");

        }
    }
}
