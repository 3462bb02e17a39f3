/*
 * Builds the personnel master-data report for a chosen set of employees and returns it as one
 * Company holding an Employee per selected entry. The caller sets the selection with
 * MitarbeiterSelection and then calls Build, which loads the employee list, raises progress
 * events, fills every dictionary and list field in InitCaches and then runs CreateData. CreateData
 * first builds the employees and then the company header from the cached company record. Most
 * per-employee helpers read from those caches, but salary-code history, QST history, reserved-code
 * value text and canton names are fetched per employee through their services. Every text label is
 * produced in the language given to the constructor, either through DescriptionInLanguage on an
 * enum or by picking one of four description slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Reports.Lohnkonto;
using Commons.Service;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Reports.Personalstamm
{
    using LSE = Commons.LSE;
    using Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model;

    /// <summary>
    /// Collects all personnel master data for the selected employees into one Company model. Data
    /// is loaded once into caches and then assembled per employee.
    /// </summary>
    public class PersonalstammModelBuilder : SimpleTrackeableBuilder<PersonalstammModel>,
        IReportModelBuilder<PersonalstammModel, Company>
    {
        /// <summary>
        /// Each data-access object is resolved from Bootstrapper when the builder is constructed,
        /// so one builder keeps the same instances across all of its Build calls.
        /// </summary>
        private readonly Firmareslohncode _firmareslohncodeDao = Bootstrapper.GetInstance<Firmareslohncode>();
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
        private readonly MitarbeiterAdressen _mitarbeiterAdressenDao = Bootstrapper.GetInstance<MitarbeiterAdressen>();
        private readonly Firma _firmaDao = Bootstrapper.GetInstance<Firma>();
        private readonly PLZOrt _plzOrt = Bootstrapper.GetInstance<PLZOrt>();
        private readonly CantonService _cantonService = Bootstrapper.GetInstance<CantonService>();
        private readonly LohncodeMAHistMappingDao _histMappingDao = Bootstrapper.GetInstance<LohncodeMAHistMappingDao>();
        /// <summary>
        /// Used only to load the QST codes into _qstLohncodes. The grouped Lohncode cache is filled
        /// through _lohncodeDao instead.
        /// </summary>
        private readonly LohncodesDao _lohncodesDao = Bootstrapper.GetInstance<LohncodesDao>();
        private readonly MitarbeiterKinderDao _kinderDao = Bootstrapper.GetInstance<MitarbeiterKinderDao>();
        private readonly MitarbeiterAuszahlung _auszahlungDao = Bootstrapper.GetInstance<MitarbeiterAuszahlung>();
        private readonly MitarbeiterStelle _mitarbeiterStelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
        private readonly MIVORIO.BIZ.Stelle _stelleDao = Bootstrapper.GetInstance<MIVORIO.BIZ.Stelle>();
        private readonly Funktion _funktionDao = Bootstrapper.GetInstance<Funktion>();
        private readonly FFunktion _ffunktionDao = Bootstrapper.GetInstance<FFunktion>();
        private readonly Abteilung _abteilungnDao = Bootstrapper.GetInstance<Abteilung>();
        private readonly LohncodesDao _lohncodeDao = Bootstrapper.GetInstance<LohncodesDao>();
        private readonly BURStelle _burStelleDao = Bootstrapper.GetInstance<BURStelle>();
        private readonly MitarbeiterResLohncode _mitarbeiterResLohncode = Bootstrapper.GetInstance<MitarbeiterResLohncode>();
        private readonly Salaer _salaerDao = Bootstrapper.GetInstance<Salaer>();
        private readonly FirmaLSE _firmaLseDao = Bootstrapper.GetInstance<FirmaLSE>();
        private readonly StelleLSE _stelleLseDao = Bootstrapper.GetInstance<StelleLSE>();
        
        /// <summary>
        /// Holds the full employee list loaded in Build. Both the progress maximum and
        /// BuildEmployees filter it against _selection, so both use the same matching rule.
        /// </summary>
        private List<PersBrowserStruct> _mitarbeiterList;
        /// <summary>
        /// Keyed by key_mitarbeiter and filled only for the keys in _mitarbeiterList. BuildEmployee
        /// reads the full employee record from here.
        /// </summary>
        private Dictionary<int, sal_mitarbeiter> _mitarbeiterCache;
        /// <summary>
        /// Address rows per employee key. BuildAdressen turns each non-null row into an Adresse.
        /// </summary>
        private Dictionary<int, List<sal_mitarbeiteradressen>> _mitarbeiterAdressenCache;
        /// <summary>
        /// Child records per employee key, as built by the grouping in InitCaches.
        /// </summary>
        private Dictionary<int, List<MitKinderModel>> _mitarbeiterKinderCache;
        /// <summary>
        /// Payment rows per employee key, taken from the nested fk_mitarbeiter key of each row.
        /// </summary>
        private Dictionary<int, List<sal_mitarbeiterauszahlung>> _mitarbeiterAuszahlungCache;
        /// <summary>
        /// Holds one current position per employee key. BuildStelle reads every position field from
        /// this StelleStruct.
        /// </summary>
        private Dictionary<int, StelleStruct> _mitarbeiterStelleCache;
        /// <summary>
        /// Keyed by Key_Stelle. GetStelleBezeichnung looks it up with the position's FK_Stelle.
        /// </summary>
        private Dictionary<int, sal_Stellen> _stellenCache;
        private Dictionary<int, sal_fuehrungsfunktionen> _ffunktionCache;
        private Dictionary<int, sal_abteilungen> _abteilungCache;
        private Dictionary<int, sal_funktionen> _funktionCache;
        private Dictionary<int, BurStelleModel> _burCache;
        /// <summary>
        /// Lohncode models grouped by fk_lohncode. GetLohnstatus uses the numeric LohncodePerson
        /// value as the group key and lohncodenr within the group.
        /// </summary>
        private Dictionary<int, List<LohncodeModel>> _lohncodesCache;
        /// <summary>
        /// Reserved-code rows per Key_MaStelle. GetMitarbeitestelleResLc picks a row by its
        /// reserved code number.
        /// </summary>
        private Dictionary<int, List<sal_mitarbeiterreslohncode>> _stelleResLcCache;
        /// <summary>
        /// Base-salary rows, looked up by GetGrundLohn with Key_MaStelle. Only their Wert is read.
        /// </summary>
        private Dictionary<int, sal_mitarbeitersalaer> _grundLohnCache;
        /// <summary>
        /// Holiday-entitlement rows, looked up by GetFerienAnspruch with Key_MaStelle. Only their
        /// Wert is read.
        /// </summary>
        private Dictionary<int, sal_mitarbeitersalaer> _ferienanspruchCache;
        /// <summary>
        /// Every company LSE entry in one list. GetLse scans it linearly and filters by Art and by
        /// the IDs assigned to the position.
        /// </summary>
        private List<sal_firmalse> _lseCache;
        private Dictionary<int, List<int>> _lseStelleCache;

        /// <summary>
        /// The company record and its place are read only by BuildClient, to form the report
        /// header.
        /// </summary>
        private Model.FirmaStruct _firma;
        private PlzOrtStruct _firmaOrtschaft;
        /// <summary>
        /// Set once in the constructor. It selects the language of every localized label, and any
        /// value other than the four handled languages makes the slot-based getters throw.
        /// </summary>
        private readonly Language _language;

        /// <summary>
        /// Stays null until MitarbeiterSelection is called. Build and BuildEmployees both call
        /// Contains on it.
        /// </summary>
        private List<int> _selection;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The QST Lohncodes searched by GetAbzug to turn an employee's QST key into a description.
        /// </summary>
        private List<LohncodeModel> _qstLohncodes;


        public PersonalstammModelBuilder(Language language)
        {
            // The constructor does no loading. All data is fetched when Build runs.
            _language = language;
        }

        /// <summary>
        /// Must be called before Build. The builder returns itself so calls can be chained.
        /// </summary>
        public PersonalstammModelBuilder MitarbeiterSelection(List<int> selection)
        {
            // The list reference is kept as given. Changes the caller makes to that list before
            // Build are seen by both the progress count and the employee filter.
            _selection = selection;
            return this;
        }

        public override PersonalstammModel Build()
        {
            Logger.Debug("Start collecting data for personalstamm report");
            // Each Build call reloads this list, and through InitCaches every cache as well, so a
            // second Build on the same builder reflects the current database state.
            _mitarbeiterList = _mitarbeiterDao.AllePersonenData(true);
            // Only employees present in both the loaded list and the selection are counted.
            // Selected keys with no matching employee are ignored. The selection must be set
            // before Build, because Contains on a null list throws.
            var max = _mitarbeiterList.Count(x => _selection.Contains(x.key_mitarbeiter));
            // The maximum is one progress step per selected employee plus one for the
            // database-loading step reported next. For example, 3 selected employees give a
            // maximum of 4.
            NotifyMaxCountHandler?.Invoke(this, new GenericEventArgs<int>(max + 1));
            // This is the extra progress step counted in the maximum. It is raised before the
            // caches load, so the UI shows a database message while InitCaches runs.
            NotifyProgressHandler?.Invoke(this, new ProgressEventArgs {Text = Resources.LohnkontoReport_DBData});

            // Every Build* helper reads only from these caches, so they must be filled before
            // CreateData runs. InitCaches in turn needs _mitarbeiterList from the step above.
            InitCaches();

            // The object initializer assigns CreatedOn before it calls CreateData. The timestamp
            // therefore marks the start of assembly, not the end.
            var result = new PersonalstammModel() {CreatedOn = DateTime.Now, Data = CreateData()};
            return result;
        }

        private Company CreateData()
        {
            // Employees are built before the company header, so the per-employee progress events
            // come right after the database step.
            var employees = BuildEmployees();
            var client = BuildClient();
            client.Employees = employees;
            return client;
        }

        private void InitCaches()
        {
            Logger.Debug("Initializing caches");
            // Loads the company record first, because its fk_plzortnr is needed for the place
            // lookup on the next line.
            _firma = _firmaDao.DataStruct();
            _firmaOrtschaft = _plzOrt.GetData(_firma.fk_plzortnr);
            // Only the keys of the loaded employee list are fetched into the employee cache.
            // Selected keys that are missing from the list are never loaded.
            var mitKeys = _mitarbeiterList.Select(x => x.key_mitarbeiter).ToList();
            // ToDictionary throws on a duplicate key. The same holds for every keyed cache built
            // below, so each source must have unique keys.
            _mitarbeiterCache = _mitarbeiterDao.ByPKs(mitKeys).ToDictionary(x => x.key_mitarbeiter);

            // BulkLoadAddressen takes no key list, so the address cache is filled without regard
            // to _selection.
            _mitarbeiterAdressenCache = _mitarbeiterAdressenDao.BulkLoadAddressen();
            _qstLohncodes = _lohncodesDao.Data(LohncodePerson.QST);

            // Employees without children get no entry here, and BuildKinder then returns an empty
            // list.
            _mitarbeiterKinderCache = _kinderDao.GetModels().GroupBy(x => x.fk_mitarbeiter)
                .ToDictionary(g => g.Key, g => g.ToList());
            // The grouping reads key.fk_mitarbeiter.key_mitarbeiter, so every payment row must
            // carry a key and a referenced employee.
            _mitarbeiterAuszahlungCache = _auszahlungDao.BulkLoadAuszahlungen()
                .GroupBy(x => x.key.fk_mitarbeiter.key_mitarbeiter)
                .ToDictionary(g => g.Key, g => g.ToList());

            // Only the current position in the payroll year Lohnlauf.Jahr is held. An employee
            // without one gets a null Stelle.
            _mitarbeiterStelleCache = _mitarbeiterStelleDao.AlleAktuelleStelleModelImJahr(Lohnlauf.Jahr);
            // The next four caches are keyed by their own primary keys. BuildStelle resolves the
            // position's foreign keys against them.
            _stellenCache = _stelleDao.GetAlleStellen().ToDictionary(x => x.Key_Stelle);
            _ffunktionCache = _ffunktionDao.GetList().ToDictionary(x => x.Key_FFunktion);
            _funktionCache = _funktionDao.GetList().ToDictionary(x => x.Key_Funktion);
            _abteilungCache = _abteilungnDao.GetList().ToDictionary(x => x.key_abteilung);
            // These entries are keyed by FkStelleKey, while GetBUR looks them up with
            // Key_MaStelle.
            _burCache = _burStelleDao.GetAllActualBurStellen().ToDictionary(x => x.FkStelleKey);
            // Grouping lets one cache serve several code groups. For example, the Lohnstatus,
            // payment-count and employment-status labels each come from their own group.
            _lohncodesCache = _lohncodeDao.GetModels().GroupBy(x => x.Id.fk_lohncode)
                .ToDictionary(g => g.Key, g => g.ToList());
            // Grouped by Key_MaStelle, the employee-position key, not by position. Lookups in
            // BuildStelle use mitarbeiterStelle.Key_MaStelle.
            _stelleResLcCache = _mitarbeiterResLohncode.Data().GroupBy(x => x.key.fk_Mastelle.Key_MaStelle)
                .ToDictionary(g => g.Key, g => g.ToList());
            // Both salary caches come ready keyed from the Salaer DAO, and the Get helpers read
            // them with Key_MaStelle.
            _grundLohnCache = _salaerDao.GrundlohnrbyStellen();
            _ferienanspruchCache = _salaerDao.SalaerbyStellen();
            _lseCache = _firmaLseDao.Data();
            // Maps each employee-position key to the LSE_IDs assigned to it. GetLse then picks the
            // matching entry from _lseCache by Art.
            _lseStelleCache = _stelleLseDao.Data().GroupBy(x => x.fk_Stelle_Key.Key_MaStelle)
                .ToDictionary(g => g.Key, g => g.Select(x => x.fk_firmalse.LSE_ID).ToList());
            Logger.Debug("Caches initialized");
        }

        private Employee BuildEmployee(PersBrowserStruct item)
        {
            Logger.Debug($"Start building Employee {item.key_mitarbeiter}");
            // The progress event fires before the cache lookup, so an employee missing from the
            // cache still advances progress once. The number of events therefore matches the
            // maximum set in Build. For example, PersNr 17, Name X and Vorname Y give "17-X Y" in
            // the resource text.
            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs
                {
                    Text = string.Format(Resources.LohnkontoReport_AggregatingEmpl,
                        $"{item.PersNr.SecureTrim()}-{item.Name.SecureTrim()} {item.Vorname.SecureTrim()}")
                });

            // An employee missing from the cache becomes a null entry, and BuildEmployees keeps
            // that null in the returned list.
            if (!_mitarbeiterCache.TryGetValue(item.key_mitarbeiter, out var mitarbeiter))
            {
                Logger.Error($"Employee {item.key_mitarbeiter} not found");
                return null;
            }

            // Without a current history entry the mapping list stays empty, so every insurance
            // Lohncode below comes out null.
            var lth = LohncodeHistory.GetActualData(item.key_mitarbeiter, Lohnlauf.GetAbrechnungsDatum());
            // The mapping list is loaded once and shared by the ten BuildLohncode calls below,
            // each of which picks its own entry by insurance type.
            var mappings = lth != null ? _histMappingDao.Data(lth.key_lohncodeHist).ToList() : new List<sal_LohncodeMAHistMapping>()
                    ;

            // Current may give null; every field taken from it is null-propagated, so the QST
            // fields become null or empty.
            var mitQstHist = MitarbQstCodeHistDao.Current(item.key_mitarbeiter);
            // Vorname, Name, PersNr and Geburtsdatum come from the browser list entry, and all
            // other fields come from the cached employee record. Geschlecht is derived from the
            // salutation, not from a separate field. Nullable foreign keys such as the exit reason
            // and the permit are cast to nullable enums and described in _language.
            var result = new Employee
            {
                Vorname = item.Vorname.SecureTrim(),
                Name = item.Name.SecureTrim(),
                PersNr = item.PersNr.SecureTrim(),
                TelefonIntern = mitarbeiter.persinfo1.SecureTrim(),
                SozialVersNr = mitarbeiter.Militaereinteilung.SecureTrim(),
                Alleinerziehend = mitarbeiter.Alleinerziehend.GetLocalizedBoolean(),
                Anrede = GetAnrede(mitarbeiter.FK_Anrede),
                Adressen = BuildAdressen(item.key_mitarbeiter),
                Geschlecht = GetGeschlecht(mitarbeiter.FK_Anrede),
                Geburtsdatum = item.GebDatum,
                Konfession = GetKonfession(mitarbeiter.FK_Konfession),
                Zivilstand = GetZivilstand(mitarbeiter.FK_Zivilstand),
                Konkubinat = mitarbeiter.Konkubinat.GetLocalizedBoolean(),
                KonkubinatArt = GetKonkubinatArt(mitarbeiter.KonkubinatsArt),
                Titel = GetTitel(mitarbeiter.FK_Titel),
                TelefonMobile = mitarbeiter.Natel.SecureTrim(),
                EMailBetrieb = mitarbeiter.persinfo2.SecureTrim(),
                EMailPrivat = mitarbeiter.persinfo5.SecureTrim(),
                Korrespondenzsprache = GetSprache(mitarbeiter.FK_Sprache),
                Muttersprache = GetSprache(mitarbeiter.fk_muttersprache),
                ZivilstandAb = mitarbeiter.ZivilStandGueltigAb,
                Aufenthaltstyp = GetAufenthaltstyp(mitarbeiter.QSTAufenthaltsTyp),
                Nationalität = GetNationalität(mitarbeiter.FK_Nationalitaet),
                AHV = BuildLohncode(LohncodePerson.AHV_Lohncode, mappings),
                BVG = BuildLohncode(LohncodePerson.MA_BVG_ID, mappings),
                BVG2 = BuildLohncode(LohncodePerson.MA_BVG2_ID, mappings),
                KTG = BuildLohncode(LohncodePerson.MA_KTG_ID, mappings),
                KTG2 = BuildLohncode(LohncodePerson.MA_KTG2_ID, mappings),
                UVGZ = BuildLohncode(LohncodePerson.MA_UVGZ_ID, mappings),
                UVGZ2 = BuildLohncode(LohncodePerson.MA_UVGZ2_ID, mappings),
                KK = BuildLohncode(LohncodePerson.MA_KK_ID, mappings),
                PK = BuildLohncode(LohncodePerson.MA_PK_ID, mappings),
                UVG = BuildLohncode(LohncodePerson.MA_UVG_ID, mappings),
                Austrittsgrund = ((QSTMutationsGrund?) mitarbeiter.FK_QSTAustrittGrund).DescriptionInLanguage(_language),
                Ausweis = ((Certificate?) mitarbeiter.FK_Ausweis).DescriptionInLanguage(_language),
                AusweisBis = mitarbeiter.Ausweis_bis,
                AusweisVon = mitarbeiter.Ausweis_von,
                Rente = mitarbeiter.QSTRente.GetLocalizedBoolean(),
                QstAbzug = GetAbzug(mitQstHist?.FK_qst),
                Nebenbeschäftigung = (mitQstHist?.Nebenerwerb).GetLocalizedBoolean(),
                QstCode = mitQstHist?.QstCode.SecureTrim(),
                QstOrt = BuildAdresse(mitQstHist?.fk_qstort),
                Auszahlungen = BuildAuszahlungen(mitarbeiter.key_mitarbeiter),
                Kinder = BuildKinder(mitarbeiter.key_mitarbeiter),
                Stelle = BuildStelle(mitarbeiter.key_mitarbeiter),
                Heimatort = BuildAdresse(mitarbeiter.FK_Heimatort),
                Partner = BuildPartner(mitarbeiter),
                NotfallAdresse = BuildNotfallAdresse(mitarbeiter)
            };
            Logger.Debug($"Employee {item.key_mitarbeiter} done");
            return result;
        }

        private NotfallAdresse BuildNotfallAdresse(sal_mitarbeiter mitarbeiter)
        {
            // Built from the employee's emergency-contact columns. Adresse goes through the place
            // overload of BuildAdresse, which returns an Adresse object even when the place is
            // null.
            var result = new NotfallAdresse()
            {
                Adresse = BuildAdresse(mitarbeiter.FK_NotfallOrt),
                Anrede = GetAnrede(mitarbeiter.FK_NotfallAnrede),
                Name = mitarbeiter.NotfallName.SecureTrim(),
                Vorname = mitarbeiter.NotfallVorname.SecureTrim(),
                Mobile = mitarbeiter.notfallmobile.SecureTrim(),
                Strasse = mitarbeiter.partnerstrasse,
                Telefon = mitarbeiter.notfalltelefon.SecureTrim(),
                Verwandschaftsgrad = GetVerwandschaftsgrad(mitarbeiter.fk_verwandtschaftsgrad)
            };
            return result;
        }

        private string GetVerwandschaftsgrad(sal_verwandtschaftsgrad verwandtschaftsgrad)
        {
            // A null relationship gives an empty string here. GetSprache, GetAnrede, GetTitel and
            // GetNationalität instead give null for a null input, because their null-conditional
            // chain short-circuits before SecureTrim.
            if (verwandtschaftsgrad == null)
            {
                return string.Empty;
            }

            // Description slots 0 to 3 are read as English, German, French and Italian. Any other
            // language throws, and the same pattern is used by GetSprache, GetAnrede, GetTitel and
            // GetNationalität.
            switch (_language)
            {
                case Language.English:
                    return verwandtschaftsgrad.bezeichnung0.SecureTrim();
                case Language.German:
                    return verwandtschaftsgrad.bezeichnung1.SecureTrim();
                case Language.French:
                    return verwandtschaftsgrad.bezeichnung2.SecureTrim();
                case Language.Italian:
                    return verwandtschaftsgrad.bezeichnung3.SecureTrim();
                default:
                    throw new ArgumentOutOfRangeException(nameof(_language), _language, null);
            }
        }

        private Partner BuildPartner(sal_mitarbeiter mitarbeiter)
        {
            // Built from the partner columns of the employee record. Both places go through
            // BuildAdresse, and the partner's Geschlecht is derived from the partner salutation by
            // the same rule as the employee's.
            var result = new Partner()
            {
                Adresse = BuildAdresse(mitarbeiter.FK_PartnerOrt),
                Strasse = mitarbeiter.Partner_Strasse.SecureTrim(),
                Anrede = GetAnrede(mitarbeiter.fk_partneranrede),
                BeschäftigungBis = mitarbeiter.Partner_BeschBis,
                BeschäftigungVon = mitarbeiter.Partner_BeschVon,
                RenteVon = mitarbeiter.Partner_RenteVon,
                RenteBis = mitarbeiter.Partner_RenteBis,
                BeschäftigungsOrt = BuildAdresse(mitarbeiter.FK_PartnerHeimatort),
                Erwerbstätig = mitarbeiter.Partner_arbeitet.GetLocalizedBoolean(),
                Geburtsdatum = mitarbeiter.PartnerGebDatum,
                Geschlecht = GetGeschlecht(mitarbeiter.fk_partneranrede),
                Hauptbeschäftigung = mitarbeiter.Partner_Hauptbesch.GetLocalizedBoolean(),
                Konfession = GetKonfession(mitarbeiter.FK_PartnerKonfession),
                Name = mitarbeiter.PartnerName.SecureTrim(),
                Nationalität = GetNationalität(mitarbeiter.FK_PartnerNationalitaet),
                Rentebezüger = mitarbeiter.Partner_RentenBezueger.GetLocalizedBoolean(),
                SozialVersNr = mitarbeiter.PartnerSozVersNr.SecureTrim(),
                Vorname = mitarbeiter.PartnerVorname.SecureTrim(),
                Telefon = mitarbeiter.partnertelefon.SecureTrim(),
                Arbeitgeber = mitarbeiter.Partner_AG.SecureTrim(),
                Mobile = mitarbeiter.partnermobile.SecureTrim()
            };
            return result;
        }

        private string GetAufenthaltstyp(int? val)
        {
            var result = string.Empty;
            // Values not defined in the enum, as well as null, give an empty string, so stray
            // database numbers never reach the report. GetZivilstand, GetKonkubinatArt and
            // GetKonfession follow the same rule.
            if (val.HasValue && Enum.IsDefined(typeof(QstWohnsitzAusland), val.Value))
            {
                result = ((QstWohnsitzAusland) val.Value).DescriptionInLanguage(_language);
            }

            return result;
        }

        private string GetZivilstand(int? val)
        {
            var result = string.Empty;
            if (val.HasValue && Enum.IsDefined(typeof(Commons.Zivilstand), val.Value))
            {
                result = ((Commons.Zivilstand) val.Value).DescriptionInLanguage(_language);
            }

            return result;
        }

        private string GetKonkubinatArt(int? val)
        {
            var result = string.Empty;
            if (val.HasValue && Enum.IsDefined(typeof(Commons.KonkubinatsArt), val.Value))
            {
                result = ((Commons.KonkubinatsArt) val.Value).DescriptionInLanguage(_language);
            }

            return result;
        }

        private string GetKonfession(int? val)
        {
            var result = string.Empty;
            if (val.HasValue && Enum.IsDefined(typeof(Commons.Konfession), val.Value))
            {
                result = ((Commons.Konfession) val.Value).DescriptionInLanguage(_language);
            }

            return result;
        }

        private string GetGeschlecht(sal_anreden anrede)
        {
            // Null anrede or an empty code gives an empty string. After trimming, only "F" means
            // female and any other non-empty code means male.
            if (string.IsNullOrEmpty(anrede?.geschlecht))
            {
                return string.Empty;
            }

            var geschlecht = Geschlecht.Male;
            // The comparison is case-sensitive after trimming. For example, " F " gives female,
            // while "f" or "W" give male.
            if (anrede.geschlecht.SecureTrim() == "F")
                geschlecht = Geschlecht.Female;
            
            return geschlecht.DescriptionInLanguage(_language);
        }

        private Stelle BuildStelle(int mitKey)
        {
            Logger.Debug($"Start building Stelle for Employee {mitKey}");
            // A missing current position is logged and gives a null Stelle.
            if (!_mitarbeiterStelleCache.TryGetValue(mitKey, out var mitarbeiterStelle))
            {
                Logger.Error($"Keine Stelle  für Mitarbeiter {mitKey} gefunden");
                return null;
            }

            // Label fields come from the lookup caches through foreign keys. Salary, reserved-code
            // and LSE fields use Key_MaStelle, the employee-position key. The remaining values are
            // taken directly from the StelleStruct.
            var result = new Stelle();

            // FK_Stelle is a plain int, so only a missing cache entry leads to an empty label. The
            // other three keys are nullable and also give empty when null.
            result.Bezeichnung = GetStelleBezeichnung(mitarbeiterStelle.FK_Stelle);
            result.Funktion = GetFunktionBezeichnung(mitarbeiterStelle.FK_Funktion);
            result.Abteilung = GetAbteilungBezeichnung(mitarbeiterStelle.FK_Abteilung);
            result.HierEinstufung = GetFFunktion(mitarbeiterStelle.FK_FFunktion);
            result.BUR = GetBUR(mitarbeiterStelle.Key_MaStelle);
            result.Von = mitarbeiterStelle.Stelle_Eintritt;
            result.Bis = mitarbeiterStelle.Stelle_Austritt;
            result.Pensum = mitarbeiterStelle.Stelle_Pensum;
            result.Wochenstunden = mitarbeiterStelle.Wochenstunden;
            result.Lektionen = mitarbeiterStelle.AnzahlLektionen;
            // The same helper serves three code groups, chosen by the LohncodePerson value. Each
            // group is matched against the position's own foreign key.
            result.Lohnstatus = GetLohnstatus(LohncodePerson.Lohnstatus, mitarbeiterStelle.FK_Lohnstatus);
            result.LohnzahlungenProJahr =
                GetLohnstatus(LohncodePerson.AnzLohnzahlungenProJahr, mitarbeiterStelle.FK_AnzLohnzahlungen);
            result.Anstellungsstatus =
                GetLohnstatus(LohncodePerson.Anstellungsstatus, mitarbeiterStelle.FK_Anstellungsstatus);
            // Each reserved code is resolved separately by its number, which rescans the
            // position's row list. For example, a position with no FARBeitrag row gets an empty
            // FARBeitrag while its other codes may still be filled.
            result.FARBeitrag = GetMitarbeitestelleResLc(mitarbeiterStelle.Key_MaStelle, ResLohncodes.FARBeitrag);
            result.Parifond = GetMitarbeitestelleResLc(mitarbeiterStelle.Key_MaStelle, ResLohncodes.Parifonds);
            result.Feriengeld = GetMitarbeitestelleResLc(mitarbeiterStelle.Key_MaStelle, ResLohncodes.Feriengeld);
            result.Feiertagentschädigung =
                GetMitarbeitestelleResLc(mitarbeiterStelle.Key_MaStelle, ResLohncodes.Feiertagentschädigung);
            result.Monatslohn13 = GetMitarbeitestelleResLc(mitarbeiterStelle.Key_MaStelle, ResLohncodes.Monatslohn13);
            result.AuszahlungMonatslohn13 =
                GetMitarbeitestelleResLc(mitarbeiterStelle.Key_MaStelle, ResLohncodes.Auszahlung13);
            result.RückstellungMonatslohn13 =
                GetMitarbeitestelleResLc(mitarbeiterStelle.Key_MaStelle, ResLohncodes.Rückstellung13);
            result.AutomLohnfortZahlung = GetMitarbeitestelleResLc(mitarbeiterStelle.Key_MaStelle, ResLohncodes.AutomLohnfortzahlung);
            result.GrundLohn = GetGrundLohn(mitarbeiterStelle.Key_MaStelle);
            result.FerienAnspruch = GetFerienAnspruch(mitarbeiterStelle.Key_MaStelle);
            // The four LSE labels use the same set of assigned IDs per position and differ only in
            // the requested Art.
            result.Lohnvereinbarung = GetLse(mitarbeiterStelle.Key_MaStelle, LSE.Lohnvereinbarung);
            result.Ausbildung = GetLse(mitarbeiterStelle.Key_MaStelle, LSE.Ausbildung);
            result.Arbeitsvertrag = GetLse(mitarbeiterStelle.Key_MaStelle, LSE.Arbeitsvertrag);
            result.BeruflicheStellung = GetLse(mitarbeiterStelle.Key_MaStelle, LSE.beruflicheStellung);

            Logger.Debug($"Stelle for Employee {mitKey}");
            return result;
        }

        private string GetLse(int stelleKey, LSE lseCode)
        {
            // A position without any LSE assignment gives an empty string for all four LSE labels.
            if (!_lseStelleCache.TryGetValue(stelleKey, out var lseStelleItems))
            {
                return string.Empty;
            }

            // The first LSE entry of the requested Art among those assigned to this position is
            // used. If there are none, the result comes from GetBezeichnung called on null.
            return _lseCache.FirstOrDefault(x => x.Art == (int) lseCode && lseStelleItems.Contains(x.LSE_ID))
                .GetBezeichnung();
        }

        private double GetFerienAnspruch(int stelleKey)
        {
            // Positions without a holiday-entitlement entry report 0.
            if (_ferienanspruchCache.TryGetValue(stelleKey, out var ferienAnspruch))
            {
                // Wert is returned as stored. The cache holds one row per key, so there is no
                // summing across rows.
                return ferienAnspruch.Wert;
            }

            return 0;
        }

        private double GetGrundLohn(int stelleKey)
        {
            // Positions without a base-salary entry report 0.
            if (_grundLohnCache.TryGetValue(stelleKey, out var grundLohn))
            {
                return grundLohn.Wert;
            }

            return 0;
        }

        private string GetMitarbeitestelleResLc(int stelleKey, ResLohncodes reserveLc)
        {
            // A position with no reserved codes gives an empty string for every reserved code.
            if (!_stelleResLcCache.TryGetValue(stelleKey, out var stelleResLcs))
            {
                return string.Empty;
            }

            // Only the first entry with the requested reserved code number is used.
            var stelleResLc = stelleResLcs.FirstOrDefault(x => x.key.ResLohncodeNr == (int) reserveLc);

            if (stelleResLc != null)
            {
                // The reserved code number and the raw stored value are passed to the company
                // reserved-code DAO, which forms the displayed text.
                return _firmareslohncodeDao.GetWertText(stelleResLc.key.ResLohncodeNr, stelleResLc.ResLohncodeWert);
            }

            return string.Empty;
        }

        private string GetLohnstatus(LohncodePerson lcp, int? id)
        {
            // A null id or a code group missing from the cache gives an empty string.
            if (id == null || !_lohncodesCache.TryGetValue((int) lcp, out var lohncodes))
            {
                return string.Empty;
            }

            // The lookup is within the group of codes for lcp, matching id against lohncodenr.
            return lohncodes.FirstOrDefault(x => x.Id.lohncodenr == id).GetBezeichnung();
        }

        private string GetBUR(int id)
        {
            // The argument is the position's Key_MaStelle, and a missing entry gives an empty
            // string instead of the concatenated form below.
            if (!_burCache.TryGetValue(id, out var bur))
            {
                return string.Empty;
            }

            // Null parts become empty in string concatenation. For example, Nr 12, Plz 3000 and
            // Ort Bern give "12 - 3000 Bern", and a missing Bur gives " -  ".
            return bur?.Bur?.Nr + " - " + bur?.Bur?.Ortschaft?.Plz + " " + bur?.Bur?.Ortschaft?.Ort;
        }

        private string GetFFunktion(int? id)
        {
            // The lookups for leadership level, department, function and position all follow the
            // same rule. A null or unknown key gives an empty string, and otherwise the cached
            // row's GetBezeichnung is returned.
            if (id == null || !_ffunktionCache.TryGetValue(id.Value, out var result))
            {
                return string.Empty;
            }

            return result.GetBezeichnung();
        }

        private string GetAbteilungBezeichnung(int? id)
        {
            if (id == null || !_abteilungCache.TryGetValue(id.Value, out var result))
            {
                return string.Empty;
            }

            return result.GetBezeichnung();
        }

        private string GetFunktionBezeichnung(int? id)
        {
            if (id == null || !_funktionCache.TryGetValue(id.Value, out var result))
            {
                return string.Empty;
            }

            return result.GetBezeichnung();
        }

        private string GetStelleBezeichnung(int stelleFkStelle)
        {
            if (!_stellenCache.TryGetValue(stelleFkStelle, out var result))
            {
                return string.Empty;
            }

            return result.GetBezeichnung();
        }

        private Kinder BuildKind(MitKinderModel kind)
        {
            // The child is logged through its string form.
            Logger.Debug($"Start building child {kind}");
            var result = new Kinder
            {
                Vorname = kind.vorname.SecureTrim(),
                Name = kind.name.SecureTrim(),
                SozialVersNr = kind.SozVersNr.SecureTrim(),
                Geschlecht = Convert.ToBoolean(kind.Maennlich) ? Geschlecht.Male.DescriptionInLanguage(_language) : Geschlecht.Female.DescriptionInLanguage(_language),
                Geburtsdatum = kind.gebdatum,
                Ausbildungzulagen = kind.az.GetLocalizedBoolean(),
                AusbildungzulagenBis = kind.az_bis,
                AusbildungzulagenVon = kind.az_von,
                KiZuBerechtigt = kind.kz.GetLocalizedBoolean(),
                KizuBis = kind.kz_bis
            };
            return result;
        }

        private List<Kinder> BuildKinder(int mitKey)
        {
            Logger.Debug($"Start building children for Employee {mitKey}");
            var kinder = new List<Kinder>();
            // An employee with no children gets an empty list, never null.
            if (_mitarbeiterKinderCache.TryGetValue(mitKey, out var kinderItems))
            {
                kinder.AddRange(kinderItems.Select(BuildKind));
            }

            Logger.Debug($"Children for Employee {mitKey} done");
            return kinder;
        }

        private List<Auszahlung> BuildAuszahlungen(int mitKey)
        {
            Logger.Debug($"Start building Payments for Employee {mitKey}");
            var result = new List<Auszahlung>();
            // An employee with no payment accounts gets an empty list, never null.
            if (_mitarbeiterAuszahlungCache.TryGetValue(mitKey, out var auszahlungItems))
            {
                result.AddRange(auszahlungItems.Select(BuildAuszahlung));
            }

            Logger.Debug($"Payments for Employee {mitKey} done");
            return result;
        }

        private Auszahlung BuildAuszahlung(sal_mitarbeiterauszahlung a)
        {
            var result = new Auszahlung
            {
                IBAN = a.kontonr.SecureTrim(),
                Clearing = a.fk_clearingnr?.bcnummer.SecureTrim() + " " + a.fk_clearingnr?.kurzbezeichnung.SecureTrim(),
                AndereZahlungsempfänger = CreateAndererZahlungsEmpf(a),
                AuszahlungVon = a.vondatum,
                Zahlungstyp = GetZahlungstyp(a.dta_art),
                Salärzahlung = GetGutschriftsanzeige(a.Gutschriftsanzeige),
                Aufteilung = GetAufteilung(a),
                ZeitlichBegrenztVon = a.vondatum,
                ZeitlichBegrenztBis = a.bisdatum
            };
            return result;
        }

        private string GetGutschriftsanzeige(int? gutschriftanzeige)
        {
            // A null or undefined value gives an empty string.
            if (gutschriftanzeige == null || !Enum.IsDefined(typeof(AuszahlungsArt), gutschriftanzeige.Value))
            {
                return string.Empty;
            }

            return ((AuszahlungsArt) gutschriftanzeige.Value).DescriptionInLanguage(_language);
        }

        private string GetZahlungstyp(int? dta_art)
        {
            if (dta_art == null || !Enum.IsDefined(typeof(ZahlungsTyp), dta_art.Value))
            {
                return string.Empty;
            }

            return ((ZahlungsTyp) dta_art.Value).DescriptionInLanguage(_language);
        }

        private string GetAufteilung(sal_mitarbeiterauszahlung auszahlung)
        {
            // A missing payment row, a null payment type or an undefined payment type gives an
            // empty string.
            if (auszahlung == null || auszahlung.auszahlungsart == null ||
                !Enum.IsDefined(typeof(ZahlungsArt), auszahlung.auszahlungsart.Value))
            {
                return string.Empty;
            }


            var zahlungsart = (ZahlungsArt) auszahlung.auszahlungsart.Value;
            // The description is computed once before the switch, so every branch and the fallback
            // return the same localized text as their prefix.
            var zahlungsartBezeichung = zahlungsart.DescriptionInLanguage(_language);

            switch (zahlungsart)
            {
                case ZahlungsArt.Remainder:
                    return zahlungsartBezeichung;
                case ZahlungsArt.FixAmount:
                    // For example, fixbetrag 250 gives "<description>: 250.-".
                    return $"{zahlungsartBezeichung}: {auszahlung.fixbetrag}.-";
                case ZahlungsArt.Percentage:
                    // The same fixbetrag field holds the percentage here. For example, 50 gives
                    // "<description>: 50 %".
                    return $"{zahlungsartBezeichung}: {auszahlung.fixbetrag} %";
                case ZahlungsArt.Calculated:
                    // A calculated split shows the raw fixbetrag with no unit. For example, 80
                    // gives "<description>: 80".
                    return $"{zahlungsartBezeichung}: {auszahlung.fixbetrag}";
            }

            // Values defined in ZahlungsArt but not handled in the switch fall back to the bare
            // description.
            return zahlungsartBezeichung;
        }

        private string CreateAndererZahlungsEmpf(sal_mitarbeiterauszahlung a)
        {
            // A beneficiary key that is null, zero or negative means there is no other payee.
            if (!a.Beguenstigter.HasValue || a.Beguenstigter.Value <= 0)
            {
                return string.Empty;
            }

            var sb = string.Empty;
            // For example, name A, street B, plz 3000 and ort Bern give "A, B 3000 Bern".
            sb += a.Name.SecureTrim() + ", " + a.Strasse.SecureTrim() + " " + a.FK_PlzOrtNr?.plz.SecureTrim() + " " +
                  a.FK_PlzOrtNr?.ort.SecureTrim();

            return sb;
        }

        private Lohncode BuildLohncode(LohncodePerson lcp, List<sal_LohncodeMAHistMapping> mappings)
        {
            // Each insurance type is resolved separately against the same mapping list.
            Logger.Debug($"Start building Lohncode {lcp}");
            var mapping = GetMapping(lcp, mappings);
            // When no mapping exists for the type, the employee's field for that insurance stays
            // null.
            if (mapping == null)
            {
                return null;
            }

            // Types sharing a case are built identically. KTG and UVGZ take their code from the
            // AHV dynamic entry and their group from the company insurance.
            switch (lcp)
            {
                case LohncodePerson.AHV_Lohncode:
                    return BuildAHV(mapping);
                case LohncodePerson.MA_BVG_ID:
                case LohncodePerson.MA_BVG2_ID:
                    return BuildBVG(mapping);
                case LohncodePerson.MA_KTG_ID:
                case LohncodePerson.MA_UVGZ_ID:
                case LohncodePerson.MA_UVGZ2_ID:
                case LohncodePerson.MA_KTG2_ID:
                    return BuildKTGUVGZ(mapping);
                case LohncodePerson.MA_KK_ID:
                    return BuildKK(mapping);
                case LohncodePerson.MA_PK_ID:
                    return BuildPK(mapping);
                case LohncodePerson.MA_UVG_ID:
                    return BuildUVG(mapping);
                default:
                    // A LohncodePerson value not listed above gives null even when a mapping was
                    // found.
                    return null;
            }
        }

        private Lohncode BuildUVG(sal_LohncodeMAHistMapping lc)
        {
            // UVG is the only type whose group comes from the SUVA dynamic entry.
            return new Lohncode
            {
                Code = lc.fk_lohncodes.GetBezeichnung(),
                Gruppe = GetDynSuva(lc.fk_saldynSUVA),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        private Lohncode BuildPK(sal_LohncodeMAHistMapping lc)
        {
            // PK, KK and AHV carry a code and an insurance but no group, so their Gruppe stays
            // unset.
            return new Lohncode
            {
                Code = lc.fk_lohncodes.GetBezeichnung(),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        private Lohncode BuildKK(sal_LohncodeMAHistMapping lc)
        {
            return new Lohncode
            {
                Code = lc.fk_lohncodes.GetBezeichnung(),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        private Lohncode BuildKTGUVGZ(sal_LohncodeMAHistMapping lc)
        {
            return new Lohncode
            {
                Code = GetDynAHV(lc.fk_saldynAHV),
                Gruppe = GetFirmaVers(lc.fk_firmaVersich),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        private Lohncode BuildBVG(sal_LohncodeMAHistMapping lc)
        {
            // BVG takes its code from the Lohncode and its group from the AHV dynamic entry, the
            // reverse of the KTG/UVGZ layout.
            return new Lohncode
            {
                Code = lc.fk_lohncodes.GetBezeichnung(),
                Gruppe = GetDynAHV(lc.fk_saldynAHV),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        private Lohncode BuildAHV(sal_LohncodeMAHistMapping lc)
        {
            return new Lohncode
            {
                Code = lc.fk_lohncodes.GetBezeichnung(),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        private string GetFirmaVers(sal_firmaversicherungen v)
        {
            // A null company insurance gives an empty string. For example, PG A1 with description
            // X gives "A1 - X".
            return v != null ? v.PG.SecureTrim() + " - " + v.GetBezeichnung() : string.Empty;
        }

        private string GetDynSuva(sal_dynsuva suva)
        {
            // Uses the same layout as GetFirmaVers. For example, code 2 with description Y gives
            // "2 - Y".
            return suva != null ? suva.Code.SecureTrim() + " - " + suva.GetBezeichnung() : string.Empty;
        }

        private string GetDynAHV(sal_dynahv ahv)
        {
            // Uses the same layout, and it is used both as the KTG/UVGZ code and as the BVG group.
            return ahv == null ? string.Empty : ahv.Code.SecureTrim() + " - " + ahv.GetBezeichnung();
        }

        private Versicherung BuildVersicherung(sal_versicherungen versicherung)
        {
            Logger.Debug($"Start building Versicherung {versicherung}");
            // A missing insurance yields null rather than an empty object.
            if (versicherung == null)
            {
                return null;
            }

            // All four description slots are copied, not the one for _language, so the report
            // layout chooses which language to show.
            var result = new Versicherung
            {
                Adresse = BuildAdresse(versicherung.fk_plzort),
                Bezeichnung0 = versicherung.Bezeichnung0.SecureTrim(),
                Bezeichnung1 = versicherung.Bezeichnung1.SecureTrim(),
                Bezeichnung2 = versicherung.Bezeichnung2.SecureTrim(),
                Bezeichnung3 = versicherung.Bezeichnung3.SecureTrim(),
                PoliceAbrNr = versicherung.policeabrnr.SecureTrim(),
                PoliceNr = versicherung.policenr.SecureTrim(),
                Typ = versicherung.kuerzel.SecureTrim(),
                VersNr1 = versicherung.versNr1.SecureTrim(),
                VersNr2 = versicherung.versNr2.SecureTrim(),
                VersNr3 = versicherung.versNr3.SecureTrim(),
                VersNr4 = versicherung.versNr4.SecureTrim(),
                UID = versicherung.UID.SecureTrim()
            };
            Logger.Debug($"Versicherung {versicherung} built");
            return result;
        }

        private sal_LohncodeMAHistMapping GetMapping(LohncodePerson lcp, List<sal_LohncodeMAHistMapping> mappings)
        {
            // No mappings means no Lohncode for any insurance type.
            if (mappings.IsNullOrEmpty())
            {
                return null;
            }

            // Only the first mapping whose VersTyp equals the enum value is used. Further mappings
            // of the same type are ignored.
            return mappings.FirstOrDefault(x => x.VersTyp != null && (int) lcp == x.VersTyp.Value);
        }

        private List<Adresse> BuildAdressen(int keyMitarbeiter)
        {
            Logger.Debug($"Start building Adresen for Mitarbeiter {keyMitarbeiter}");
            var result = new List<Adresse>();
            // An employee with no address entry gets an empty list, never null.
            if (_mitarbeiterAdressenCache.TryGetValue(keyMitarbeiter, out var adressen))
            {
                // Null address rows are skipped, so the list holds only built addresses.
                result.AddRange(adressen.Where(adresse => adresse != null).Select(adresse => BuildAdresse(adresse)));
            }

            Logger.Debug($"Adresen for Mitarbeiter {keyMitarbeiter} built");
            return result;
        }

        /// <summary>
        /// A null place still yields an Adresse object, with all fields null and the canton lookup
        /// given null.
        /// </summary>
        private Adresse BuildAdresse(sal_ortschaften ort)
        {
            return new Adresse
            {
                GemeindeNr = ort?.gemeinde.SecureTrim(),
                Kanton = _cantonService.GetCantonShortName(ort?.fk_kanton),
                Land = ort?.land.SecureTrim(),
                PLZ = ort?.plz.SecureTrim(),
                Ort = ort?.ort.SecureTrim()
            };
        }

        private Adresse BuildAdresse(sal_mitarbeiteradressen adresse)
        {
            // A null address row yields an Adresse with null fields, not null.
            var result = BuildAdresse(adresse?.fk_plzort);
            result.Strasse = adresse?.strasse.SecureTrim();
            result.Zusatz = adresse?.zusatzbezeichnung.SecureTrim();
            // The address type is assigned as it stands, without a localized label.
            result.Typ = adresse?.fk_adresstyp;
            result.TelefonPrivat = adresse?.telefon1.SecureTrim();
            return result;
        }

        private List<Employee> BuildEmployees()
        {
            Logger.Debug("Start building Employees");
            // Output order follows _mitarbeiterList, not the selection. A key repeated in the
            // selection still yields one employee, because the filter runs over the list.
            var employees = _mitarbeiterList.Where(x => _selection.Contains(x.key_mitarbeiter))
                .Select(BuildEmployee).ToList();
            Logger.Debug("Employees built");
            return employees;
        }

        private Company BuildClient()
        {
            Logger.Debug("Start building Client");
            // The header address uses the place's gemeinde field, not ort. For example, street S,
            // plz 3000 and gemeinde G give "S, 3000 G".
            var result = new Company
            {
                Address = _firma.strasse.SecureTrim() + ", " + _firmaOrtschaft.plz.SecureTrim() + " " +
                          _firmaOrtschaft.gemeinde.SecureTrim(),
                Caption = _firma.bezeichnung.SecureTrim()
            };
            Logger.Debug("Client built");
            return result;
        }

        private string GetSprache(sal_Sprachen sprache)
        {
            // Used for both the correspondence language and the mother tongue of the employee.
            switch (_language)
            {
                case Language.English:
                    return sprache?.Bezeichnung0.SecureTrim();
                case Language.German:
                    return sprache?.Bezeichnung1.SecureTrim();
                case Language.French:
                    return sprache?.Bezeichnung2.SecureTrim();
                case Language.Italian:
                    return sprache?.Bezeichnung3.SecureTrim();
                default:
                    throw new ArgumentOutOfRangeException(nameof(_language), _language, null);
            }
        }

        private string GetAnrede(sal_anreden anrede)
        {
            // Used for the salutation of the employee, the partner and the emergency contact.
            switch (_language)
            {
                case Language.English:
                    return anrede?.bezeichnung0.SecureTrim();
                case Language.German:
                    return anrede?.bezeichnung1.SecureTrim();
                case Language.French:
                    return anrede?.bezeichnung2.SecureTrim();
                case Language.Italian:
                    return anrede?.bezeichnung3.SecureTrim();
                default:
                    throw new ArgumentOutOfRangeException(nameof(_language), _language, null);
            }
        }

        private string GetTitel(sal_Titel title)
        {
            switch (_language)
            {
                case Language.English:
                    return title?.Bezeichnung0.SecureTrim();
                case Language.German:
                    return title?.Bezeichnung1.SecureTrim();
                case Language.French:
                    return title?.Bezeichnung2.SecureTrim();
                case Language.Italian:
                    return title?.Bezeichnung3.SecureTrim();
                default:
                    throw new ArgumentOutOfRangeException(nameof(_language), _language, null);
            }
        }

        private string GetNationalität(sal_nationalitaeten obj)
        {
            switch (_language)
            {
                case Language.English:
                    return obj?.bezeichnung0.SecureTrim();
                case Language.German:
                    return obj?.bezeichnung1.SecureTrim();
                case Language.French:
                    return obj?.bezeichnung2.SecureTrim();
                case Language.Italian:
                    return obj?.bezeichnung3.SecureTrim();
                default:
                    throw new ArgumentOutOfRangeException(nameof(_language), _language, null);
            }
        }

        private string GetAbzug(int? fkQst)
        {
            // A null QST key gives an empty string without scanning the list. A key with no
            // matching lohncodenr leads to GetBezeichnung on null.
            if (fkQst != null)
            {
                // The QST deduction is looked up by lohncodenr among the QST codes loaded in
                // InitCaches.
                return _qstLohncodes.FirstOrDefault(x => x.Id.lohncodenr == fkQst).GetBezeichnung();
            }

            return string.Empty;
        }
        
    }
}
