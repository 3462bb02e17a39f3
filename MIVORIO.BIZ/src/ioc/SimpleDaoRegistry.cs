/*
 * Registers the data access classes with the container, first the newer ones with mostly default
 * lifecycles, then the legacy ones, nearly all as singletons. The constructor runs the two helpers
 * in that order inside one try block; an exception from either is logged as fatal and swallowed,
 * so the registry keeps only what was registered before the failure and the success message is not
 * written. A failure in AddAllNewDaos therefore leaves every legacy class without its registration
 * and lifecycle.
 */
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Fibu.Com;
using StructureMap;
using MIVORIO.BIZ.Fibu.REST;

namespace MIVORIO.BIZ.ioc
{
    class SimpleDaoRegistry : Registry
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public SimpleDaoRegistry()
        {
            // The debug messages bracket the registration, so a start message in the log with no
            // matching success message marks a registry that failed part way.
            Logger.Debug("Scanning SimpleDaoRegistry");
            try
            {
                AddAllNewDaos();
                AddAllLegacyDaos();
            }
            catch (System.Exception exc)
            {
                Logger.Fatal(exc);
                // Returning instead of rethrowing lets container setup go on; unlike Reports and
                // Services, the error shows up only in the log and in the registrations that are
                // absent afterwards.
                return;
            }

            Logger.Debug("SimpleDaoRegistry successfully scanned");
        }

