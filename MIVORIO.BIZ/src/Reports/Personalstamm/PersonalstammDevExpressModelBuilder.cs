/*
 * Assembles the employee master-data report model from the payroll database. Build loads the
 * person list and reports the progress total. It then fills every lookup dictionary in InitCaches,
 * and CreateData turns each selected person into an Employee and attaches the list to the company
 * record. Nearly all per-employee lookups read those dictionaries, so InitCaches must finish
 * before any Build* or Get* helper runs. The exceptions are the salary-code history, the current
 * tax-code history and the insurance history, which are queried once per employee or per insurance
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Commons;
using Commons.API.i18n;
using Commons.Service;
using NLog;
using Payroll.DataAccess.Reports.DataProviders.Personalstamm;
using Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model;
using Payroll.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Reports.Personalstamm;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Reports.Personalstamm
{
    /// <summary>
    /// All cache fields stay null until Build runs InitCaches, and every private builder reads
    /// them, so Build is the only valid entry point.
    /// </summary>
    public class PersonalstammDevExpressModelBuilder : PersonalstammModelBuilderBase
    {
        /// <summary>
        /// Holds every person returned by AllePersonenData(false, null), not just the selected
        /// ones; the progress count and BuildEmployees filter it by _selection, while InitCaches
        /// takes all of its keys.
        /// </summary>
        private System.Collections.Generic.List<MIVORIO.BIZ.Model.PersBrowserStruct> _mitarbeiterList;
        /// <summary>
        /// Keyed by key_mitarbeiter; ToDictionary throws ArgumentException if ByPKs returns the
        /// same key twice.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, sal_mitarbeiter> _mitarbeiterCache;
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<sal_mitarbeiteradressen>> _mitarbeiterAdressenCache;
        /// <summary>
        /// Children grouped by fk_mitarbeiter; a person without children has no entry here, which
        /// BuildKinder turns into an empty list.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MIVORIO.BIZ.Model.MitKinderModel>> _mitarbeiterKinderCache;
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<sal_mitarbeiterauszahlung>> _mitarbeiterAuszahlungCache;
        /// <summary>
        /// Keyed by employee key (BuildStelle looks it up with mitKey) and loaded for _year, so it
        /// holds one current position per employee.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, MIVORIO.BIZ.Model.StelleStruct> _mitarbeiterStelleCache;
        private System.Collections.Generic.Dictionary<int, sal_Stellen> _stellenCache;
        private System.Collections.Generic.Dictionary<int, sal_fuehrungsfunktionen> _ffunktionCache;
        private System.Collections.Generic.Dictionary<int, sal_funktionen> _funktionCache;
        private System.Collections.Generic.Dictionary<int, sal_abteilungen> _abteilungCache;
        /// <summary>
        /// Keyed by FkStelleKey of the BUR entries active at _billingDate.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, MIVORIO.BIZ.Model.BurStelleModel> _burCache;
        /// <summary>
        /// Groups code models by Id.fk_lohncode; GetLohnstatus selects a group with a
        /// LohncodePerson value cast to int, then a code inside it by lohncodenr.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MIVORIO.BIZ.Model.LohncodeModel>> _lohncodesCache;
        /// <summary>
        /// Reserve salary codes grouped by Key_MaStelle, so one position can carry several codes
        /// distinguished by ResLohncodeNr.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<sal_mitarbeiterreslohncode>> _stelleResLcCache;
        /// <summary>
        /// Base-salary rows keyed by position key; GetGrundLohn reads Wert from them.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, sal_mitarbeitersalaer> _grundLohnCache;
        /// <summary>
        /// Salary rows from SalaerbyStellen(null), keyed by position key and read by
        /// GetFerienAnspruch.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, sal_mitarbeitersalaer> _ferienanspruchCache;
        /// <summary>
        /// Position statistics keyed by EmploymentId; BuildStelle looks them up with Key_MaStelle.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, Payroll.Model.StelleStatisticModel> _lseStelleCache;
        private MIVORIO.BIZ.Model.FirmaStruct _firma;
        private MIVORIO.BIZ.Model.PlzOrtStruct _firmaOrtschaft;
        /// <summary>
        /// Codes of the QSTBetragKonf configuration; GetAbzug matches a tax deduction key against
        /// their lohncodenr.
        /// </summary>
        private System.Collections.Generic.List<MIVORIO.BIZ.Model.LohncodeModel> _qstLohncodes;
        /// <summary>
        /// Each DAO is resolved from the Bootstrapper container when the builder is constructed, so
        /// every builder instance holds its own references.
        /// </summary>
        private readonly Firmareslohncode _firmareslohncodeDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Firmareslohncode>();
        private readonly Mitarbeiter _mitarbeiterDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Mitarbeiter>();
        private readonly MitarbeiterAdressen _mitarbeiterAdressenDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MitarbeiterAdressen>();
        private readonly Firma _firmaDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Firma>();
        private readonly PLZOrt _plzOrt = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<PLZOrt>();
        private readonly Commons.Service.CantonService _cantonService = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Commons.Service.CantonService>();
        private readonly MIVORIO.BIZ.Dao.LohncodeMAHistMappingDao _histMappingDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MIVORIO.BIZ.Dao.LohncodeMAHistMappingDao>();
        private readonly MIVORIO.BIZ.Dao.LohncodesDao _lohncodesDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MIVORIO.BIZ.Dao.LohncodesDao>();
        private readonly MIVORIO.BIZ.Dao.MitarbeiterKinderDao _kinderDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MIVORIO.BIZ.Dao.MitarbeiterKinderDao>();
        private readonly MitarbeiterAuszahlung _auszahlungDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MitarbeiterAuszahlung>();
        private readonly MitarbeiterStelle _mitarbeiterStelleDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MitarbeiterStelle>();
        private readonly Stelle _stelleDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Stelle>();
        private readonly Funktion _funktionDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Funktion>();
        private readonly FFunktion _ffunktionDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<FFunktion>();
        private readonly Abteilung _abteilungnDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Abteilung>();
        private readonly MIVORIO.BIZ.Dao.LohncodesDao _lohncodeDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MIVORIO.BIZ.Dao.LohncodesDao>();
        private readonly BURStelle _burStelleDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<BURStelle>();
        private readonly MitarbeiterResLohncode _mitarbeiterResLohncode = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MitarbeiterResLohncode>();
        private readonly Salaer _salaerDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<Salaer>();
        private readonly MIVORIO.BIZ.Dao.StelleStatisticDao _stelleStatisticDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<MIVORIO.BIZ.Dao.StelleStatisticDao>();
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Empty because all dependencies come from field initializers and all data is loaded
        /// inside Build.
        /// </summary>
        public PersonalstammDevExpressModelBuilder()
        {

        }

        public override PersonalstammModel Build()
        {
            Logger.Debug("Start collecting data for personalstamm report");
            // The full person list is loaded first because both the progress maximum and
            // InitCaches depend on it.
            _mitarbeiterList = _mitarbeiterDao.AllePersonenData(false, null);
            // Counts selected persons that really exist in the list. Example: 5 selected keys, 4
            // of them found, so max is 4.
            int max = _mitarbeiterList.Count((MIVORIO.BIZ.Model.PersBrowserStruct x) => _selection.Contains(x.key_mitarbeiter));
            // The maximum is max + 1 because one progress message is sent for the database step
            // below and one per built employee. With 4 found employees the handler receives 5.
            // Both notifications do nothing when no handler is attached.
            NotifyMaxCountHandler?.Invoke(this, new GenericEventArgs<int>(max + 1));
            NotifyProgressHandler?.Invoke(this, new Commons.ProgressEventArgs
            {
                Text = MIVORIO.BIZ.Properties.Resources.LohnkontoReport_DBData
            });
            // Must run after _mitarbeiterList is filled, since it takes the employee keys from it,
            // and before CreateData, whose helpers only read the caches.
            InitCaches();
            // CreatedOn uses local time, and Data is built within the same call, so the timestamp
            // marks the start of building.
            return new PersonalstammModel
            {
                CreatedOn = DateTime.Now,
                Data = CreateData()
            };
        }

        private Company CreateData()
        {
            // Employees are built before the company. BuildClient reads only _firma and
            // _firmaOrtschaft, which InitCaches has already set, so the order between the two
            // calls does not matter.
            System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Employee> employees = BuildEmployees();
            Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Company company = BuildClient();
            company.Employees = employees;
            return company;
        }

        private void InitCaches()
        {
            Logger.Debug("Initializing caches");
            // The company record comes first because its postal key feeds the next lookup.
            _firma = _firmaDao.DataStruct();
            // BuildClient reads this value through ?., so a missing postal entry only blanks that
            // part of the address.
            _firmaOrtschaft = _plzOrt.GetData(_firma.fk_plzortnr);
            // Keys of all persons, not only the selected ones, so the employee cache covers the
            // whole list.
            System.Collections.Generic.List<int> keys = _mitarbeiterList.Select((MIVORIO.BIZ.Model.PersBrowserStruct x) => x.key_mitarbeiter).ToList();
            _mitarbeiterCache = _mitarbeiterDao.ByPKs(keys).ToDictionary((sal_mitarbeiter x) => x.key_mitarbeiter);
            // BulkLoadAddressen already returns a dictionary of address lists keyed by employee,
            // so no grouping is needed here.
            _mitarbeiterAdressenCache = _mitarbeiterAdressenDao.BulkLoadAddressen(null);
            _qstLohncodes = _lohncodesDao.Data(LohncodePerson.QSTBetragKonf);
            // Grouping then ToDictionary gives one list per employee; the group key cannot repeat,
            // so this step cannot throw on duplicates.
            _mitarbeiterKinderCache = _kinderDao.GetModels().GroupBy((MIVORIO.BIZ.Model.MitKinderModel x) => x.fk_mitarbeiter).ToDictionary((System.Linq.IGrouping<int, MIVORIO.BIZ.Model.MitKinderModel> g) => g.Key, (System.Linq.IGrouping<int, MIVORIO.BIZ.Model.MitKinderModel> g) => g.ToList());
            // Payments are grouped through the nested key fk_mitarbeiter.key_mitarbeiter; a
            // payment whose nested key is null would throw here.
            _mitarbeiterAuszahlungCache = _auszahlungDao.BulkLoadAuszahlungen(null)
                .GroupBy((sal_mitarbeiterauszahlung x) => x.key.fk_mitarbeiter.key_mitarbeiter)
                .ToDictionary((System.Linq.IGrouping<int, sal_mitarbeiterauszahlung> g) => g.Key, (System.Linq.IGrouping<int, sal_mitarbeiterauszahlung> g) => g.ToList());
            // Only positions current in _year are loaded, so an employee without one gets a null
            // Stelle in the report.
            _mitarbeiterStelleCache = _mitarbeiterStelleDao.AlleAktuelleStelleModelImJahr(_year);
            _stellenCache = _stelleDao.GetAlleStellen().ToDictionary((sal_Stellen x) => x.Key_Stelle);
            // Only active managerial functions and functions are cached; an inactive one
            // referenced by a position resolves to an empty string later.
            _ffunktionCache = _ffunktionDao.GetAllActive(null).ToDictionary((sal_fuehrungsfunktionen x) => x.Key_FFunktion);
            _funktionCache = _funktionDao.GetAllActive(null).ToDictionary((sal_funktionen x) => x.Key_Funktion);
            _abteilungCache = _abteilungnDao.GetAll(null).ToDictionary((sal_abteilungen x) => x.key_abteilung);
            // BUR entries are taken as of _billingDate, so the report shows the entry valid on
            // that date.
            _burCache = _burStelleDao.GetAllActualBurStellen(_billingDate).ToDictionary((MIVORIO.BIZ.Model.BurStelleModel x) => x.FkStelleKey);

            var lohncodes = _lohncodeDao.GetModels();
            // One group per fk_lohncode, which lets GetLohnstatus search a single configuration
            // instead of all codes.
            _lohncodesCache = lohncodes.GroupBy((MIVORIO.BIZ.Model.LohncodeModel x) => x.Id.fk_lohncode).ToDictionary((System.Linq.IGrouping<int, MIVORIO.BIZ.Model.LohncodeModel> g) => g.Key, (System.Linq.IGrouping<int, MIVORIO.BIZ.Model.LohncodeModel> g) => g.ToList());

            // Grouped by the position key nested in the record key, matching how
            // GetMitarbeitestelleResLc looks them up.
            _stelleResLcCache = _mitarbeiterResLohncode.Data(null)
                .GroupBy((sal_mitarbeiterreslohncode x) => x.key.fk_Mastelle.Key_MaStelle)
                .ToDictionary((System.Linq.IGrouping<int, sal_mitarbeiterreslohncode> g) => g.Key, (System.Linq.IGrouping<int, sal_mitarbeiterreslohncode> g) => g.ToList());
            _grundLohnCache = _salaerDao.GrundlohnByStellen();
            _ferienanspruchCache = _salaerDao.SalaerbyStellen(null);

            var stelleStatistics = _stelleStatisticDao.GetModels();
            // A second statistic for the same EmploymentId makes ToDictionary throw, aborting the
            // whole report.
            _lseStelleCache = stelleStatistics.ToDictionary((Payroll.Model.StelleStatisticModel x) => x.EmploymentId);

            Logger.Debug("Caches initialized");
        }

        /// <summary>
        /// Returns null when the person is missing from the employee cache. BuildEmployees keeps
        /// that null in the result list. Otherwise each section is filled from the caches or from
        /// history queries.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Employee BuildEmployee(MIVORIO.BIZ.Model.PersBrowserStruct item)
        {
            Logger.Debug($"Start building Employee {item.key_mitarbeiter}");
            // One progress message per selected employee, in the form PersNr-Name Vorname, each
            // part trimmed. This matches the +1 total that Build reported.
            NotifyProgressHandler?.Invoke(this, new Commons.ProgressEventArgs
            {
                Text = string.Format(MIVORIO.BIZ.Properties.Resources.LohnkontoReport_AggregatingEmpl, $"{item.PersNr.SecureTrim()}-{item.Name.SecureTrim()} {item.Vorname.SecureTrim()}")
            });
            // value is the full employee row; the list entry item only supplies names, numbers and
            // birth date.
            if (!_mitarbeiterCache.TryGetValue(item.key_mitarbeiter, out var value))
            {
                Logger.Error($"Employee {item.key_mitarbeiter} not found");
                return null;
            }

            // Finds the salary-code history valid at _billingDate. With no history the mappings
            // list stays empty, so every BuildLohncode call below returns null.
            sal_lohncodeHist actualData = LohncodeHistory.GetActualData(item.key_mitarbeiter, _billingDate, null);
            System.Collections.Generic.List<sal_LohncodeMAHistMapping> list = ((actualData != null) ? _histMappingDao.Data(actualData.key_lohncodeHist).ToList() : new System.Collections.Generic.List<sal_LohncodeMAHistMapping>());
            // The current tax-code record may be null; the tax fields below read it through ?. and
            // stay empty or null in that case.
            sal_mitarbQstCodeHist obj = MIVORIO.BIZ.Dao.MitarbQstCodeHistDao.Current(item.key_mitarbeiter);
            // The properties are filled from the employee row exactly as named here. TelefonIntern
            // comes from persinfo1 and SozialVersNr comes from Militaereinteilung.
            Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Employee employee = new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Employee
            {
                Vorname = item.Vorname.SecureTrim(),
                Name = item.Name.SecureTrim(),
                Kürzel = item.Kuerzel.SecureTrim(),
                PersNr = item.PersNr.SecureTrim(),
                TelefonIntern = value.persinfo1.SecureTrim(),
                SozialVersNr = value.Militaereinteilung.SecureTrim(),
                Alleinerziehend = Utils.GetLocalizedBoolean(value.Alleinerziehend)
            };
            // Get selects one of the four label selectors according to _language, so the
            // salutation appears in the report language.
            employee.Anrede = Get(value.FK_Anrede, _language, (sal_anreden x) => x.bezeichnung0, (sal_anreden x) => x.bezeichnung1, (sal_anreden x) => x.bezeichnung2, (sal_anreden x) => x.bezeichnung3);
            employee.Adressen = BuildAdressen(item.key_mitarbeiter);
            // Gender is taken from the salutation's geschlecht; a missing salutation passes null.
            employee.Geschlecht = GetGeschlechtFromAnrede(value.FK_Anrede?.geschlecht);
            employee.Geburtsdatum = item.GebDatum;
            employee.Konfession = GetKonfession(value.FK_Konfession);
            employee.Zivilstand = GetZivilstand(value.FK_Zivilstand);
            employee.Konkubinat = Utils.GetLocalizedBoolean(value.Konkubinat);
            employee.KonkubinatArt = GetKonkubinatArt(value.KonkubinatsArt);
            employee.Titel = Get(value.FK_Titel, _language, (sal_Titel x) => x.Bezeichnung0, (sal_Titel x) => x.Bezeichnung1, (sal_Titel x) => x.Bezeichnung2, (sal_Titel x) => x.Bezeichnung3);
            employee.TelefonMobile = value.Natel.SecureTrim();
            employee.EMailBetrieb = value.persinfo2.SecureTrim();
            employee.EMailPrivat = value.persinfo5.SecureTrim();
            employee.Korrespondenzsprache = Get(value.FK_Sprache, _language, (sal_Sprachen x) => x.Bezeichnung0, (sal_Sprachen x) => x.Bezeichnung1, (sal_Sprachen x) => x.Bezeichnung2, (sal_Sprachen x) => x.Bezeichnung3);
            employee.Muttersprache = Get(value.fk_muttersprache, _language, (sal_Sprachen x) => x.Bezeichnung0, (sal_Sprachen x) => x.Bezeichnung1, (sal_Sprachen x) => x.Bezeichnung2, (sal_Sprachen x) => x.Bezeichnung3);
            employee.ZivilstandAb = value.ZivilStandGueltigAb;
            employee.Aufenthaltstyp = GetAufenthaltstyp(value.QSTAufenthaltsTyp);
            employee.Nationalität = Get(value.FK_Nationalitaet, _language, (sal_nationalitaeten x) => x.bezeichnung0, (sal_nationalitaeten x) => x.bezeichnung1, (sal_nationalitaeten x) => x.bezeichnung2, (sal_nationalitaeten x) => x.bezeichnung3);
            // All ten insurance codes are searched in the same mapping list; each picks the first
            // mapping whose VersTyp equals its own LohncodePerson value.
            employee.AHV = BuildLohncode(LohncodePerson.AHV, list);
            employee.BVG = BuildLohncode(LohncodePerson.BVG, list);
            employee.BVG2 = BuildLohncode(LohncodePerson.BVG2, list);
            employee.KTG = BuildLohncode(LohncodePerson.KTG, list);
            employee.KTG2 = BuildLohncode(LohncodePerson.KTG2, list);
            employee.UVGZ = BuildLohncode(LohncodePerson.UVGZ, list);
            employee.UVGZ2 = BuildLohncode(LohncodePerson.UVGZ2, list);
            employee.KK = BuildLohncode(LohncodePerson.KK, list);
            employee.PK = BuildLohncode(LohncodePerson.PK, list);
            employee.UVG = BuildLohncode(LohncodePerson.UVG, list);
            // One nullable local is reused for two enum conversions. A value is cast to the enum,
            // and null stays a null nullable enum before DescriptionInLanguage runs.
            System.Nullable<int> fK_QSTAustrittGrund = value.FK_QSTAustrittGrund;
            employee.Austrittsgrund = Utils.DescriptionInLanguage(fK_QSTAustrittGrund.HasValue ? ((QSTMutationsGrund)fK_QSTAustrittGrund.GetValueOrDefault()) : ((QSTMutationsGrund?)null), _language);
            // The variable now holds FK_Ausweis despite its name; it is cast to Certificate the
            // same way.
            fK_QSTAustrittGrund = value.FK_Ausweis;
            employee.Ausweis = Utils.DescriptionInLanguage(fK_QSTAustrittGrund.HasValue ? ((Certificate)fK_QSTAustrittGrund.GetValueOrDefault()) : ((Certificate?)null), _language);
            employee.AusweisBis = value.Ausweis_bis;
            employee.AusweisVon = value.Ausweis_von;
            employee.Rente = Utils.GetLocalizedBoolean(value.QSTRente);
            // With no tax-code record, fkQst is null and GetAbzug returns an empty string.
            employee.QstAbzug = GetAbzug(obj?.FK_qst);
            employee.Nebenbeschäftigung = Utils.GetLocalizedBoolean(obj?.Nebenerwerb);
            // If obj is null the whole chain short-circuits, so QstCode becomes null rather than
            // empty.
            employee.QstCode = obj?.QstCode.SecureTrim();
            // BuildAdresse accepts null, so a missing tax location still yields an Adresse object
            // whose fields are null.
            employee.QstOrt = BuildAdresse(obj?.fk_qstort);
            employee.Auszahlungen = BuildAuszahlungen(value.key_mitarbeiter);
            employee.Kinder = BuildKinder(value.key_mitarbeiter);
            // BuildStelle returns null when the employee has no current position for _year.
            employee.Stelle = BuildStelle(value.key_mitarbeiter);
            employee.Heimatort = BuildAdresse(value.FK_Heimatort);
            // Partner and emergency contact objects are always created, even when all their source
            // fields are empty.
            employee.Partner = BuildPartner(value);
            employee.NotfallAdresse = BuildNotfallAdresse(value);
            Logger.Debug($"Employee {item.key_mitarbeiter} done");
            return employee;
        }

        /// <summary>
        /// Maps the emergency-contact columns of the employee row, with salutation and relationship
        /// labels chosen by _language.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.NotfallAdresse BuildNotfallAdresse(sal_mitarbeiter mitarbeiter)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.NotfallAdresse
            {
                Adresse = BuildAdresse(mitarbeiter.FK_NotfallOrt),
                Anrede = Get(mitarbeiter.FK_NotfallAnrede, _language, (sal_anreden x) => x.bezeichnung0, (sal_anreden x) => x.bezeichnung1, (sal_anreden x) => x.bezeichnung2, (sal_anreden x) => x.bezeichnung3),
                Name = mitarbeiter.NotfallName.SecureTrim(),
                Vorname = mitarbeiter.NotfallVorname.SecureTrim(),
                Mobile = mitarbeiter.notfallmobile.SecureTrim(),
                Strasse = mitarbeiter.partnerstrasse,
                Telefon = mitarbeiter.notfalltelefon.SecureTrim(),
                Verwandschaftsgrad = Get(mitarbeiter.fk_verwandtschaftsgrad, _language, (sal_verwandtschaftsgrad x) => x.bezeichnung0, (sal_verwandtschaftsgrad x) => x.bezeichnung1, (sal_verwandtschaftsgrad x) => x.bezeichnung2, (sal_verwandtschaftsgrad x) => x.bezeichnung3)
            };
        }

        /// <summary>
        /// Maps the partner columns of the employee row. Location and home town go through
        /// BuildAdresse, and gender is derived from the partner salutation as for the employee.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Partner BuildPartner(sal_mitarbeiter mitarbeiter)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Partner
            {
                Adresse = BuildAdresse(mitarbeiter.FK_PartnerOrt),
                Strasse = mitarbeiter.Partner_Strasse.SecureTrim(),
                Anrede = Get(mitarbeiter.fk_partneranrede, _language, (sal_anreden x) => x.bezeichnung0, (sal_anreden x) => x.bezeichnung1, (sal_anreden x) => x.bezeichnung2, (sal_anreden x) => x.bezeichnung3),
                BeschäftigungBis = mitarbeiter.Partner_BeschBis,
                BeschäftigungVon = mitarbeiter.Partner_BeschVon,
                RenteVon = mitarbeiter.Partner_RenteVon,
                RenteBis = mitarbeiter.Partner_RenteBis,
                BeschäftigungsOrt = BuildAdresse(mitarbeiter.FK_PartnerHeimatort),
                Erwerbstätig = Utils.GetLocalizedBoolean(mitarbeiter.Partner_arbeitet),
                Geburtsdatum = mitarbeiter.PartnerGebDatum,
                Geschlecht = GetGeschlechtFromAnrede(mitarbeiter.fk_partneranrede?.geschlecht),
                Hauptbeschäftigung = Utils.GetLocalizedBoolean(mitarbeiter.Partner_Hauptbesch),
                Konfession = GetKonfession(mitarbeiter.FK_PartnerKonfession),
                Name = mitarbeiter.PartnerName.SecureTrim(),
                Nationalität = Get(mitarbeiter.FK_PartnerNationalitaet, _language, (sal_nationalitaeten x) => x.bezeichnung0, (sal_nationalitaeten x) => x.bezeichnung1, (sal_nationalitaeten x) => x.bezeichnung2, (sal_nationalitaeten x) => x.bezeichnung3),
                Rentebezüger = Utils.GetLocalizedBoolean(mitarbeiter.Partner_RentenBezueger),
                SozialVersNr = mitarbeiter.PartnerSozVersNr.SecureTrim(),
                Vorname = mitarbeiter.PartnerVorname.SecureTrim(),
                Telefon = mitarbeiter.partnertelefon.SecureTrim(),
                Arbeitgeber = mitarbeiter.Partner_AG.SecureTrim(),
                Mobile = mitarbeiter.partnermobile.SecureTrim()
            };
        }

        /// <summary>
        /// Combines the cached current position with label caches, reserve codes, salary rows and
        /// optional statistics. Missing lookups become empty strings or 0.0 instead of failing.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Stelle BuildStelle(int mitKey)
        {
            Logger.Debug($"Start building Stelle for Employee {mitKey}");
            // An employee without a position current in _year is logged as an error and gets a
            // null Stelle; the employee itself is still built.
            if (!_mitarbeiterStelleCache.TryGetValue(mitKey, out var value))
            {
                Logger.Error($"Keine Stelle  für Mitarbeiter {mitKey} gefunden");
                return null;
            }

            StelleStatisticModel stelleStatisticModel = null;
            // The statistic is optional. If it is not found, statistic stays null, and passing it
            // to GetStatistic later yields a null Statistic.
            if (_lseStelleCache.TryGetValue(value.Key_MaStelle, out var statistic))
            {
                stelleStatisticModel = statistic;
            }

            Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Stelle stelle = new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Stelle
            {
                Bezeichnung = GetStelleBezeichnung(value.FK_Stelle),
                Funktion = GetFunktionBezeichnung(value.FK_Funktion),
                Abteilung = GetAbteilungBezeichnung(value.FK_Abteilung),
                HierEinstufung = GetFFunktion(value.FK_FFunktion),
                BUR = GetBUR(value.Key_MaStelle),
                Von = value.Stelle_Eintritt,
                Bis = value.Stelle_Austritt,
                Pensum = value.Stelle_Pensum,
                WorkingType = Utils.GetDescription(value.WorkingType)
            };

            // Weekly hours and lessons are kept only for WorkingType 0. Example: WorkingType 0
            // copies Wochenstunden and AnzahlLektionen; any other value sets both to null.
            stelle.Wochenstunden = value.WorkingType != 0 ? (double?)null : value.Wochenstunden;

            stelle.Lektionen = (value.WorkingType != 0) ? (double?)null : value.AnzahlLektionen;

            // The three status fields share GetLohnstatus, each with its own configuration group;
            // the id is the number of the code inside that group.
            stelle.Lohnstatus = GetLohnstatus(LohncodePerson.LohnstatusKonf, value.FK_Lohnstatus);
            stelle.LohnzahlungenProJahr = GetLohnstatus(LohncodePerson.LohwznahlModelKonf, value.FK_AnzLohnzahlungen);
            stelle.Anstellungsstatus = GetLohnstatus(LohncodePerson.AnstellungsstatusKonf, value.FK_Anstellungsstatus);
            // Each reserve code is shown as text from the firm's reserve-code definition, or as
            // empty when the position has no such code.
            stelle.FARBeitrag = GetMitarbeitestelleResLc(value.Key_MaStelle, ResLohncodes.FARBeitrag);
            stelle.Parifond = GetMitarbeitestelleResLc(value.Key_MaStelle, ResLohncodes.Parifond);
            stelle.Feriengeld = GetMitarbeitestelleResLc(value.Key_MaStelle, ResLohncodes.Feriengeld);
            stelle.Feiertagentschädigung = GetMitarbeitestelleResLc(value.Key_MaStelle, ResLohncodes.Geberfeiertag);
            stelle.Monatslohn13 = GetMitarbeitestelleResLc(value.Key_MaStelle, ResLohncodes.Monatslohn13);
            stelle.AuszahlungMonatslohn13 = GetMitarbeitestelleResLc(value.Key_MaStelle, ResLohncodes.Monatslohn13Auszahlung);
            stelle.RückstellungMonatslohn13 = GetMitarbeitestelleResLc(value.Key_MaStelle, ResLohncodes.Monatslohn13Rueckstellung);
            stelle.AutomLohnfortZahlung = GetMitarbeitestelleResLc(value.Key_MaStelle, ResLohncodes.AutomatischeLohnfortzahlung);
            // Base salary and holiday entitlement are 0.0 when no row exists, so the report cannot
            // tell a missing row from a real zero.
            stelle.GrundLohn = GetGrundLohn(value.Key_MaStelle);
            stelle.FerienAnspruch = GetFerienAnspruch(value.Key_MaStelle);
            // The wage type is blank when there is no statistic or when its Lohnart is unset.
            stelle.Lohnzahlung = ((stelleStatisticModel != null && stelleStatisticModel.Lohnart.HasValue) ? Utils.GetDescription(stelleStatisticModel.Lohnart.Value) : string.Empty);
            stelle.Statistic = GetStatistic(statistic);
            Logger.Debug($"Stelle for Employee {mitKey}");
            return stelle;
        }

        /// <summary>
        /// Converts a position statistic into report text and amounts, localizing each enum through
        /// _language; amounts are copied unchanged.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Statistic GetStatistic(StelleStatisticModel stat)
        {
            if (stat == null)
            {
                return null;
            }

            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Statistic
            {
                Lohnvereinbarung = Utils.DescriptionInLanguage(stat.Lohnvereinbarung, _language),
                Lohnart = Utils.DescriptionInLanguage(stat.Lohnart, _language),
                Ausbildung = Utils.DescriptionInLanguage(stat.Ausbildung, _language),
                BeruflicheStellung = Utils.DescriptionInLanguage(stat.BeruflicheStellung, _language),
                Vertragsart = GetVertragsArt(stat),
                Monatslohn = stat.Monatslohn,
                _13Monatslohn = stat._13Monatslohn,
                _14Monatslohn = stat._14Monatslohn,
                Stdlohn = stat.Stdlohn,
                FeiertagsEntsch = stat.FeiertagsEntsch,
                FerienVergütung = stat.FerienVergütung,
                WeitereLohnbestandsteile = stat.WeitereLohnbestandsteile,
                VerliehenesPersonal = stat.VerliehenesPersonal,
                StammPersonal = stat.StammPersonal,
                Bezeichnung = Get(stat, _language, (Payroll.Model.StelleStatisticModel x) => x.Bezeichnung0, (Payroll.Model.StelleStatisticModel x) => x.Bezeichnung1, (Payroll.Model.StelleStatisticModel x) => x.Bezeichnung2, (Payroll.Model.StelleStatisticModel x) => x.Bezeichnung3),
                Profiling = Get(stat, _language, (Payroll.Model.StelleStatisticModel x) => x.Profiling0, (Payroll.Model.StelleStatisticModel x) => x.Profiling1, (Payroll.Model.StelleStatisticModel x) => x.Profiling2, (Payroll.Model.StelleStatisticModel x) => x.Profiling3)
            };
        }

        /// <summary>
        /// The same stored Vertragsart number is read as a different contract enum depending on
        /// Lohnart. For example, one value means a monthly contract type under Monatslohn and an
        /// hourly one under Stundenlohn.
        /// </summary>
        private string GetVertragsArt(StelleStatisticModel stat)
        {
            LohnzahlungStatisticType? lohnart = stat.Lohnart;
            // No wage type means no contract type, so an empty string is returned without reading
            // Vertragsart.
            if (lohnart.HasValue)
            {
                switch (lohnart.GetValueOrDefault())
                {
                    case LohnzahlungStatisticType.Monatslohn:
                        if (!stat.Vertragsart.HasValue)
                        {
                            return string.Empty;
                        }
                        return Utils.DescriptionInLanguage((MonthlyContractType)stat.Vertragsart.Value, _language);
                    case LohnzahlungStatisticType.Stundenlohn:
                        if (!stat.Vertragsart.HasValue)
                        {
                            return string.Empty;
                        }
                        return Utils.DescriptionInLanguage((HourlyContractType)stat.Vertragsart.Value, _language);
                    case LohnzahlungStatisticType.OhneZeitkoordination:
                        if (!stat.Vertragsart.HasValue)
                        {
                            return string.Empty;
                        }
                        return Utils.DescriptionInLanguage((EmploymentNoTimeConstraintContract)stat.Vertragsart.Value, _language);
                    default:
                        // Any other Lohnart value throws ArgumentOutOfRangeException. Nothing here
                        // catches it, so it ends the whole Build call.
                        throw new ArgumentOutOfRangeException();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns Wert of the cached salary row, or 0.0 when the position has none.
        /// </summary>
        private double GetFerienAnspruch(int stelleKey)
        {
            if (_ferienanspruchCache.TryGetValue(stelleKey, out var value))
            {
                return value.Wert;
            }
            return 0.0;
        }

        /// <summary>
        /// Same pattern as GetFerienAnspruch, reading the base-salary cache instead.
        /// </summary>
        private double GetGrundLohn(int stelleKey)
        {
            if (_grundLohnCache.TryGetValue(stelleKey, out var value))
            {
                return value.Wert;
            }
            return 0.0;
        }

        /// <summary>
        /// Looks for the reserve code reserveLc among the position's codes and formats its stored
        /// value through the firm reserve-code DAO. A missing position or code gives an empty
        /// string.
        /// </summary>
        private string GetMitarbeitestelleResLc(int stelleKey, ResLohncodes reserveLc)
        {
            System.Collections.Generic.List<sal_mitarbeiterreslohncode> value;
            if (!_stelleResLcCache.TryGetValue(stelleKey, out value))
            {
                return string.Empty;
            }
            // Only the first matching entry is used if a position lists the same reserve code more
            // than once.
            sal_mitarbeiterreslohncode sal_mitarbeiterreslohncode = value.FirstOrDefault((sal_mitarbeiterreslohncode x) => x.key.ResLohncodeNr == (int)reserveLc);
            if (sal_mitarbeiterreslohncode != null)
            {
                return _firmareslohncodeDao.GetWertText(sal_mitarbeiterreslohncode.key.ResLohncodeNr, sal_mitarbeiterreslohncode.ResLohncodeWert);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns empty when id is null or the configuration group is missing. Otherwise it passes
        /// the code whose lohncodenr equals id to GetBezeichnung, and that code may be null when no
        /// number matches.
        /// </summary>
        private string GetLohnstatus(LohncodePerson lcp, int? id)
        {
            if (!id.HasValue || !_lohncodesCache.TryGetValue((int)lcp, out var value))
            {
                return string.Empty;
            }
            return I18nUtils.GetBezeichnung(value.FirstOrDefault((MIVORIO.BIZ.Model.LohncodeModel x) => x.Id.lohncodenr == id));
        }

        /// <summary>
        /// Formats the BUR entry as Nr - Plz Ort. Example: Nr 12, Plz 3000, Ort Bern gives 12 -
        /// 3000 Bern. Missing nested parts render as empty text inside the same pattern.
        /// </summary>
        private string GetBUR(int? id)
        {
            if (!id.HasValue || !_burCache.TryGetValue(id.Value, out var value))
            {
                return string.Empty;
            }
            return $"{value?.Bur?.Nr} - {value?.Bur?.Ortschaft?.Plz} {value?.Bur?.Ortschaft?.Ort}";
        }

        /// <summary>
        /// The next four lookups follow one rule: a null id, or an id missing from its cache, gives
        /// an empty string; otherwise the localized label is returned.
        /// </summary>
        private string GetFFunktion(int? id)
        {
            if (!id.HasValue || !_ffunktionCache.TryGetValue(id.Value, out var value))
            {
                return string.Empty;
            }
            return I18nUtils.GetBezeichnung(value);
        }

        private string GetAbteilungBezeichnung(int? id)
        {
            if (!id.HasValue || !_abteilungCache.TryGetValue(id.Value, out var value))
            {
                return string.Empty;
            }
            return I18nUtils.GetBezeichnung(value);
        }

        private string GetFunktionBezeichnung(int? id)
        {
            if (!id.HasValue || !_funktionCache.TryGetValue(id.Value, out var value))
            {
                return string.Empty;
            }
            return I18nUtils.GetBezeichnung(value);
        }

        /// <summary>
        /// Takes a non-nullable key because FK_Stelle is always set on a position; an unknown key
        /// still yields an empty string.
        /// </summary>
        private string GetStelleBezeichnung(int stelleFkStelle)
        {
            if (!_stellenCache.TryGetValue(stelleFkStelle, out var value))
            {
                return string.Empty;
            }
            return I18nUtils.GetBezeichnung(value);
        }

        /// <summary>
        /// Gender is derived from Maennlich through Convert.ToBoolean and described in _language.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Kinder BuildKind(MIVORIO.BIZ.Model.MitKinderModel kind)
        {
            Logger.Debug($"Start building child {kind}");
            // The child flags az and kz are rendered as localized yes/no text, while their date
            // ranges are copied as they are.
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Kinder
            {
                Vorname = kind.vorname.SecureTrim(),
                Name = kind.name.SecureTrim(),
                SozialVersNr = kind.SozVersNr.SecureTrim(),
                Geschlecht = Utils.DescriptionInLanguage(Convert.ToBoolean(kind.Maennlich)
                    ? Commons.Geschlecht.Maennlich
                    : Commons.Geschlecht.Weiblich, _language),
                Geburtsdatum = kind.gebdatum,
                Ausbildungzulagen = Utils.GetLocalizedBoolean(kind.az),
                AusbildungzulagenBis = kind.az_bis,
                AusbildungzulagenVon = kind.az_von,
                KiZuBerechtigt = Utils.GetLocalizedBoolean(kind.kz),
                KizuBis = kind.kz_bis
            };
        }

        /// <summary>
        /// Always returns a list, empty when the employee has no children, so report templates can
        /// iterate it without a null check.
        /// </summary>
        private System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Kinder> BuildKinder(int mitKey)
        {
            Logger.Debug($"Start building children for Employee {mitKey}");
            System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Kinder> list = new System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Kinder>();
            if (_mitarbeiterKinderCache.TryGetValue(mitKey, out var value))
            {
                list.AddRange(value.Select(BuildKind));
            }
            Logger.Debug($"Children for Employee {mitKey} done");
            return list;
        }

        /// <summary>
        /// Same pattern as BuildKinder; an employee without payments gets an empty list.
        /// </summary>
        private System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Auszahlung> BuildAuszahlungen(int mitKey)
        {
            Logger.Debug($"Start building Payments for Employee {mitKey}");
            System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Auszahlung> list = new System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Auszahlung>();
            if (_mitarbeiterAuszahlungCache.TryGetValue(mitKey, out var value))
            {
                list.AddRange(value.Select(BuildAuszahlung));
            }
            Logger.Debug($"Payments for Employee {mitKey} done");
            return list;
        }

        /// <summary>
        /// Maps one payment record. vondatum fills both AuszahlungVon and ZeitlichBegrenztVon, and
        /// a missing clearing record leaves Clearing as a single space.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Auszahlung BuildAuszahlung(sal_mitarbeiterauszahlung a)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Auszahlung
            {
                IBAN = a.kontonr.SecureTrim(),
                AndereZahlungsempfänger = CreateAndererZahlungsEmpf(a),
                AuszahlungVon = a.vondatum,
                Zahlungstyp = GetZahlungstyp(a.dta_art),
                Salärzahlung = GetGutschriftsanzeige(a.Gutschriftsanzeige),
                Clearing = $"{a.fk_clearingnr?.bcnummer.SecureTrim()} {a.fk_clearingnr?.kurzbezeichnung.SecureTrim()}",
                Aufteilung = GetAufteilung(a),
                ZeitlichBegrenztVon = a.vondatum,
                ZeitlichBegrenztBis = a.bisdatum,
                Auszahlungsart = GetAuszahlungsart(a.auszahlungstyp)
            };
        }

        /// <summary>
        /// Enum.IsDefined filters numbers that have no AuszahlungsArt member, so an unknown value
        /// shows as empty instead of a bare number.
        /// </summary>
        private string GetGutschriftsanzeige(int? gutschriftanzeige)
        {
            if (!gutschriftanzeige.HasValue || !Enum.IsDefined(typeof(Commons.AuszahlungsArt), gutschriftanzeige.Value))
            {
                return string.Empty;
            }
            return Utils.DescriptionInLanguage((Commons.AuszahlungsArt)gutschriftanzeige.Value, _language);
        }

        /// <summary>
        /// Adds the amount to the localized split type. Fix gives text: 500.-, Percent gives text:
        /// 50 %, Rest gives text followed by the raw value, and any other defined type gives the
        /// text alone.
        /// </summary>
        private string GetAufteilung(sal_mitarbeiterauszahlung auszahlung)
        {
            if (auszahlung == null || !auszahlung.auszahlungsart.HasValue || !Enum.IsDefined(typeof(Commons.ZahlungsArt), auszahlung.auszahlungsart.Value))
            {
                return string.Empty;
            }
            ZahlungsArt zahlungsArt = (ZahlungsArt)auszahlung.auszahlungsart.Value;
            string text = Utils.DescriptionInLanguage(zahlungsArt, _language);
            switch (zahlungsArt)
            {
                case Commons.ZahlungsArt.Fix:
                    // fixbetrag is formatted with the current culture, so the decimal separator
                    // follows the machine settings.
                    return $"{text}: {auszahlung.fixbetrag}.-";
                case Commons.ZahlungsArt.Percent:
                    return $"{text}: {auszahlung.fixbetrag} %";
                case Commons.ZahlungsArt.Rest:
                    return $"{text}: {auszahlung.fixbetrag}";
                default:
                    return text;
            }
        }

        /// <summary>
        /// Another payee is shown only when Beguenstigter is positive. The output is name, street,
        /// then postal code and place, each trimmed.
        /// </summary>
        private string CreateAndererZahlungsEmpf(sal_mitarbeiterauszahlung a)
        {
            if (!a.Beguenstigter.HasValue || a.Beguenstigter <= 0)
            {
                return string.Empty;
            }
            return $"{a.Name.SecureTrim()}, {a.Strasse.SecureTrim()} {a.FK_PlzOrtNr?.plz.SecureTrim()} {a.FK_PlzOrtNr?.ort.SecureTrim()}";
        }

        /// <summary>
        /// Finds this insurance type's mapping and sends it to the builder for its group; no
        /// mapping, or a type not listed, gives null.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode BuildLohncode(LohncodePerson lcp, System.Collections.Generic.List<sal_LohncodeMAHistMapping> mappings)
        {
            Logger.Debug($"Start building Lohncode {lcp}");
            sal_LohncodeMAHistMapping mapping = GetMapping(lcp, mappings);
            if (mapping == null)
            {
                return null;
            }

            // Paired types share a builder: BVG and BVG2 use BuildBVG, while KTG, KTG2, UVGZ and
            // UVGZ2 all use BuildKTGUVGZ.
            switch (lcp)
            {
                case LohncodePerson.AHV:
                    return BuildAHV(mapping);
                case LohncodePerson.BVG2:
                case LohncodePerson.BVG:
                    return BuildBVG(mapping);
                case LohncodePerson.KTG2:
                case LohncodePerson.UVGZ2:
                case LohncodePerson.UVGZ:
                case LohncodePerson.KTG:
                    return BuildKTGUVGZ(mapping);
                case LohncodePerson.KK:
                    return BuildKK(mapping);
                case LohncodePerson.PK:
                    return BuildPK(mapping);
                case LohncodePerson.UVG:
                    return BuildUVG(mapping);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Group is the matching dynamic entry found by GetDynSuva.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode BuildUVG(sal_LohncodeMAHistMapping lc)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode
            {
                Code = I18nUtils.GetBezeichnung(lc.fk_lohncodes),
                Gruppe = GetDynSuva(lc),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        /// <summary>
        /// PK, KK and AHV carry only the code label and the insurer, with no group.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode BuildPK(sal_LohncodeMAHistMapping lc)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode
            {
                Code = I18nUtils.GetBezeichnung(lc.fk_lohncodes),
                Versicherung = BuildVersicherung(lc.fk_versich),
            };
        }

        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode BuildKK(sal_LohncodeMAHistMapping lc)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode
            {
                Code = I18nUtils.GetBezeichnung(lc.fk_lohncodes),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        /// <summary>
        /// Unlike the other builders, Code comes from GetDynAHV rather than the salary-code label,
        /// and Gruppe comes from the firm insurance record.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode BuildKTGUVGZ(sal_LohncodeMAHistMapping lc)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode
            {
                Code = GetDynAHV(lc),
                Gruppe = GetFirmaVers(lc.fk_firmaVersich),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        /// <summary>
        /// Group is the dynamic entry whose code equals the full VersCode.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode BuildBVG(sal_LohncodeMAHistMapping lc)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode
            {
                Code = I18nUtils.GetBezeichnung(lc.fk_lohncodes),
                Gruppe = GetDynAHV(lc),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode BuildAHV(sal_LohncodeMAHistMapping lc)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Lohncode
            {
                Code = I18nUtils.GetBezeichnung(lc.fk_lohncodes),
                Versicherung = BuildVersicherung(lc.fk_versich)
            };
        }

        /// <summary>
        /// Formats a firm insurance as PG - label; a null record gives an empty string.
        /// </summary>
        private string GetFirmaVers(sal_firmaversicherungen v)
        {
            if (v != null)
            {
                return v.PG.SecureTrim() + " - " + I18nUtils.GetBezeichnung(v);
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the insurer history as of Lohnlauf.Abrechnungsdatum, not _billingDate. It matches
        /// a non-archived dynamic entry against the first character of VersCode. Example: VersCode
        /// A1 matches Code A and gives A - label.
        /// </summary>
        private string GetDynSuva(sal_LohncodeMAHistMapping lc)
        {
            sal_versicherungenHist actualData = VersicherungsHistory.GetActualData(lc.fk_versich.Id, Lohnlauf.Abrechnungsdatum);
            if (actualData == null)
            {
                return string.Empty;
            }
            sal_dynsuva sal_dynsuva = (actualData != null) ? actualData.sal_dynsuva.FirstOrDefault((sal_dynsuva x) => x.Code == lc.VersCode.Substring(0, 1) && !x.Archived) : null;
            if (sal_dynsuva != null)
            {
                return sal_dynsuva.Code.SecureTrim() + " - " + I18nUtils.GetBezeichnung(sal_dynsuva);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same as GetDynSuva, but matches on the whole VersCode, so A1 only matches an entry with
        /// Code A1.
        /// </summary>
        private string GetDynAHV(sal_LohncodeMAHistMapping lc)
        {
            sal_versicherungenHist actualData = VersicherungsHistory.GetActualData(lc.fk_versich.Id, Lohnlauf.Abrechnungsdatum);
            if (actualData == null)
            {
                return string.Empty;
            }
            sal_dynahv sal_dynahv = (actualData != null) ? actualData.sal_dynahv.FirstOrDefault((sal_dynahv x) => x.Code == lc.VersCode && !x.Archived) : null;
            if (sal_dynahv != null)
            {
                return sal_dynahv.Code.SecureTrim() + " - " + I18nUtils.GetBezeichnung(sal_dynahv);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null for a missing insurer. Otherwise the label and the insurance number are
        /// each picked by _language through Get, and the remaining fields are copied trimmed.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Versicherung BuildVersicherung(sal_versicherungen versicherung)
        {
            Logger.Debug($"Start building Versicherung {versicherung}");
            if (versicherung == null)
            {
                return null;
            }
            Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Versicherung versicherung2 = new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Versicherung
            {
                Adresse = BuildAdresse(versicherung.fk_plzort)
            };
            versicherung2.Bezeichnung = Get(versicherung, _language, (sal_versicherungen x) => x.Bezeichnung0, (sal_versicherungen x) => x.Bezeichnung1, (sal_versicherungen x) => x.Bezeichnung2, (sal_versicherungen x) => x.Bezeichnung3);
            versicherung2.PoliceAbrNr = versicherung.policeabrnr.SecureTrim();
            versicherung2.PoliceNr = versicherung.policenr.SecureTrim();
            versicherung2.Typ = versicherung.kuerzel.SecureTrim();
            // VersNr uses the same language switch as the label, choosing among versNr1 to
            // versNr4.
            versicherung2.VersNr = Get(versicherung, _language, (sal_versicherungen x) => x.versNr1, (sal_versicherungen x) => x.versNr2, (sal_versicherungen x) => x.versNr3, (sal_versicherungen x) => x.versNr4);
            versicherung2.UID = versicherung.UID.SecureTrim();
            Logger.Debug($"Versicherung {versicherung} built");
            return versicherung2;
        }

        /// <summary>
        /// An empty or null list gives null. Mappings without VersTyp never match, and when several
        /// match, the first one wins.
        /// </summary>
        private sal_LohncodeMAHistMapping GetMapping(LohncodePerson lcp, System.Collections.Generic.List<sal_LohncodeMAHistMapping> mappings)
        {
            if (mappings.IsNullOrEmpty())
            {
                return null;
            }
            return mappings.FirstOrDefault((sal_LohncodeMAHistMapping x) => x.VersTyp.HasValue && (int)lcp == x.VersTyp.Value);
        }

        /// <summary>
        /// Null entries in the cached address list are skipped, so the result holds only real
        /// addresses and is empty when none exist.
        /// </summary>
        private System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Adresse> BuildAdressen(int keyMitarbeiter)
        {
            Logger.Debug($"Start building Adresen for Mitarbeiter {keyMitarbeiter}");
            System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Adresse> list = new System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Adresse>();
            if (_mitarbeiterAdressenCache.TryGetValue(keyMitarbeiter, out var value))
            {
                list.AddRange(value.Where((sal_mitarbeiteradressen adresse) => adresse != null).Select((sal_mitarbeiteradressen adresse) => BuildAdresse(adresse)));
            }
            Logger.Debug($"Adresen for Mitarbeiter {keyMitarbeiter} built");
            return list;
        }

        /// <summary>
        /// Handles a null place by leaving every field null. The canton short name is still
        /// requested from the canton service with a null key.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Adresse BuildAdresse(sal_ortschaften ort)
        {
            return new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Adresse
            {
                GemeindeNr = ort?.gemeinde.SecureTrim(),
                Kanton = _cantonService.GetCantonShortName(ort?.fk_kanton),
                Land = ort?.land.SecureTrim(),
                PLZ = ort?.plz.SecureTrim(),
                Ort = ort?.ort.SecureTrim()
            };
        }

        /// <summary>
        /// Builds the place part first, then adds street, house number, extra line, address type
        /// and private phone. A null address yields an object whose fields are all null.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Adresse BuildAdresse(sal_mitarbeiteradressen adresse)
        {
            Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Adresse adresse2 = BuildAdresse(adresse?.fk_plzort);
            adresse2.Strasse = adresse?.strasse.SecureTrim();
            adresse2.HouseNr = adresse?.HouseNr.SecureTrim();
            adresse2.Zusatz = adresse?.zusatzbezeichnung.SecureTrim();
            adresse2.Typ = adresse?.fk_adresstyp;
            adresse2.TelefonPrivat = adresse?.telefon1.SecureTrim();
            return adresse2;
        }

        /// <summary>
        /// Output order follows _mitarbeiterList, not the order of _selection. Persons missing from
        /// the employee cache appear as null entries.
        /// </summary>
        private System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Employee> BuildEmployees()
        {
            Logger.Debug("Start building Employees");
            System.Collections.Generic.List<Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Employee> result = (from x in _mitarbeiterList
                                                                                                                              where _selection.Contains(x.key_mitarbeiter)
                                                                                                                              select BuildEmployee(x)).ToList();
            Logger.Debug("Employees built");
            return result;
        }

        /// <summary>
        /// The company address is street, postal code and gemeinde, with gemeinde used rather than
        /// ort. A missing location leaves only the street and separators.
        /// </summary>
        private Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Company BuildClient()
        {
            Logger.Debug("Start building Client");
            Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Company company = new Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model.Company
            {
                Address = _firma.strasse.SecureTrim() + ", " + _firmaOrtschaft?.plz.SecureTrim() + " " + _firmaOrtschaft?.gemeinde.SecureTrim(),
                Caption = _firma.bezeichnung.SecureTrim()
            };
            Logger.Debug("Client built");
            return company;
        }

        /// <summary>
        /// Matches the tax deduction key against lohncodenr in the QSTBetragKonf codes. A null key
        /// gives an empty string, and an unmatched key passes null to GetBezeichnung.
        /// </summary>
        private string GetAbzug(int? fkQst)
        {
            if (fkQst.HasValue)
            {
                return I18nUtils.GetBezeichnung(_qstLohncodes.FirstOrDefault((MIVORIO.BIZ.Model.LohncodeModel x) => x.Id.lohncodenr == fkQst));
            }
            return string.Empty;
        }
    }
}