        /// <summary>
        /// Newer data access classes; apart from the three version-related singletons further down,
        /// each uses the container's default lifecycle, which builds a fresh instance per
        /// resolution request, shared only within that object graph.
        /// </summary>
        private void AddAllNewDaos()
        {
            For<BvgTabelleDao>().Use<BvgTabelleDao>();
            For<KantonDao>().Use<KantonDao>();
            For<QstKantonDao>().Use<QstKantonDao>();

            // The interface and the class are two separate registrations of VersicherungDao, so
            // code may ask for either; a lifecycle change must be made on both lines to keep them
            // alike. The same holds for IConfigDao and ConfigDao below.
            For<IVersicherungDao>().Use<VersicherungDao>();
            For<VersicherungDao>().Use<VersicherungDao>();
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

            // Both Fibu services are registered by concrete type, so a consumer chooses one by
            // asking for that class; neither is bound to a shared interface here.
            For<DllFibuService>().Use<DllFibuService>();
            For<RestFibuService>().Use<RestFibuService>();

            // These three are singletons: one instance each is created on first resolution and
            // shared by every consumer for the container's lifetime.
            For<NLA2Dao>().Singleton().Use<NLA2Dao>();
            For<AppDBVersionDao>().Singleton().Use<AppDBVersionDao>();
            For<AppMasterDBVersionDao>().Singleton().Use<AppMasterDBVersionDao>();
            For<Lizenz>().Use<Lizenz>();
            For<QstNebenbeschItemDao>().Use<QstNebenbeschItemDao>();
            For<QstNebenbeschDao>().Use<QstNebenbeschDao>();
            For<ReportCategoryDao>().Use<ReportCategoryDao>();
            For<MitarbeiterHistoryDao>().Use<MitarbeiterHistoryDao>();
            For<ReWeExportData>().Use<ReWeExportData>();

            For<GlobalMutationenDao>().Use<GlobalMutationenDao>();
            For<SpezLohnlaufLohnartMappingDao>().Use<SpezLohnlaufLohnartMappingDao>();
            For<SpezLohnlaufTemplateDao>().Use<SpezLohnlaufTemplateDao>();
            For<MitarbeiterStelleHistoryDao>().Use<MitarbeiterStelleHistoryDao>();
        }
        /// <summary>
        /// Legacy classes, nearly all registered as singletons: one instance per class is created
        /// on first use and shared by every consumer, so any field set by one caller is visible to
        /// all others, across threads too.
        /// </summary>
        private void AddAllLegacyDaos()
        {
            For<Abteilung>().Singleton().Use<Abteilung>();
            For<AdressTyp>().Singleton().Use<AdressTyp>();
            For<Anrede>().Singleton().Use<Anrede>();
            For<Ausbildung>().Singleton().Use<Ausbildung>();
            For<AustrittGrund>().Singleton().Use<AustrittGrund>();
            For<Ausweis>().Singleton().Use<Ausweis>();
            For<BizHelper>().Singleton().Use<BizHelper>();
            For<BUR>().Singleton().Use<BUR>();
            For<BURStelle>().Singleton().Use<BURStelle>();
            For<Clearing>().Singleton().Use<Clearing>();
            For<DynAHV>().Singleton().Use<DynAHV>();
            For<DynBVG>().Singleton().Use<DynBVG>();
            For<DynFAK>().Singleton().Use<DynFAK>();
            For<DynKTG>().Singleton().Use<DynKTG>();
            For<DynPK>().Singleton().Use<DynPK>();
            For<DynSUVA>().Singleton().Use<DynSUVA>();
            For<Einstufung>().Singleton().Use<Einstufung>();
            For<ELMConfig>().Singleton().Use<ELMConfig>();
            For<ELMResult>().Singleton().Use<ELMResult>();
            For<ELMSign>().Singleton().Use<ELMSign>();
            For<ELMStatus>().Singleton().Use<ELMStatus>();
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
            For<Filter>().Singleton().Use<Filter>();
            For<Firma>().Singleton().Use<Firma>();
            For<FirmaBvgTabelle>().Singleton().Use<FirmaBvgTabelle>();
            For<FirmaIndividualTabelle>().Singleton().Use<FirmaIndividualTabelle>();
            For<FirmaKonto>().Singleton().Use<FirmaKonto>();
            For<FirmaLSE>().Singleton().Use<FirmaLSE>();
            For<Firmareslohncode>().Singleton().Use<Firmareslohncode>();
            For<Firmareslohncodepers>().Singleton().Use<Firmareslohncodepers>();
            For<FirmaZusatzFelder>().Singleton().Use<FirmaZusatzFelder>();
            For<Funktion>().Singleton().Use<Funktion>();
            For<GesperrtGruende>().Singleton().Use<GesperrtGruende>();
            For<IndividualTabelle>().Singleton().Use<IndividualTabelle>();
            For<Jahr>().Singleton().Use<Jahr>();
            For<Jahrauszahlung>().Singleton().Use<Jahrauszahlung>();
            For<JahrFibu>().Singleton().Use<JahrFibu>();
            For<Konfession>().Singleton().Use<Konfession>();
            For<Kostenstelle>().Singleton().Use<Kostenstelle>();
            For<KstSichten>().Singleton().Use<KstSichten>();
            For<KstVerteilung>().Singleton().Use<KstVerteilung>();
            For<LA_Loa>().Singleton().Use<LA_Loa>();
            // AlwaysUnique builds a new instance on every resolution, even twice within the same
            // object graph; six classes here use it (Loer, Lohnlauf, Mitarbeiter,
            // MitarbeiterEinAustritt, ReportDaten, RWManager), so each consumer gets its own
            // object.
            For<Loer>().AlwaysUnique().Use<Loer>();
            For<Lohnart>().Singleton().Use<Lohnart>();
            For<LohnartIndivBasen>().Singleton().Use<LohnartIndivBasen>();
            For<LohnartKlasse>().Singleton().Use<LohnartKlasse>();
            For<LohnblattBemerkungen>().Singleton().Use<LohnblattBemerkungen>();
            For<Lohnlauf>().AlwaysUnique().Use<Lohnlauf>();
            For<LohnLaufJahr>().Singleton().Use<LohnLaufJahr>();
            For<LohnPeriode>().Singleton().Use<LohnPeriode>();
            // Switching any AlwaysUnique entry to Singleton would make all consumers share one
            // object and its fields.
            For<Mitarbeiter>().AlwaysUnique().Use<Mitarbeiter>();
            For<MitarbeiterAdressen>().Singleton().Use<MitarbeiterAdressen>();
            For<MitarbeiterAusbildung>().Singleton().Use<MitarbeiterAusbildung>();
            For<MitarbeiterAuszahlung>().Singleton().Use<MitarbeiterAuszahlung>();
            For<MitarbeiterEinAustritt>().AlwaysUnique().Use<MitarbeiterEinAustritt>();
            For<MitarbeiterLohncodes>().Singleton().Use<MitarbeiterLohncodes>();
            For<MitarbeiterOrgCode>().Singleton().Use<MitarbeiterOrgCode>();
            For<MitarbeiterResLohncode>().Singleton().Use<MitarbeiterResLohncode>();
            For<MitarbeiterResLohncodePers>().Singleton().Use<MitarbeiterResLohncodePers>();
            For<MitarbeiterStelle>().Singleton().Use<MitarbeiterStelle>();
            For<MitarbQSTKorrektur>().Singleton().Use<MitarbQSTKorrektur>();
            For<Mwst>().Singleton().Use<Mwst>();
            For<Nationalitaet>().Singleton().Use<Nationalitaet>();
            For<Optionen>().Singleton().Use<Optionen>();
            For<Organisationscode>().Singleton().Use<Organisationscode>();
            For<PersExImport>().Singleton().Use<PersExImport>();
            For<PLZOrt>().Singleton().Use<PLZOrt>();
            For<Qst>().Singleton().Use<Qst>();
            For<QstAustrittsGrund>().Singleton().Use<QstAustrittsGrund>();
            For<QstTabelle>().Singleton().Use<QstTabelle>();
            For<ReportDaten>().AlwaysUnique().Use<ReportDaten>();
            For<ReportDao>().Singleton().Use<ReportDao>();
            For<Resfelder>().Singleton().Use<Resfelder>();
            For<ResfelderPers>().Singleton().Use<ResfelderPers>();
            For<RWManager>().AlwaysUnique().Use<RWManager>();
            For<Salaer>().Singleton().Use<Salaer>();
            For<Sprache>().Singleton().Use<Sprache>();
            For<Stelle>().Singleton().Use<Stelle>();
            For<StelleLSE>().Singleton().Use<StelleLSE>();
            For<SubReportDao>().Singleton().Use<SubReportDao>();
            For<SwissdecDef>().Singleton().Use<SwissdecDef>();
            For<TaskNotification>().Singleton().Use<TaskNotification>();
            For<Titel>().Singleton().Use<Titel>();
            For<Topal>().Singleton().Use<Topal>();
            // Two separate singleton registrations: the interface and the class each resolve to
            // their own single instance, not one shared VersicherungsHistory object.
            For<IVersicherungsHistory>().Singleton().Use<VersicherungsHistory>();
            For<VersicherungsHistory>().Singleton().Use<VersicherungsHistory>();
            For<Version>().Singleton().Use<Version>();
            For<Verwandtschaftsgrad>().Singleton().Use<Verwandtschaftsgrad>();
            For<Vorerfassung>().Singleton().Use<Vorerfassung>();
            For<Waehrung>().Singleton().Use<Waehrung>();
            For<Zusatzfelderbezeichnung>().Singleton().Use<Zusatzfelderbezeichnung>();
            For<ReportArchiv>().Singleton().Use<ReportArchiv>();
        }
    }
}
