/*
 * Collects the data for one Swiss salary report, covering employees, positions, addresses,
 * salaries, insurers, withholding-tax codes, corrections and mutations, for the period and filters
 * held in InputParams. The constructor computes a few canton and position mapping sets at once. It
 * also registers a set of keyed LazyDictionaryCache instances, each given a loader delegate that
 * reads through the XPO default session and narrows rows to the report year or year-month. Later
 * calls read those caches by employee, position or insurer key. The more complex reads build raw
 * SQL, run it through ExecuteQueryWithMetadata and map result rows by column alias via
 * ColumnNames. QST relevance and QST salary results are memoized in dictionaries after the first
 * query, and validation problems are gathered in one list that the report code reads back.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using StructureMap;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.SwissDecXml.Models;
using MIVORIO.BIZ.SwissDecXml.Validation;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using Commons.API.i18n;
using NLog;

namespace MIVORIO.BIZ.SwissDecXml
{
    [AlwaysUnique]
    public partial class SwissDecDataProvider : ISwissdecDataProvider
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These data access objects are resolved through the bootstrapper by field initializers,
        /// so they exist before the constructor body runs and before any loader delegate can call
        /// them.
        /// </summary>
        private readonly PersExImport _persExImportDao = Bootstrapper.GetInstance<PersExImport>();
        private readonly Salaer _salaerDao = Bootstrapper.GetInstance<Salaer>();
        private readonly MitarbeiterStelle _mitarbeiterStelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
        private readonly Firma _firmaDao = Bootstrapper.GetInstance<Firma>();
        private readonly PLZOrt _plzOrtDao = Bootstrapper.GetInstance<PLZOrt>();
        private readonly BUR _burDao = Bootstrapper.GetInstance<BUR>();
        private readonly IVersicherungDao _versicherungDao = Bootstrapper.GetInstance<IVersicherungDao>();
        private readonly MitarbeiterAdressen _mitarbeiterAdressenDao = Bootstrapper.GetInstance<MitarbeiterAdressen>();
        /// <summary>
        /// Addresses per employee key, loaded in bulk. LohnblattAdresse and Adresse filter these
        /// lists in memory instead of querying per employee.
        /// </summary>
        private LazyDictionaryCache<int, List<sal_mitarbeiteradressen>> _adressenCache;
        /// <summary>
        /// Positions per employee key, restricted to the start year of the report period.
        /// GetLetzteStelle uses the presence of a key here to choose between this cache and a
        /// database query.
        /// </summary>
        private LazyDictionaryCache<int, List<sal_xxmitarbeiterstelle>> _stellenCache;
        /// <summary>
        /// Salary record per position key, as returned by SalaerbyStellen. GetSalaer reads it by
        /// position key, not by employee key.
        /// </summary>
        private LazyDictionaryCache<int, sal_mitarbeitersalaer> _salaerCache;
        private LazyDictionaryCache<int, sal_kantone> _kantonenCache;
        private LazyDictionaryCache<int, sal_mitarbeiter> _mitarbeiterCache;
        /// <summary>
        /// LSE mappings per position key for the report year. The next field holds the same shape
        /// for the previous year, and GetFirmaLSEMappings picks between the two by comparing years.
        /// </summary>
        private LazyDictionaryCache<int, List<FirmaLSEStelleMapping>> _stelleLseIdMapping;
        private LazyDictionaryCache<int, List<FirmaLSEStelleMapping>> _stelleLseIdMappingVorJahr;
        /// <summary>
        /// Position-to-canton rows computed once in the constructor for InputParams.Date.
        /// GetFakVersicherungen uses them to learn which cantons have positions.
        /// </summary>
        private HashSet<StelleKantonMapping> _stelleKantonMappings;
        /// <summary>
        /// Distinct insurer, canton and insurance-type triples, computed once in the constructor.
        /// Both the FAK and the QST lookups filter this set by canton key and type.
        /// </summary>
        private HashSet<VersKantonMapping> _versKantonMappings;
        /// <summary>
        /// FAK and FAK association mappings per position key. Their Bis dates are filled in by
        /// FillBisField so that FindFAKMapping can pick exactly one mapping by date.
        /// </summary>
        private LazyDictionaryCache<int, List<BurstelleMapping>> _fakBurstelleStelleMappings;
        /// <summary>
        /// Wage statement model per position key. The entry under key -1 serves as the fallback in
        /// GetNLAByStelleOrDefault.
        /// </summary>
        private LazyDictionaryCache<int, LohnausweisModel> _stelleNlaMappings;
        /// <summary>
        /// QST code history per employee key, limited to payroll runs in the report year.
        /// CreateHistoryFromLastEntry picks the latest entry before a date from these lists.
        /// </summary>
        private LazyDictionaryCache<int, List<sal_mitarbQstCodeHist>> _qstCodeHist;
        /// <summary>
        /// QST mutations per employee key, limited to payroll runs in the report year-month range.
        /// Each list is sorted newest payroll run first.
        /// </summary>
        private LazyDictionaryCache<int, List<sal_mitarbQstELM>> _qstMutationen;
        private LazyDictionaryCache<int, QstData> _qstData;
        private LazyDictionaryCache<int, sal_nationalitaeten> _nationalitäten;
        /// <summary>
        /// Payroll run key to accounting date, holding only runs inside the report year-month
        /// range. QST corrections use it to date both of their payroll runs.
        /// </summary>
        private LazyDictionaryCache<int, DateTime> _lohnlaufMappings;
        private LazyDictionaryCache<int, List<sal_mitarbeiter_h>> _mitarbeiterHist;
        /// <summary>
        /// Position history keyed by position key (FK_MaStelle), not by employee key. The QstData
        /// loader looks it up with the key of the employee's last position.
        /// </summary>
        private LazyDictionaryCache<int, List<sal_xxmitarbeiterstelle_h>> _mitarbeiterStelleHist;
        /// <summary>
        /// Canton records by short code, loaded once in the constructor. GetKanton(string) reads
        /// it, and a code that is not a key yields null.
        /// </summary>
        private readonly Dictionary<string, sal_kantone> _kantonMappings;
        private readonly MIVORIO.BIZ.Dao.NLA2Dao _nla2Dao = Bootstrapper.GetInstance<MIVORIO.BIZ.Dao.NLA2Dao>();
        /// <summary>
        /// Filled on the first call to GetVersicherungen and reused afterwards, so insurer changes
        /// made later in the database are not seen by this instance.
        /// </summary>
        private List<sal_versicherungen> _versicherungen;
        /// <summary>
        /// AHV insurer periods per employee key, ordered by period start so that GetAHV can take
        /// the last covering period.
        /// </summary>
        private LazyDictionaryCache<int, List<AHVMitarbeiterHistory>> _ahvHistPerSMappings;
        private readonly VersicherungsHistory _versicherungsHistoryDao = Bootstrapper.GetInstance<VersicherungsHistory>();
        /// <summary>
        /// Memo of QST salary rows keyed by employee and start year, filled by GetQstSalaries.
        /// </summary>
        private Dictionary<QstSalaryKey, List<QstSalaryExtended>> _qstSalaryData = new Dictionary<QstSalaryKey, List<QstSalaryExtended>>();
        private readonly KantonDao _kantonDao = Bootstrapper.GetInstance<KantonDao>();
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
        /// <summary>
        /// Validation errors gathered while the report data is read. AddValidationError appends to
        /// this list, and GetValidationErrors returns the same list instance.
        /// </summary>
        private readonly List<IXmlError> _validationErrors = new List<IXmlError>();
        /// <summary>
        /// Memo of QST-relevant employees per date range. A later call hits it only when its range
        /// equals a stored key under the range type's equality.
        /// </summary>
        private readonly Dictionary<IRange<DateTime>, List<sal_mitarbeiter>> _qstRelevantMitarbeiter = new Dictionary<IRange<DateTime>, List<sal_mitarbeiter>>();
        /// <summary>
        /// Read once in the constructor. FindFAKMapping uses it to choose between FAK association
        /// mappings and plain FAK mappings for every salary.
        /// </summary>
        private readonly bool _useFakVerband;

        /// <summary>
        /// Taken once when the instance is created, so every part of one report carries the same
        /// creation time.
        /// </summary>
        public DateTime CreationDate { get; } = DateTime.Now;

        public string Producer { get; } = "Obbenix Solutions AG";

        public string Name { get; } = "Obbenix Payroll";

        public string Version { get; } = "1.0";

        public string Certificate { get; } = "1130.16";

        public string ELMSalaryStandardVersion { get; } = "4.0";

        public string MonitoringID { get; } = "obbenix";

        /// <summary>
        /// Stores the input parameters first, because the mapping queries and every loader delegate
        /// below read InputParams.Date or VorJahrDate. The canton, insurer-canton and
        /// position-canton sets are computed here at once; everything else is registered as a
        /// loader. The _qstData loader reads _qstMutationen, _qstCodeHist, _mitarbeiterHist,
        /// _mitarbeiterStelleHist and the two local caches, so all of them must be registered
        /// before it.
        /// </summary>
        public SwissDecDataProvider(SwissdecXmlInputParams inputParams)
        {
            Logger.Debug("Initializing SwissDecDataProvider..");
            InputParams = inputParams;
            // Decides once whether salaries are matched to FAK association mappings or to plain
            // FAK mappings.
            _useFakVerband = _versicherungDao.IsFakVerbandActive();

            _kantonMappings = _kantonDao.GetKantonKuerzelMap();
            _versKantonMappings = GetVersKantonMappings();
            // Uses the report period, so only positions entered by its start year and not left
            // before its end year give cantons.
            _stelleKantonMappings = GetStelleKantonMappings(InputParams.Date);
            // Loads every payroll run and filters the runs in memory. Only runs whose accounting
            // date lies in the report year-month range are kept, keyed by run key.
            _lohnlaufMappings = new LazyDictionaryCache<int, DateTime>().Load(() =>
                                                             new XPQuery<sal_firmaLohnlaeufe>(XpoDefault.Session)
                                                             .ToList()
                                                             .Where(ll => InputParams.Date.InYearMonthRange(ll.abrechnungsdatum))
                                                             .ToDictionary(x => x.key_Lohnlauf, x => x.abrechnungsdatum));


            // All nationalities keyed by their key. GetQstCountry reads the short code from here.
            _nationalitäten = new LazyDictionaryCache<int, sal_nationalitaeten>().Load(() => new XPQuery<sal_nationalitaeten>(XpoDefault.Session).ToDictionary(x => x.key_nationalitaet));

            // A local cache keyed by the employee entity rather than an int key. It holds QST
            // corrections of runs in the report year, and it stays alive because the _qstData
            // loader below captures it.
            var qstMitarbeiterCorrections = new LazyDictionaryCache<sal_mitarbeiter, List<sal_mitarbQstKorr>>()
                                            .Load(() => new XPQuery<sal_mitarbQstKorr>(XpoDefault.Session)
                                                      .ToList()
                                                      .Where(t => InputParams.Date.InYearRange(t.fk_lohnlauf.abrechnungsdatum))
                                                      .GroupBy(o => o.FK_Mitarbeiter)
                                                        .ToDictionary(g => g.Key, g => g.ToList()));


            // Employee history rows of runs in the report year, grouped by employee key. Employees
            // without history rows have no key in the resulting map.
            _mitarbeiterHist = new LazyDictionaryCache<int, List<sal_mitarbeiter_h>>()
                               .Load(() =>
                               {
                                   var mitarbs = new XPQuery<sal_mitarbeiter_h>(XpoDefault.Session)
                                                 .ToList()
                                                 .Where(t => InputParams.Date.InYearRange(t.fk_lohnlauf.abrechnungsdatum))
                                                 .ToList();
                                   if (mitarbs.IsNullOrEmpty())
                                   {
                                       return new Dictionary<int, List<sal_mitarbeiter_h>>();
                                   }
                                   var mitarbGrouped = mitarbs
                                                       .GroupBy(o => o.FK_mitarbeiter)
                                                       .ToDictionary(g => g.Key, g => g.ToList());
                                   return mitarbGrouped;
                               });

            // Position history rows of runs in the report year, grouped by position key
            // (FK_MaStelle).
            _mitarbeiterStelleHist = new LazyDictionaryCache<int, List<sal_xxmitarbeiterstelle_h>>()
                                     .Load(() =>
                                     {
                                         var mitarbs = new XPQuery<sal_xxmitarbeiterstelle_h>(XpoDefault.Session)
                                                       .ToList()
                                                       .Where(t => InputParams.Date.InYearRange(t.fk_lohnlauf.abrechnungsdatum))
                                                       .ToList();
                                         if (mitarbs.IsNullOrEmpty())
                                         {
                                             return new Dictionary<int, List<sal_xxmitarbeiterstelle_h>>();
                                         }
                                         var stelleGrouped = mitarbs
                                                             .GroupBy(o => o.FK_MaStelle)
                                                             .ToDictionary(g => g.Key, g => g.ToList());
                                         return stelleGrouped;
                                     });

            // QST code history of runs in the report year (year range, wider than the mutations
            // below), grouped by employee key.
            _qstCodeHist = new LazyDictionaryCache<int, List<sal_mitarbQstCodeHist>>()
                           .Load(() => new XPQuery<sal_mitarbQstCodeHist>(XpoDefault.Session)
                                       .ToList()
                                       .Where(t => InputParams.Date.InYearRange(t.fk_lohnlauf.abrechnungsdatum))
                                       .GroupBy(o => o.FK_Mitarbeiter.key_mitarbeiter)
                                         .ToDictionary(g => g.Key, g => g.ToList()));


            // QST mutations of runs in the report year-month range, grouped per employee with the
            // newest accounting date first.
            _qstMutationen = new LazyDictionaryCache<int, List<sal_mitarbQstELM>>()
                             .Load(() => new XPCollection<sal_mitarbQstELM>(XpoDefault.Session)
                                       .ToList()
                                       .Where(t => InputParams.Date.InYearMonthRange(t.fk_lohnlauf.abrechnungsdatum))
                                       .GroupBy(o => o.FK_Mitarbeiter.key_mitarbeiter)
                                       .ToDictionary(g => g.Key,
                                                     g => g.OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum)
                                                         .ToList()));


            // Children flagged qst == 1 and kz == 1, keyed by the employee entity. This cache is
            // local to the constructor and is only read by the _qstData loader.
            var qstMitarbeiterKinder = new LazyDictionaryCache<sal_mitarbeiter, List<sal_mitarbeiterkinder>>()
                                       .Load(() =>
                                     {
                                         var xpCollection = new XPCollection<sal_mitarbeiterkinder>(XpoDefault.Session)
                                                              {
                                                                  Criteria = CriteriaOperator.Parse("qst == 1 && kz == 1")
                                                              };
                                         // The sort is applied before grouping; GroupBy keeps
                                         // source order inside each group, so every employee's
                                         // children list stays in ascending child number.
                                         xpCollection.Sorting.Add(new SortProperty("key.kindnr", DevExpress.Xpo.DB.SortingDirection.Ascending));
                                         var dictionary = xpCollection.ToList()
                                                                      .GroupBy(o => o.key.fk_mitarbeiter)
                                                                      .ToDictionary(g => g.Key, g => g.ToList());

                                         return dictionary;
                                     });


            _adressenCache = new LazyDictionaryCache<int, List<sal_mitarbeiteradressen>>().Load(() => _mitarbeiterAdressenDao.BulkLoadAddressen());
            // Only positions of the report start year are cached. Employees without such a
            // position fall through to a database query in GetLetzteStelle.
            _stellenCache = new LazyDictionaryCache<int, List<sal_xxmitarbeiterstelle>>().Load(() => _mitarbeiterStelleDao.AlleStellenImJahr(InputParams.Date.Start.Year));
            _salaerCache = new LazyDictionaryCache<int, sal_mitarbeitersalaer>().Load(() => _salaerDao.SalaerbyStellen());
            _kantonenCache = new LazyDictionaryCache<int, sal_kantone>().Load(() => _kantonDao.GetKantonIndexMap());
            _mitarbeiterCache = new LazyDictionaryCache<int, sal_mitarbeiter>().Load(() => _mitarbeiterDao.Data(true).ToDictionary(x => x.key_mitarbeiter));
            _stelleLseIdMapping = new LazyDictionaryCache<int, List<FirmaLSEStelleMapping>>().Load(() => LoadStelleLseIdMapping(InputParams.Date));
            _fakBurstelleStelleMappings = new LazyDictionaryCache<int, List<BurstelleMapping>>().Load(() => LoadFakBurstelleStelleMappings(InputParams.Date));
            // Same mapping loader as above, run for the previous year's range so that
            // GetFirmaLSEMappings can serve both years.
            _stelleLseIdMappingVorJahr = new LazyDictionaryCache<int, List<FirmaLSEStelleMapping>>().Load(() => LoadStelleLseIdMapping(InputParams.VorJahrDate));
            _stelleNlaMappings = new LazyDictionaryCache<int, LohnausweisModel>().Load(LoadStelleNlaMappings);
            _ahvHistPerSMappings = new LazyDictionaryCache<int, List<AHVMitarbeiterHistory>>().Load(LoadAHVVersMappings);
            // Builds one QstData per employee returned by MitarbeiterZuMelden for the report
            // period. Each QstData gets that employee's code history, mutations, corrections,
            // children and history rows, plus the position history of the employee's last
            // position.
            _qstData = new LazyDictionaryCache<int, QstData>()
                       .Load(() =>
                                {
                                    var dict = new Dictionary<int, QstData>();
                                    foreach (var mitarb in MitarbeiterZuMelden(InputParams.Date))
                                    {

                                        var mutationen = _qstMutationen.Get(mitarb.key_mitarbeiter);
                                        var stelle = GetLetzteStelle(mitarb.key_mitarbeiter, InputParams.Date);

                                        // Dictionary.Add throws ArgumentException if
                                        // MitarbeiterZuMelden returns the same employee twice, so
                                        // each employee must appear at most once.
                                        dict.Add(mitarb.key_mitarbeiter,
                                                 new QstData(this, mitarb)
                                                     {
                                                         CodeHistory = _qstCodeHist.Get(mitarb.key_mitarbeiter),
                                                         Mutationen = mutationen,
                                                         Corrections = qstMitarbeiterCorrections.Get(mitarb),
                                                         Children = qstMitarbeiterKinder.Get(mitarb),
                                                         MitarbeiterHistory = _mitarbeiterHist.Get(mitarb.key_mitarbeiter),
                                                         MitarbeiterStelleHistory = _mitarbeiterStelleHist.Get(stelle.Key_MaStelle)
                                                     });
                                    }
                                    return dict;
                                });
        }


        /// <summary>
        /// Joins wage-code-to-insurer mapping rows with wage code history rows and keeps only AHV
        /// mappings. Each result is turned into an insurer period with Von and Bis as bounds. The
        /// periods are grouped per employee and sorted by start. Example: periods 1 Jan–31 Dec with
        /// insurer 5 and 1 Jul–31 Dec with insurer 7 both cover 15 Aug, and GetAHV takes the
        /// later-starting one, insurer 7.
        /// </summary>
        private Dictionary<int, List<AHVMitarbeiterHistory>> LoadAHVVersMappings()
        {
            var lMappings = new XPQuery<sal_LohncodeMAHistMapping>(XpoDefault.Session);
            var lHist = new XPQuery<sal_lohncodeHist>(XpoDefault.Session);

            var query = from mapping in lMappings
                        join lcHist in lHist
                            on mapping.fk_lchist equals lcHist.key_lohncodeHist
                        where mapping.VersTyp == (int)LohncodePerson.AHV
                        select new
                        {
                            mapping,
                            lcHist
                        };

            // ToList runs the join in the database; the projection, grouping and sorting below
            // then happen in memory.
            return query.ToList()
                       .Select(r => new AHVMitarbeiterHistory()
                                       {
                                           MitarbeiterKey = r.lcHist.fk_mitarbeiter.key_mitarbeiter,
                                           VersKey = r.mapping.fk_versich.Id,
                                           Period = new Range<DateTime?>()
                                                        {
                                                            Start = r.lcHist.Von,
                                                            End = r.lcHist.Bis
                                                        }
                                       })
                       .GroupBy(r => r.MitarbeiterKey)
                       .ToDictionary(g => g.Key, g => g.OrderBy(x => x.Period.Start).ToList());
        }

        /// <summary>
        /// Returns the first FAK association insurer whose linked canton record has FK_Kanton 0.
        /// Insurers without a canton link are skipped, and the result is null when no insurer
        /// matches.
        /// </summary>
        public sal_versicherungen GetMainFakVersicherung()
        {
            return GetVersicherungen()
                 .FirstOrDefault(x => x.VersTyp == (int)LohncodePerson.FAKVerband
                                      && x.fk_kanton != null
                                      && x.fk_kanton == 0);
        }

        /// <summary>
        /// True when any FAK association insurer is enabled. An Enabled value of null counts as
        /// disabled. GetInstitutionIDRef uses this to send all FAK insurers to the shared
        /// association reference.
        /// </summary>
        public bool HasFakVerband()
        {
            return GetVersicherungen()
                 .Any(x => x.VersTyp == (int)LohncodePerson.FAKVerband && x.Enabled.HasValue && x.Enabled.Value);
        }

        /// <summary>
        /// Distinct insurer keys of the QST mappings found through mutations. The HashSet removes
        /// the repeats that GetMappingsAusMutationen produces, so the order of the returned list is
        /// not defined.
        /// </summary>
        public List<int> GetVersIdsAusMutationen()
        {
            return GetMappingsAusMutationen().Select(x => x.VersicherungKey).ToHashSet().ToList();
        }

        /// <summary>
        /// Walks every cached mutation list and keeps mutations with a non-blank canton code in the
        /// report year-month range. Each trimmed code is mapped to its canton, and all QST insurer
        /// mappings of that canton are added. One mapping is added per mutation, so two mutations
        /// for the same canton add the same mapping twice; GetVersIdsAusMutationen removes the
        /// repeats and GetAnsatzCommission takes only the first match.
        /// </summary>
        private List<VersKantonMapping> GetMappingsAusMutationen()
        {
            var ausMutationen = new List<VersKantonMapping>();
            var kantonKeyCache = _kantonDao.GetKantonKuerzelMap();
            var mitarbMutationen = _qstMutationen.GetCache().Values;
            foreach (var mitarbMutation in mitarbMutationen)
            {
                foreach (var mutation in mitarbMutation.Where(x => !string.IsNullOrEmpty(x.Kanton.SecureTrim())
                                                                   && InputParams.Date.InYearMonthRange(x.fk_lohnlauf.abrechnungsdatum)))
                {
                    // The trimmed mutation code must match a key of the short-code map exactly.
                    // Mutations with an unknown code add nothing.
                    if (kantonKeyCache.TryGetValue(mutation.Kanton.SecureTrim(), out var canton))
                    {
                        ausMutationen.AddRange(_versKantonMappings.Where(x => x.KantonKey == canton.FK_Kanton
                                                                              && x.LohncodePerson == LohncodePerson.QST));
                    }
                }
            }
            return ausMutationen;
        }

        public SwissdecXmlInputParams InputParams { get; }

        /// <summary>
        /// Reads the insurer list from the DAO on the first call and returns the same list instance
        /// on every later call.
        /// </summary>
        public List<sal_versicherungen> GetVersicherungen()
        {
            return _versicherungen ?? (_versicherungen = _versicherungDao.GetList());
        }
        public FirmaStruct Company() => _firmaDao.DataStruct();

        /// <summary>
        /// Convert.ToInt32 turns a null key into 0, so this always queries the country.
        /// LandBezeichnung instead returns null for a null key.
        /// </summary>
        public string Land(int? key)
            => PLZOrt.Land(Convert.ToInt32(key), (int)InputParams.Language);

        public PlzOrtStruct PlzOrtStruct(int? key)
            => _plzOrtDao.GetData(key);

        public List<Burstruct> BURList()
            => _burDao.DataList();

        /// <summary>
        /// Joins BUR records to localities by PLZOrt_ID and keeps those in the given canton. The
        /// result is the BUR_ID of the first row the database returns, with no ordering applied, or
        /// null when the canton has no BUR record.
        /// </summary>
        public int? BurId(int cantonId)
        {
            var bur = new XPQuery<sal_bur>(XpoDefault.Session);
            var ortschaften = new XPQuery<sal_ortschaften>(XpoDefault.Session);
            var query = from burs in bur
                        join ortschaft in ortschaften
                            on burs.PLZOrt_ID equals ortschaft.key_plzortnr
                        where ortschaft.fk_kanton == cantonId
                        select burs;

            return query.FirstOrDefault() == null ? null : (int?)query.First().BUR_ID;
        }

        /// <summary>
        /// Returns the employees with a QST code history (fk_qst &gt; 0) in a payroll run of the
        /// range that also has a year row joined to a wage type. The result is cached per range.
        /// Year and month are bounded separately. Example: the range March–May 2024 keeps runs with
        /// year 2024 and month 3 to 5.
        /// </summary>
        public List<sal_mitarbeiter> GetQstRelevantMitarbeiter(IRange<DateTime> date)
        {
            if (_qstRelevantMitarbeiter.TryGetValue(date, out var cachedMitarbeiter))
            {
                return cachedMitarbeiter;
            }
            var query = "select distinct(sal_mitarbQstCodeHist.FK_Mitarbeiter) as MitarbeiterKey " +
                        "from sal_firmaLohnlaeufe " +
                        "  left join sal_mitarbQstCodeHist " +
                        "    on sal_firmaLohnlaeufe.key_Lohnlauf = sal_mitarbQstCodeHist.fk_lohnlauf " +
                        "    and sal_mitarbQstCodeHist.fk_qst > 0 " +
                        "  inner join sal_jahr " +
                        "    inner join sal_lohnarten " +
                        "      on sal_jahr.FK_Lohnart = sal_lohnarten.Key_Lohnart " +
                        "    on sal_mitarbQstCodeHist.fk_lohnlauf = sal_jahr.fk_lohnlauf " +
                        "    and sal_mitarbQstCodeHist.FK_Mitarbeiter = sal_jahr.FK_Pers " +
                        "    and sal_mitarbQstCodeHist.fk_qst > 0 " +
                        "WHERE " +
                        $"YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) <= {date.End.Year} " +
                        $"and YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) >= {date.Start.Year} " +
                        $"and MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) <= {date.End.Month} " +
                        $"and MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) >= {date.Start.Month} ";
            var data = XpoDefault.Session.ExecuteQueryWithMetadata(query);
            // ExecuteQueryWithMetadata returns the column descriptions in ResultSet[0] and the
            // data rows in ResultSet[1]. ColumnNames turns the first into a name-to-index map.
            var columnNames = ColumnNames(data.ResultSet[0]);

            // All is true for an empty row set too. In that case an empty list is returned and not
            // memoized, so the next call with the same range runs the query again.
            if (data.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
            {
                return new List<sal_mitarbeiter>();
            }

            // Skips empty rows and rows where the left join left the employee key null before
            // casting the key to int.
            var pkRelevanteMitarbeiter = data.ResultSet[1].Rows
                                             .Where(row => row.Values.IsNotNullOrEmpty()
                                                           && row.Values[columnNames["MitarbeiterKey"]] != null)
                                             .Select(row => (int)row.Values[columnNames["MitarbeiterKey"]])
                                             .ToList();

            var mitarbeiter = _mitarbeiterDao.ByPKs(pkRelevanteMitarbeiter);
            // Only non-empty results reach the memo. A repeated call with the same range key then
            // skips both the SQL query and ByPKs.
            _qstRelevantMitarbeiter.Add(date, mitarbeiter);
            return mitarbeiter;
        }

        /// <summary>
        /// Returns the employee's address flagged lohnblattadresse == 1, or null when none is
        /// flagged. SingleOrDefault throws InvalidOperationException when two or more addresses
        /// carry the flag.
        /// </summary>
        public sal_mitarbeiteradressen LohnblattAdresse(sal_mitarbeiter key)
        {
            return _adressenCache.Get(key.key_mitarbeiter).SingleOrDefault(x => x.lohnblattadresse == 1);
        }

        /// <summary>
        /// Picks the addresses whose type key equals the requested type; addresses without a type
        /// never match. When several match, a validation error naming the employee is recorded
        /// under Particulars, but the first match is still returned, so the report continues.
        /// </summary>
        public sal_mitarbeiteradressen Adresse(sal_mitarbeiter key, Commons.AdressTyp typ)
        {
            var result = _adressenCache.Get(key.key_mitarbeiter).Where(x => x.fk_adresstyp == (int)typ).ToList();
            if (result.Count > 1)
            {
                AddValidationError(new XmlErrorData("Particulars",
                                                    string.Format(Resources.SwissDecDataProvider_Adresse_Mehr_als_1__0__definiert, typ.GetDescription()),
                                                    key.Name + "," + key.Vorname));
            }
            return result.FirstOrDefault();
        }

        /// <summary>
        /// A null key gives null instead of looking up country 0, unlike Land.
        /// </summary>
        public string LandBezeichnung(int? plz)
        {
            if (plz == null)
                return null;

            return PLZOrt.Land(plz.Value, (int)InputParams.Language);
        }

        /// <summary>
        /// look first in the cache. If not found it look into data-base
        /// </summary>
        /// <param name="mitarbeiterKey"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public sal_xxmitarbeiterstelle GetLetzteStelle(int mitarbeiterKey, IRange<DateTime> date)
        {
            // Employees present in the current-year position cache are served from it, filtered by
            // date. All others are looked up in the database, and that fallback ignores date and
            // always uses InputParams.VorJahrDate.
            if (_stellenCache.GetCache().ContainsKey(mitarbeiterKey))
            {
                return GetLetzteStelleFromCache(mitarbeiterKey, date);
            }
            return GetLetzteStelleBisJahr(mitarbeiterKey, InputParams.VorJahrDate);
        }

        /// <summary>
        /// Keeps positions entered in or before the end year of date and returns the one with the
        /// latest entry date. A position with a null entry date is dropped, because a lifted
        /// comparison with null is false. Example: entries in 2019, 2022 and 2025 with a date
        /// ending in 2024 give the 2022 position.
        /// </summary>
        private sal_xxmitarbeiterstelle GetLetzteStelleFromCache(int mitarbeiter, IRange<DateTime> date)
        {
            var mitarbStellen = _stellenCache.Get(mitarbeiter);
            if (mitarbStellen == null)
            {
                return null;
            }
            return mitarbStellen
                   .Where(x => x.Stelle_Eintritt?.Year <= date.End.Year)
                   .OrderBy(x => x.Stelle_Eintritt)
                   .LastOrDefault();
        }

        /// <summary>
        /// Keyed by position key. The result comes straight from the salary cache filled by
        /// SalaerbyStellen.
        /// </summary>
        public sal_mitarbeitersalaer GetSalaer(int stellekey) => _salaerCache.Get(stellekey);

        /// <summary>
        /// A null key or -1 gives a not-found reference with an underscore separator, so a null key
        /// yields the reference with nothing after it. Any other key loads the insurer and uses the
        /// typed overload below.
        /// </summary>
        public string GetInstitutionIDRef(int? versId)
        {
            if (versId == null || versId.Value == -1)
                return $"#ID-NOT-FOUND_{versId}";

            var obj = _versicherungDao.ByPk(versId.Value);
            return GetInstitutionIDRef(obj);
        }
        /// <summary>
        /// Builds the reference string that links data to an insurer from its type and Id. Example:
        /// an AHV insurer with Id 12 gives #AHV-AVS-12. All FAK association insurers share
        /// #FAKVERB, and plain FAK insurers share it too whenever HasFakVerband is true. QST
        /// insurers use their canton's trimmed short code instead of the Id.
        /// </summary>
        public string GetInstitutionIDRef(sal_versicherungen v)
        {
            if (v == null || v.VersTyp == null)
                return $"#ID-NOT-FOUND-{v?.Id}";

            switch ((LohncodePerson)v.VersTyp)
            {
                case LohncodePerson.AHV:
                    return $"#AHV-AVS-{v.Id}";
                case LohncodePerson.VUVB:
                case LohncodePerson.ASTA:
                    return $"#UVG-LAA-{v.Id}";
                case LohncodePerson.BVG:
                case LohncodePerson.PEBVG:
                    return $"#BVG-LPP-{v.Id}";
                case LohncodePerson.KTGR:
                case LohncodePerson.ArbeitslosenKasse:
                    return $"#KTG-AMC-{v.Id}";
                case LohncodePerson.KTGRZusatzversicherung:
                case LohncodePerson.VUVBZusatzversicherung:
                    return $"#UVGZ-LAAC-{v.Id}";
                case LohncodePerson.FAKVerband:
                    return $"#FAKVERB";
                case LohncodePerson.FAK:

                    return HasFakVerband() ? $"#FAKVERB" : $"#FAK-{v.Id}";
                case LohncodePerson.QST:
                    // With no canton link, the null-conditional yields an empty interpolation and
                    // the reference is just "#".
                    return $"#{GetKanton(v.fk_kanton ?? 0)?.Kanton_kurz.SecureTrim()}";
                default:
                    return $"#ID-NOT-FOUND-{v.Id}";
            }
        }

        /// <summary>
        /// The live list is returned, not a copy, so errors added later by AddValidationError also
        /// appear in a list obtained earlier.
        /// </summary>
        public List<IXmlError> GetValidationErrors()
        {
            return _validationErrors;
        }

        public void AddValidationError(IXmlError error)
        {
            _validationErrors.Add(error);
        }

        /// <summary>
        /// Reads the distinct insurer, canton and type triples for insurers with a positive canton
        /// key and a type. Each row is cast column by column into a VersKantonMapping. The nested
        /// anonymous objects only carry the raw row through the chain of Select steps.
        /// </summary>
        private HashSet<VersKantonMapping> GetVersKantonMappings()
        {
            var data = XpoDefault.Session
                                 .ExecuteQueryWithMetadata("select distinct key_versicherung as VersicherungKey," +
                                                           "fk_kanton as KantonKey," +
                                                           "VersTyp from sal_versicherungen where fk_kanton is not null and fk_kanton > 0 and VersTyp is not null");
            var columnNames = ColumnNames(data.ResultSet[0]);
            return (from row in data.ResultSet[1].Rows
                    let VersKey = (int)row.Values[columnNames["VersicherungKey"]]
                    let KantonKey = (int)row.Values[columnNames["KantonKey"]]
                    let VersTyp = (int)row.Values[columnNames["VersTyp"]]
                    select new VersKantonMapping
                    {
                        LohncodePerson = (LohncodePerson)VersTyp,
                        VersicherungKey = VersKey,
                        KantonKey = KantonKey
                    }).ToHashSet();
        }

        /// <summary>
        /// Finds positions whose BUR location lies in a canton that has at least one insurer. It
        /// keeps positions entered in or before the start year that have no exit or exit in or after the end
        /// year. Because the insurer key is not selected, DISTINCT merges the duplicate rows of
        /// cantons with several insurers. Example: for a 2024 report, a position entered in 2020
        /// with no exit is kept, one that exited in 2023 is not.
        /// </summary>
        private HashSet<StelleKantonMapping> GetStelleKantonMappings(IRange<DateTime> date)
        {
            var data =
                XpoDefault.Session
                          .ExecuteQueryWithMetadata("select distinct sal_xxmitarbeiterstelle.Key_MaStelle as StelleKey," +
                                                    "sal_versicherungen.fk_kanton as KantonKey, " +
                                                    "sal_xxmitarbeiterstelle.fk_mitarbeiter as MitarbeiterKey, " +
                                                    "sal_xxmitarbeiterstelle.Stelle_Eintritt as Eintritt, " +
                                                    "sal_xxmitarbeiterstelle.Stelle_Austritt as Austritt, " +
                                                    "sal_burstelle.Von as 'From' from sal_xxmitarbeiterstelle " +
                                                    "inner join sal_burstelle " +
                                                    "on sal_xxmitarbeiterstelle.Key_MaStelle = sal_burstelle.fk_Stelle_Key " +
                                                    "inner join sal_bur " +
                                                    "on sal_burstelle.fk_bur = sal_bur.BUR_ID " +
                                                    "inner join sal_ortschaften " +
                                                    "on sal_bur.PLZOrt_ID = sal_ortschaften.key_plzortnr " +
                                                    "inner join sal_versicherungen " +
                                                    "on sal_ortschaften.fk_kanton = sal_versicherungen.fk_kanton " +
                                                    $"where YEAR(sal_xxmitarbeiterstelle.Stelle_Eintritt) <= {date.Start.Year} " +
                                                    "and ( sal_xxmitarbeiterstelle.Stelle_Austritt is null " +
                                                    $"or YEAR(sal_xxmitarbeiterstelle.Stelle_Austritt) >= {date.End.Year} )");
            var columnNames = ColumnNames(data.ResultSet[0]);
            return (from row in data.ResultSet[1].Rows
                    let MitarbeiterKey = (int)row.Values[columnNames["MitarbeiterKey"]]
                    let StelleKey = (int)row.Values[columnNames["StelleKey"]]
                    let KantonKey = (int)row.Values[columnNames["KantonKey"]]
                    let Eintritt = (DateTime?)row.Values[columnNames["Eintritt"]]
                    let Austritt = (DateTime?)row.Values[columnNames["Austritt"]]
                    let dateFrom = (DateTime)row.Values[columnNames["From"]]
                    select new StelleKantonMapping
                    {
                        StelleKey = StelleKey,
                        MitarbeiterKey = MitarbeiterKey,
                        Eintritt = Eintritt.GetValueOrDefault(),
                        Austritt = Austritt.GetValueOrDefault(),
                        From = dateFrom,
                        KantonKey = KantonKey
                    }).ToHashSet();
        }

        public sal_kantone GetKanton(int kantonId)
        {
            // Key 0 short-circuits to null without touching the canton cache.
            if(kantonId == 0) return null;
            return _kantonenCache.Get(kantonId);
        }

        /// <summary>
        /// returns all the Salaries for the given period (1 day is not a year-month!) - jahr.fk_pers is not part of the criteria
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<SalaryExtended> Salaries(IRange<DateTime> date)
        {
            // Runs the shared salary query for the whole period with the department, location and
            // salary-status filters from InputParams, then maps every row to SalaryExtended.
            var data = XpoDefault.Session.ExecuteQueryWithMetadata(SalaryExtendedQuery(date));
            return GetSalaryExtendedFromQuery(data);
        }

        public List<sal_xxmitarbeiterstelle> GetStellen(int mitarbeiterKey)
        {
            // An employee with no cached positions gets a new empty list, so callers can always
            // enumerate the result; a non-empty result is the cached list itself.
            var mitarbStellen = _stellenCache.Get(mitarbeiterKey);

            if (!mitarbStellen.IsNullOrEmpty())
            {
                return mitarbStellen;
            }
            return new List<sal_xxmitarbeiterstelle>();
        }

        public sal_xxmitarbeiterstelle GetLetzteStelleBisJahr(int keymitarbeiter, IRange<DateTime> date)
        {
            // Only the start year of date is passed on, so any range within one year gives the
            // same position.
            return _mitarbeiterStelleDao.GetLetzteStelleBisJahr(keymitarbeiter, date.Start.Year);
        }

        private List<sal_mitarbeiterExport> GetSelectedMitarbeiterForEAMeldung()
        {
            return _persExImportDao.GetSelectedMitarbeiterForEAMeldung();
        }

        /// <summary>
        /// Chooses the current-year or previous-year LSE cache by comparing years with InputParams,
        /// then keeps the mappings of the given employee. The result is null when the position has
        /// no mapping or when the year matches neither. Example: with a 2024 report and 2023
        /// previous year, a 2022 request logs an error and returns null.
        /// </summary>
        public List<FirmaLSEStelleMapping> GetFirmaLSEMappings(int mitKey, int stelleKey, IRange<DateTime> meldeJahr)
        {
            if (meldeJahr.SameYear(InputParams.Date))
            {
                return _stelleLseIdMapping.Get(stelleKey)
                                          ?.Where(x => x.MitarbeiterKey == mitKey)
                                          .ToList();
            }
            if (meldeJahr.SameYear(InputParams.VorJahrDate))
            {
                return _stelleLseIdMappingVorJahr.Get(stelleKey)
                                          ?.Where(x => x.MitarbeiterKey == mitKey)
                                          .ToList();
            }

            Logger.Error($"Tried to get a Stelle im Jahr {meldeJahr}, but should be either {InputParams.Date} or {InputParams.VorJahrDate}");
            return null;
        }

        public sal_mitarbeiter GetMitarbeiter(int key)
        {
            // Tries the employee cache first and queries by primary key when it gives null, so
            // employees missing from the cache are still found.
            return _mitarbeiterCache.Get(key) ?? _mitarbeiterDao.ByPK(key);
        }

        public List<sal_mitarbeiter> GetMitarbeiter(List<sal_mitarbeiterExport> selectionKeys) => _mitarbeiterDao.BySelectionKeys(selectionKeys);

        /// <summary>
        /// A null key gives null. Both XPCollections are enumerated and joined in memory on
        /// Key_Stelle, and the localized name of the first matching position definition is
        /// returned.
        /// </summary>
        public string GetStelleBezeichnung(int? mitarbeiterStelleKey)
        {
            if (mitarbeiterStelleKey == null)
                return null;

            var mitarbeiterStellen = new XPCollection<sal_xxmitarbeiterstelle>(XpoDefault.Session);
            var stellen = new XPCollection<sal_Stellen>(XpoDefault.Session);

            var query = from mitstelle in mitarbeiterStellen
                        join stelle in stellen
                            on mitstelle.FK_Stelle.Key_Stelle equals stelle.Key_Stelle
                        where mitstelle.Key_MaStelle == mitarbeiterStelleKey
                        select stelle;

            return I18nUtils.GetBezeichnung(query.FirstOrDefault());
        }

        public List<sal_versicherungen> GetVersicherungen(HashSet<int> versicherungenIds)
        {
            return _versicherungDao.ByPKs(versicherungenIds.ToList());
        }

        public List<sal_ortschaften> GetOrtschaften(List<int> keys) =>
            _plzOrtDao.ByPks(keys, true);

        /// <summary>
        /// Collects the cantons of all position-canton rows, then returns the keys of FAK or FAK
        /// association insurers in those cantons, skipping key 0. Example: positions in cantons 2
        /// and 5 with mappings (2, FAK, 11), (5, FAKVerband, 14) and (5, QST, 20) give {11, 14}.
        /// </summary>
        public HashSet<int> GetFakVersicherungen()
        {
            var kantonsIds = _stelleKantonMappings.Select(x => x.KantonKey).Distinct();

            var filter = new List<LohncodePerson>
                         {
                             LohncodePerson.FAK,
                             LohncodePerson.FAKVerband
                         };
            var query = _versKantonMappings
                        .Where(x => kantonsIds.Contains(x.KantonKey)
                                    && x.VersicherungKey != 0
                                    && filter.Contains(x.LohncodePerson))
                        .Select(x => x.VersicherungKey);
            return query.ToHashSet();
        }

        /// <summary>
        /// mainly for QST it uses dynamic Kanton to create the Hashset
        /// </summary>
        /// <returns></returns>
        public HashSet<int> GetQstVersicherungen()
        {
            // Selects the QST insurers of every canton that occurs in QST code history rows of
            // payroll runs in the report period, where a year row exists for the same run and
            // employee. Year and month are bounded separately, as in GetQstRelevantMitarbeiter.
            var data = XpoDefault.Session.ExecuteQueryWithMetadata("select distinct key_versicherung from sal_versicherungen where FK_Kanton in (" +
                                                                   "select distinct(fk_kanton) " +
                                                                   "from sal_firmaLohnlaeufe  " +
                                                                   "  left join sal_mitarbQstCodeHist  on sal_firmaLohnlaeufe.key_Lohnlauf = sal_mitarbQstCodeHist.fk_lohnlauf " +
                                                                   "    and sal_mitarbQstCodeHist.fk_qst > 0  " +
                                                                   "  inner join sal_jahr  " +
                                                                   "    inner join sal_lohnarten  on sal_jahr.FK_Lohnart = sal_lohnarten.Key_Lohnart  " +
                                                                   "    on sal_mitarbQstCodeHist.fk_lohnlauf = sal_jahr.fk_lohnlauf  and sal_mitarbQstCodeHist.FK_Mitarbeiter = sal_jahr.FK_Pers " +
                                                                   "    and sal_mitarbQstCodeHist.fk_qst > 0 " +
                                                                   "  WHERE " +
                                                                   $"  YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) <= {InputParams.Date.End.Year} " +
                                                                   $"  and YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) >= {InputParams.Date.Start.Year} " +
                                                                   $"  and MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) <= {InputParams.Date.End.Month} " +
                                                                   $"  and MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) >= {InputParams.Date.Start.Month} " +
                                                                   "   and Key_Jahr is not null )" +
                                                                   $"and VersTyp = {(int)LohncodePerson.QST} ");

            var columnNames = ColumnNames(data.ResultSet[0]);
            var keyVers = new HashSet<int>();
            foreach (var row in data.ResultSet[1].Rows)
            {
                // Each row holds one distinct insurer key, and the HashSet keeps every key once.
                keyVers.Add((int)row.Values[columnNames["key_versicherung"]]);
            }

            return keyVers;
        }

        /// <summary>
        /// Builds the salary SQL: one row per year row dated in the period, per insurer
        /// coordination row (left join, so rows without one appear once with null insurer columns),
        /// joined to wage type, position, location, wage code history and wage statement flags. The
        /// correlated subquery ties each row to the BUR assignment with the latest Von on or before
        /// the row's date. Example: a position moved to a new BUR location on 1 Jul, so a row dated
        /// 15 Aug uses the new location and one dated 15 Jun uses the old one.
        /// </summary>
        private string SalaryExtendedQuery(IRange<DateTime> date)
        {
            var salaryExtendedQuery = $"select sal_jahrberkoord.VersTyp,sal_jahrberkoord.VersCtrl,"
                                      + $"sal_lohncodeHist.Von,sal_lohncodeHist.Bis,"
                                      + $"sal_xxmitarbeiterstelle.austrittaufheben as IsNachzahlungNachAustritt,"
                                      + $"sal_jahr.Key_Jahr as KeyJahr,sal_jahr.Einheit as Einheit, "
                                      + $"sal_jahr.FK_Pers as MitarbeiterKey,sal_jahr.FK_PersStelle as StelleKey,"
                                      + $"sal_jahr.Betrag as Betrag,sal_jahr.Fixiert as Fixiert,"
                                      + $"sal_jahr.FK_LohnLauf as LohnlaufKey,"
                                      + $"sal_jahr.datum as Abrechnungsdatum,"
                                      + $"sal_jahr.fk_vorerfassung as VorerfassungsKey, sal_jahr.Ansatz, "
                                      + $"sal_xxmitarbeiterstelle.Stelle_Eintritt as Stelle_Eintritt,"
                                      + $"sal_xxmitarbeiterstelle.Stelle_Austritt as Stelle_Austritt,"
                                      + $"sal_jahrberkoord.key_jahrberkoor as KeyJahrBerKoord,"
                                      + $"sal_jahrberkoord.fk_vers as VersicherungKey,"
                                      + $"sal_jahrberkoord.IsUeberschuss as Ueberschuss,"
                                      + $"sal_jahrberkoord.Lohncode as Lohncode,"
                                      + $"sal_lohnarten.Key_Lohnart as KeyLohnart,"
                                      + $"sal_lohnarten.TypJahresAuswertung as TypJahresAuswertung,"
                                      + $"sal_lohnarten.StatistikKuerzel as StatistikKuerzel, "
                                      + $"sal_lohnarten.bezeichnung0, sal_lohnarten.bezeichnung1, sal_lohnarten.bezeichnung2, sal_lohnarten.bezeichnung3, "
                                      + $"sal_lohnarten.QSTDetail, sal_lohnarten.QSTKorr, "
                                      + $"sal_lauweis_loa.LA_1, sal_lauweis_loa.LA_21, sal_lauweis_loa.LA_22, sal_lauweis_loa.LA_23, sal_lauweis_loa.LA_3, sal_lauweis_loa.LA_4, sal_lauweis_loa.LA_5, sal_lauweis_loa.LA_6, sal_lauweis_loa.LA_7, sal_lauweis_loa.LA_8, sal_lauweis_loa.LA_9, sal_lauweis_loa.LA_101, sal_lauweis_loa.LA_102, sal_lauweis_loa.LA_11, sal_lauweis_loa.LA_12, sal_lauweis_loa.LA_1311, sal_lauweis_loa.LA_1312, sal_lauweis_loa.LA_1321, sal_lauweis_loa.LA_1322, sal_lauweis_loa.LA_1323, sal_lauweis_loa.LA_133, "
                                      + $"sal_lauweis_loa.bemerkung, "
                                      + $"sal_lauweis_loa.LA_14, sal_lauweis_loa.LA_15, sal_lauweis_loa.LA_14_Bezeichnung0, sal_lauweis_loa.LA_14_Bezeichnung1, sal_lauweis_loa.LA_14_Bezeichnung2, sal_lauweis_loa.LA_14_Bezeichnung3, sal_lauweis_loa.LA_15_Bezeichnung0, sal_lauweis_loa.LA_15_Bezeichnung1, sal_lauweis_loa.LA_15_Bezeichnung2, sal_lauweis_loa.LA_15_Bezeichnung3"
                                      + $" from sal_jahr "
                                      + $"left outer join sal_jahrberkoord on sal_jahr.Key_Jahr = sal_jahrberkoord.fk_jahr "
                                      + $"inner join sal_lohnarten on sal_jahr.FK_Lohnart = sal_lohnarten.Key_Lohnart "
                                      + $"inner join sal_xxmitarbeiterstelle on sal_jahr.FK_PersStelle = sal_xxmitarbeiterstelle.Key_MaStelle "
                                      + "inner join sal_burstelle " +
                                      "on sal_xxmitarbeiterstelle.Key_MaStelle = sal_burstelle.fk_Stelle_Key " +
                                      "inner join sal_bur " +
                                      "on sal_burstelle.fk_bur = sal_bur.BUR_ID " +
                                      "inner join sal_ortschaften " +
                                      "on sal_bur.PLZOrt_ID = sal_ortschaften.key_plzortnr " +
                                      $"left outer join sal_lohncodeHist on sal_jahrberkoord.fk_lchist = sal_lohncodeHist.key_lohncodeHist " +
                                      $"left outer join sal_lauweis_loa on sal_lauweis_loa.fk_loa = sal_jahr.FK_Lohnart " +
                                      $"where YEAR(sal_jahr.datum) <= {date.End.Year} " +
                                      $"and YEAR(sal_jahr.datum) >= {date.Start.Year} " +
                                      $"and MONTH(sal_jahr.datum) <= {date.End.Month} " +
                                      $"and MONTH(sal_jahr.datum) >= {date.Start.Month} " +
                                      " AND sal_burstelle.BURStell_ID =  ( " +
                                      "	select top 1 BURStell_ID from sal_burstelle " +
                                      "	WHERE fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle " +
                                      "  AND sal_burstelle.Von <= sal_jahr.datum " +
                                      "	ORDER BY sal_burstelle.Von DESC " +
                                      " )";

            // Each optional filter from InputParams is appended only when set; null means no
            // restriction on that column.
            if (InputParams.AbteilungKey != null)
            {
                salaryExtendedQuery += $"and sal_xxmitarbeiterstelle.FK_Abteilung = {InputParams.AbteilungKey.Value} ";
            }

            if (InputParams.PlzOrtKey != null)
            {
                salaryExtendedQuery += $"and sal_ortschaften.key_plzortnr = {InputParams.PlzOrtKey.Value} ";
            }

            if (InputParams.LohnstatusNr != null)
            {
                salaryExtendedQuery += $"and sal_xxmitarbeiterstelle.FK_Lohnstatus = {InputParams.LohnstatusNr.Value} ";
            }

            return salaryExtendedQuery;
        }

        /// <summary>
        /// Reuses the salary query with the period of date and narrows it to this employee. It
        /// keeps only positions that were left during the previous year and equal the employee's
        /// last position up to that year. Example: for date in 2024 it returns the 2024 rows booked
        /// on a position that ended in 2023.
        /// </summary>
        public List<SalaryExtended> GetSalariesFromLastYear(int mitarbeiterPk, IRange<DateTime> date)
        {
            var vorJahr = date.PrevYear();
            var letzterStelleFromMitarbeiter = GetLetzteStelleBisJahr(mitarbeiterPk, vorJahr);

            var data = XpoDefault.Session.ExecuteQueryWithMetadata(SalaryExtendedQuery(date) +
                                                                        $"and sal_jahr.FK_Pers = {mitarbeiterPk} " +
                                                                        $"and sal_xxmitarbeiterstelle.Stelle_Austritt is not null " +
                                                                        $"and YEAR(sal_xxmitarbeiterstelle.Stelle_Austritt) = {vorJahr.Start.Year} " +
                                                                        $"and sal_jahr.FK_PersStelle  = {letzterStelleFromMitarbeiter.Key_MaStelle} ");

            return GetSalaryExtendedFromQuery(data);
        }

        private List<SalaryExtended> GetSalaryExtendedFromQuery(DevExpress.Xpo.DB.SelectedData data)
        {
            // Every value below is read through this name-to-index map, so each alias in
            // SalaryExtendedQuery must match the key used here.
            var columnNames = ColumnNames(data.ResultSet[0]);

            var temp = new List<SalaryExtended>();
            foreach (var row in data.ResultSet[1].Rows)
            {
                var keyJahr = (int)row.Values[columnNames["KeyJahr"]];
                var mitarbeiterKey = (int)row.Values[columnNames["MitarbeiterKey"]];
                // Looks up the employee for every row, through the cache where possible, because
                // the gender is needed per salary.
                var mitarbeiter = GetMitarbeiter(mitarbeiterKey);
                // Convert.ToBoolean turns a database null into false, so a missing flag reads as
                // false.
                var isNachzahlungNachAustritt = Convert.ToBoolean(row.Values[columnNames["IsNachzahlungNachAustritt"]]);
                var stelleKey = (int)row.Values[columnNames["StelleKey"]];
                // Direct casts to non-nullable types (Betrag, KeyLohnart, QSTKorr,
                // VorerfassungsKey, Ansatz) throw on a database null, so these columns must always
                // be filled.
                var betrag = (double)row.Values[columnNames["Betrag"]];
                var fixiert = Convert.ToInt32(row.Values[columnNames["Fixiert"]]) == 1;
                var lohnlaufKey = (int)row.Values[columnNames["LohnlaufKey"]];
                var abrechnungsDatum = (DateTime)row.Values[columnNames["Abrechnungsdatum"]];
                var from = (DateTime?)row.Values[columnNames["Von"]];
                var to = (DateTime?)row.Values[columnNames["Bis"]];
                var stellenEintritt = (DateTime?)row.Values[columnNames["Stelle_Eintritt"]];
                var stellenAustritt = (DateTime?)row.Values[columnNames["Stelle_Austritt"]];
                // These columns come from the left-joined coordination table and are null for year
                // rows without a coordination, hence the nullable casts.
                var keyJahrBerKoord = (int?)row.Values[columnNames["KeyJahrBerKoord"]];
                var versicherungKey = (int?)row.Values[columnNames["VersicherungKey"]];
                var ueberschuss = Convert.ToBoolean(row.Values[columnNames["Ueberschuss"]]);
                var lohncode = ((string)row.Values[columnNames["Lohncode"]]).SecureTrim();
                var keyLohnart = (int)row.Values[columnNames["KeyLohnart"]];
                var typJahresAuswertung = (TypJahresAuswertung)Convert.ToInt32(row.Values[columnNames["TypJahresAuswertung"]]);
                var statistikKuerzel = ((string)row.Values[columnNames["StatistikKuerzel"]]).SecureTrim();
                // An employee whose gender cannot be converted is reported with the M1 value.
                var gender = TypeConverters.ConvertGender(mitarbeiter) ?? Obbenix.Payroll.Swissdec.Sex.M1;
                var einheit = (double?)row.Values[columnNames["Einheit"]];
                var loaBezeichnung0 = ((string)row.Values[columnNames["bezeichnung0"]]).SecureTrim();
                var loaBezeichnung1 = ((string)row.Values[columnNames["bezeichnung1"]]).SecureTrim();
                var loaBezeichnung2 = ((string)row.Values[columnNames["bezeichnung2"]]).SecureTrim();
                var loaBezeichnung3 = ((string)row.Values[columnNames["bezeichnung3"]]).SecureTrim();
                var qstDetail = ((string)row.Values[columnNames["QSTDetail"]]).SecureTrim();
                var qstKorr = (int)row.Values[columnNames["QSTKorr"]];
                var vorerfassungKey = (int)row.Values[columnNames["VorerfassungsKey"]];
                var ansatz = (double)row.Values[columnNames["Ansatz"]];


                temp.Add(new SalaryExtended
                         {
                             IsNachzahlungNachAustritt = isNachzahlungNachAustritt,
                             KeyJahr = keyJahr,
                             MitarbeiterKey = mitarbeiterKey,
                             StelleKey = stelleKey,
                             Betrag = betrag,
                             Fixiert = fixiert,
                             Lohnlauf = new Models.Lohnlauf { Id = lohnlaufKey, AbrechnungsDatum = abrechnungsDatum },
                             From = from,
                             To = to,
                             StellenEintritt = stellenEintritt,
                             StellenAustritt = stellenAustritt,
                             KeyJahrBerKoord = keyJahrBerKoord,
                             VersicherungKey = versicherungKey,
                             Überschuss = ueberschuss,
                             Lohncode = lohncode,
                             KeyLohnart = keyLohnart,
                             TypJahresAuswertung = typJahresAuswertung,
                             StatistikKuerzel = statistikKuerzel,
                             MitarbeiterGender = gender,
                             Einheit = einheit,
                             LoaBezeichnung0 = loaBezeichnung0,
                             LoaBezeichnung1 = loaBezeichnung1,
                             LoaBezeichnung2 = loaBezeichnung2,
                             LoaBezeichnung3 = loaBezeichnung3,
                             QstDetail = qstDetail,
                             QstKorr = qstKorr,
                             VorerfassungKey = vorerfassungKey,
                             Ansatz = ansatz,
                             LohnausweisAttributes = new Models.LohnausweisAttributes
                                                     {
                                                         LA_1 = row.Values[columnNames["LA_1"]].ToBoolean(),
                                                         LA_21 = row.Values[columnNames["LA_21"]].ToBoolean(),
                                                         LA_22 = row.Values[columnNames["LA_22"]].ToBoolean(),
                                                         LA_23 = row.Values[columnNames["LA_23"]].ToBoolean(),
                                                         LA_3 = row.Values[columnNames["LA_3"]].ToBoolean(),
                                                         LA_4 = row.Values[columnNames["LA_4"]].ToBoolean(),
                                                         LA_5 = row.Values[columnNames["LA_5"]].ToBoolean(),
                                                         LA_6 = row.Values[columnNames["LA_6"]].ToBoolean(),
                                                         LA_7 = row.Values[columnNames["LA_7"]].ToBoolean(),
                                                         LA_8 = row.Values[columnNames["LA_8"]].ToBoolean(),
                                                         LA_9 = row.Values[columnNames["LA_9"]].ToBoolean(),
                                                         LA_101 = row.Values[columnNames["LA_101"]].ToBoolean(),
                                                         LA_102 = row.Values[columnNames["LA_102"]].ToBoolean(),
                                                         LA_11 = row.Values[columnNames["LA_11"]].ToBoolean(),
                                                         LA_12 = row.Values[columnNames["LA_12"]].ToBoolean(),
                                                         LA_1311 = row.Values[columnNames["LA_1311"]].ToBoolean(),
                                                         LA_1312 = row.Values[columnNames["LA_1312"]].ToBoolean(),
                                                         LA_1321 = row.Values[columnNames["LA_1321"]].ToBoolean(),
                                                         LA_1322 = row.Values[columnNames["LA_1322"]].ToBoolean(),
                                                         LA_1323 = row.Values[columnNames["LA_1323"]].ToBoolean(),
                                                         LA_133 = row.Values[columnNames["LA_133"]].ToBoolean(),
                                                         Bemerkung = ((string)row.Values[columnNames["bemerkung"]]).SecureTrim(),
                                                         LA_14 = row.Values[columnNames["LA_14"]].ToBoolean(),
                                                         LA_15 = row.Values[columnNames["LA_15"]].ToBoolean(),
                                                         LA_15_Bezeichnung0 = ((string)row.Values[columnNames["LA_15_Bezeichnung0"]]).SecureTrim(),
                                                         LA_15_Bezeichnung1 = ((string)row.Values[columnNames["LA_15_Bezeichnung1"]]).SecureTrim(),
                                                         LA_15_Bezeichnung2 = ((string)row.Values[columnNames["LA_15_Bezeichnung2"]]).SecureTrim(),
                                                         LA_15_Bezeichnung3 = ((string)row.Values[columnNames["LA_15_Bezeichnung3"]]).SecureTrim(),
                                                         LA_14_Bezeichnung0 = ((string)row.Values[columnNames["LA_14_Bezeichnung0"]]).SecureTrim(),
                                                         LA_14_Bezeichnung1 = ((string)row.Values[columnNames["LA_14_Bezeichnung1"]]).SecureTrim(),
                                                         LA_14_Bezeichnung2 = ((string)row.Values[columnNames["LA_14_Bezeichnung2"]]).SecureTrim(),
                                                         LA_14_Bezeichnung3 = ((string)row.Values[columnNames["LA_14_Bezeichnung3"]]).SecureTrim()
                                                     },
                         });
            }

            return temp;
        }


        /// <summary>
        /// Returns the position's mapping whose Von–Bis range contains the salary's accounting
        /// date, choosing the FAK association type or the plain FAK type by _useFakVerband. The
        /// result is null when the position has no mappings or none covers the date.
        /// SingleOrDefault throws if two mappings of that type cover the same date.
        /// </summary>
        public BurstelleMapping FindFAKMapping(SalaryExtended salary, IRange<DateTime> date)
        {
            var stelleMappings = _fakBurstelleStelleMappings.Get(salary.StelleKey);

            BurstelleMapping result = null;
            if (_useFakVerband)
            {
                result = stelleMappings?.SingleOrDefault(x => salary.Abrechnungsdatum.InRange(x.Von, x.Bis)
                                                              && (int)LohncodePerson.FAKVerband == x.VersicherungTyp);
            }
            else
            {

                result = stelleMappings?.SingleOrDefault(x => salary.Abrechnungsdatum.InRange(x.Von, x.Bis)
                                                              && (int)LohncodePerson.FAK == x.VersicherungTyp);
            }

            return result;
        }

        /// <summary>
        /// Reads every BUR assignment whose Von lies in or before the end year, paired with each
        /// FAK or FAK association insurer of the assignment's canton, ordered by Von. The rows are
        /// grouped by position. Within each position, FAK and FAK association mappings are chained
        /// separately by FillBisField, so ranges of one type follow each other without overlap.
        /// </summary>
        private Dictionary<int, List<BurstelleMapping>> LoadFakBurstelleStelleMappings(IRange<DateTime> date)
        {
            var data =
                XpoDefault.Session
                          .ExecuteQueryWithMetadata("select sal_versicherungen.VersTyp as VersTyp," +
                                                    "sal_versicherungen.key_versicherung as VersicherungKey," +
                                                    "sal_burstelle.BURStell_ID as BurstelleKey," +
                                                    "sal_bur.BUR_ID  as BurKey," +
                                                    "sal_burstelle.Von as Von," +
                                                    "sal_bur.Stunden as Stunden," +
                                                    "sal_bur.Lektionen as Lektionen," +
                                                    "sal_ortschaften.fk_kanton as KantonKey," +
                                                    "sal_burstelle.fk_Stelle_Key as StelleKey  from sal_burstelle " +
                                                    "inner join sal_bur on sal_burstelle.fk_bur = sal_bur.BUR_ID " +
                                                    "inner join sal_ortschaften on sal_bur.PLZOrt_ID = sal_ortschaften.key_plzortnr " +
                                                    "inner join sal_versicherungen on sal_versicherungen.fk_kanton = sal_ortschaften.fk_kanton " +
                                                    $"where YEAR(sal_burstelle.Von) <= {date.End.Year} " +
                                                    $"and sal_versicherungen.VersTyp in ({(int)LohncodePerson.FAK},{(int)LohncodePerson.FAKVerband})" +
                                                    "order by sal_burstelle.Von");
            var columnNames = ColumnNames(data.ResultSet[0]);
            // Stunden and Lektionen are cast to non-nullable double, so those BUR columns must not
            // be null.
            var mappings = (from row in data.ResultSet[1].Rows
                            let VersTyp = (int)row.Values[columnNames["VersTyp"]]
                            let VersicherungKey = (int)row.Values[columnNames["VersicherungKey"]]
                            let BurstelleKey = (int)row.Values[columnNames["BurstelleKey"]]
                            let BurKey = (int)row.Values[columnNames["BurKey"]]
                            let Von = (DateTime)row.Values[columnNames["Von"]]
                            let Stunden = (double)row.Values[columnNames["Stunden"]]
                            let Lektionen = (double)row.Values[columnNames["Lektionen"]]
                            let KantonKey = (int)row.Values[columnNames["KantonKey"]]
                            let StelleKey = (int)row.Values[columnNames["StelleKey"]]
                            select new BurstelleMapping
                            {
                                Von = Von,
                                StelleKey = StelleKey,
                                KantonKey = KantonKey,
                                BurKey = BurKey,
                                BurstelleKey = BurstelleKey,
                                Lektionen = Lektionen,
                                Stunden = Stunden,
                                VersicherungKey = VersicherungKey,
                                VersicherungTyp = VersTyp
                            }).ToList();

            var grouped = mappings
                          .GroupBy(x => x.StelleKey)
                          .ToDictionary(g => g.Key, g => g.ToList());

            foreach (var keyValuePair in grouped)
            {
                // A single mapping of a type keeps its Bis unchanged. Two or more are sorted by
                // Von and chained. Example: FAK mappings from 2020-01-01 and 2023-04-01 give the
                // first a Bis of 2023-03-31 and leave the second open.
                var fakRelevant = keyValuePair.Value.Where(x => (int)LohncodePerson.FAK == x.VersicherungTyp).ToList();
                if (fakRelevant.Count > 1)
                {
                    FillBisField(fakRelevant.OrderBy(x => x.Von).ToList());
                }
                var fakVerbands = keyValuePair.Value.Where(x => (int)LohncodePerson.FAKVerband == x.VersicherungTyp).ToList();
                if (fakVerbands.Count > 1)
                {
                    FillBisField(fakVerbands.OrderBy(x => x.Von).ToList());
                }
            }

            return grouped;
        }
        /// <summary>
        /// Falls back to the model stored under key -1 when the position has no model of its own.
        /// </summary>
        public LohnausweisModel GetNLAByStelleOrDefault(int stellKey)
        {
            var firstOrDefault = _stelleNlaMappings.Get(stellKey);
            return firstOrDefault ?? _stelleNlaMappings.GetCache()[-1];
        }
        /// <summary>
        /// Groups the wage statement models by position key. SingleOrDefault throws when one
        /// position has more than one model.
        /// </summary>
        private Dictionary<int, LohnausweisModel> LoadStelleNlaMappings()
        {
            var result = _nla2Dao.GetModels();

            return result.GroupBy(x => x.MitarbeiterStelleKey)
                  .ToDictionary(g => g.Key,
                                g => g.SingleOrDefault());
        }
        /// <summary>
        /// Expects the list sorted by Von ascending. Each mapping's Bis becomes the day before the
        /// next mapping's Von, and the last mapping is left as it is. The mappings are changed in
        /// place, so the change shows in the grouped dictionary that holds the same objects.
        /// </summary>
        private static void FillBisField(IReadOnlyList<BurstelleMapping> input)
        {
            for (var index = 0; index < input.Count(); index++)
            {
                if (index < input.Count - 1)
                {
                    //go to next
                    input[index].Bis = input[index + 1].Von.AddDays(-1);
                    Logger.Debug($"Added Bis as {input[index].Bis} for {input[index].BurstelleKey}");
                }
            }
        }


        /// <summary>
        /// Each row of ResultSet[0] describes one result column, with the column name in Values[0];
        /// its position becomes that column's index in the data rows. Lookups are exact, so
        /// unaliased columns such as Ansatz or Von are found by their plain name. A repeated column
        /// name makes Add throw.
        /// </summary>
        private static Dictionary<string, int> ColumnNames(DevExpress.Xpo.DB.SelectStatementResult data)
        {
            var dictionary = new Dictionary<string, int>();
            for (var i = 0; i < data.Rows.Length; i++)
            {
                var columnName = (string)data.Rows[i].Values[0];
                dictionary.Add(columnName, i);
            }

            return dictionary;
        }

        public sal_burstelle GetBURstelle(int stelleKey, IRange<DateTime> date)
        {
            // Returns the last BUR assignment of the position for the start year of date.
            return BURStelle.GetLetzteBurStelle(stelleKey, date.Start.Year);
        }

        /// <summary>
        /// Gathers the BUR assignments found for the date across all of the employee's cached
        /// positions and returns the one with the latest Von. When none is found, it falls back to
        /// the last BUR assignment, in the previous report year, of the employee's last position up
        /// to that year.
        /// </summary>
        public sal_burstelle FindBurStelle(int mitarbeiterKey, DateTime date)
        {
            var burstellen = new List<sal_burstelle>();
            foreach (var mitarbeiterstelle in GetStellen(mitarbeiterKey))
            {
                burstellen.AddRange(BURStelle.FindBurStellen(mitarbeiterstelle.Key_MaStelle, date));
            }
            

            var burstelle = burstellen.OrderBy(x => x.Von).LastOrDefault();
            
            if (burstelle == null)
            {
                burstelle = BURStelle.GetLetzteBurStelle(GetLetzteStelleBisJahr(mitarbeiterKey,InputParams.VorJahrDate).Key_MaStelle,
                                                         InputParams.VorJahrDate.End.Year);
            }
           
            return burstelle;
        }


        public QstData GetQstData(int mitarbeiter)
        {
            // Reading this cache runs the QstData loader built in the constructor, which covers
            // every employee returned by MitarbeiterZuMelden.
            return _qstData.Get(mitarbeiter);
        }

        public sal_ortschaften GetOrtschaft(int key) => _plzOrtDao.ByPk(key, true);

        /// <summary>
        /// One cache lookup per key, in input order, with repeated keys looked up again.
        /// </summary>
        public List<sal_kantone> GetKantonen(IEnumerable<int> keys)
            => keys.Select(key => _kantonenCache.Get(key)).ToList();

        public string GetQstCountry(sal_mitarbeiter mitarbeiter)
        {
            // A missing QST country gives null; otherwise the trimmed nationality short code is
            // returned. The overload below does the same for a history row.
            return mitarbeiter.QSTLand == null ? null : _nationalitäten.Get(mitarbeiter.QSTLand.Value).kuerzel.SecureTrim();
        }

        public string GetQstCountry(sal_mitarbeiter_h mitarbeiter)
        {
            return mitarbeiter.QSTLand == null ? null : _nationalitäten.Get(mitarbeiter.QSTLand.Value).kuerzel.SecureTrim();
        }

        /// <summary>
        /// Results are memoized per employee and start year only. After a call for January–March
        /// 2024, a call for April–June 2024 for the same employee returns the January–March list.
        /// </summary>
        public List<QstSalaryExtended> GetQstSalaries(int mitarbeiterKey, IRange<DateTime> date)
        {
            var salaryKey = new QstSalaryKey(mitarbeiterKey, date.Start.Year);
            if (_qstSalaryData.TryGetValue(salaryKey, out var cached))
            {
                return cached;
            }

            var whereclause = QstSalariesQuery(date, mitarbeiterKey);

            var data = XpoDefault.Session.ExecuteQueryWithMetadata(whereclause);
            var qstSalaryExtendedFromQuery = GetQstSalaryExtendedFromQuery(data, mitarbeiterKey);
            _qstSalaryData.Add(salaryKey, qstSalaryExtendedFromQuery);
            return qstSalaryExtendedFromQuery;
        }

        /// <summary>
        /// Turns each row of the QST salary query into one QstSalaryExtended with its payroll run.
        /// It then attaches a code history (real or built from the last earlier entry), year row
        /// details or a fallback position, and any mutation or correction found on the row.
        /// Finally, it adds mutation copies for built histories and removes rows left without
        /// usable code history.
        /// </summary>
        private List<QstSalaryExtended> GetQstSalaryExtendedFromQuery(DevExpress.Xpo.DB.SelectedData data, int mitarbeiterKey)
        {
            var result = new List<QstSalaryExtended>();
            // A null result or result set gives an empty list without touching the columns.
            if (data?.ResultSet == null)
            {
                Logger.Debug("==> No QST Data found ");
                return result;
            }
            Logger.Debug($"==> Getting QST Salaries for Mitarbeiter {mitarbeiterKey}");
            var columnNames = ColumnNames(data.ResultSet[0]);
            foreach (var row in data.ResultSet[1].Rows)
            {

                var extended = new QstSalaryExtended
                               {
                                   MitarbeiterKey = mitarbeiterKey,
                                   Lohnlauf = new Models.Lohnlauf
                                              {
                                                  Id = (int)row.Values[columnNames["LLKey"]],
                                                  AbrechnungsDatum = (DateTime)row.Values[columnNames["Abrechnungsdatum"]],
                                                  SortKey = (int)row.Values[columnNames["LLSortKey"]],
                                              },
                               };

                //CodeHistory
                if (row.Values[columnNames["QstCodeHistKey"]] != null)
                {
                    // A code history row of this payroll run was joined, so it is copied as is
                    // with its positive Id.
                    extended.QstCodeHistory = new QstCodeHistory
                                              {
                                                  QstCode = (string)row.Values[columnNames["QstCode"]],

                                                  Sonderfall = (int)row.Values[columnNames["QstSonderfall"]],
                                                  Id = (int)row.Values[columnNames["QstCodeHistKey"]],
                                                  KantonKey = (int?)row.Values[columnNames["QstCodeHistKantonKey"]],
                                                  Kinder = (int)row.Values[columnNames["QstCodeHistKinder"]],
                                                  MitarbeiterKey = (int)row.Values[columnNames["MitarbeiterKey"]],
                                                  NachzahlungAlsKorr = Convert.ToBoolean(row.Values[columnNames["NachzahlungAlsKorr"]])
                                              };
                }
                else
                {
                    var date = (DateTime)row.Values[columnNames["Abrechnungsdatum"]];
                    Logger.Debug($"No QstCodeHistory found for Mitarbeiter {mitarbeiterKey} and Lohnlaufdatum {date:yyyy-MM-dd}");
                    
                    // No code history row was joined for this run, so the last entry before the
                    // period end is used instead. It carries a negated Id, or is null when none
                    // exists.
                    extended.QstCodeHistory = CreateHistoryFromLastEntry(mitarbeiterKey, InputParams.Date.End);

                }

                //JB
                if (row.Values[columnNames["KeyJahr"]] != null)
                {
                    // A year row was joined, so the amount, the position and the wage type all
                    // come from the same row.
                    extended.JahresBerechnung = new JahresBerechnung
                                                {
                                                    Ansatz = (double)row.Values[columnNames["Ansatz"]],
                                                    Betrag = (double)row.Values[columnNames["Betrag"]],
                                                    VorerfassungKey = (int)row.Values[columnNames["VorerfassungsKey"]],
                                                    Einheit = (double?)row.Values[columnNames["Einheit"]],
                                                    Fixiert = Convert.ToInt32(row.Values[columnNames["Fixiert"]]) == 1,
                                                    Id = (int)row.Values[columnNames["KeyJahr"]],
                                                };

                    extended.Stelle = new Models.Stelle
                                       {
                                           Id = (int)row.Values[columnNames["StelleKey"]],
                                           Eintritt = (DateTime)row.Values[columnNames["Stelle_Eintritt"]],
                                           Austritt = (DateTime?)row.Values[columnNames["Stelle_Austritt"]],
                                       };

                    extended.Lohnart = new Models.Lohnart
                                        {
                                            TypJahresAuswertung = (TypJahresAuswertung?)(int?)row.Values[columnNames["TypJahresAuswertung"]],
                                            StatistikKuerzel = (string)row.Values[columnNames["StatistikKuerzel"]],
                                            QstDetail = (string)row.Values[columnNames["QSTDetail"]],
                                            QstKorr = (int)row.Values[columnNames["QSTKorr"]],
                                            Id = (int)row.Values[columnNames["KeyLohnart"]],
                                        };
                }
                else
                {
                    var date = (DateTime)row.Values[columnNames["Abrechnungsdatum"]];
                    // Without a year row, the position is the last one entered up to this run's
                    // date, and its entry date falls back to the period start when it is missing.
                    var stelle = GetLetzteStelle(mitarbeiterKey, 
                                                 new Range<DateTime>
                                                 {
                                                     Start = InputParams.Date.Start,
                                                     End = date
                                                 });
                    extended.Stelle = new Models.Stelle
                                      {
                                          Id = stelle.Key_MaStelle,
                                          Eintritt = stelle.Stelle_Eintritt ?? InputParams.Date.Start,
                                          Austritt = stelle.Stelle_Austritt,
                                      };
                }



                //Mutation
                if (row.Values[columnNames["MutationsId"]] != null)
                {
                    // The joined mutation of this run is copied. Typ, Grund, Gesendet and Gültig
                    // ab are cast to non-nullable types and must be filled whenever a mutation
                    // exists.
                    extended.Mutation = new QstMutation
                                        {
                                            Id = (int)row.Values[columnNames["MutationsId"]],

                                            //elmTyp z.B. An- oder Abmeldung
                                            Typ = (int)row.Values[columnNames["MutationTyp"]],

                                            //elmTyp Grund
                                            Grund = (int)row.Values[columnNames["MutationGrund"]],
                                            Kanton = (string)row.Values[columnNames["MutationKanton"]],
                                            Gesendet = (bool)row.Values[columnNames["MutationGesendet"]],

                                            //elmtyp lstOrt
                                            Ort = (int?)row.Values[columnNames["MutationsOrt"]],

                                            //elmTyp Gültig ab
                                            GültigAb = (DateTime)row.Values[columnNames["MutationAb"]],
                                        };
                }

                if (row.Values[columnNames["QstCorrKey"]] != null)
                {
                    // A correction without a canton or without a new QST code stops the whole
                    // report with a ManagedException. The message names the correction Id and the
                    // employee's number and name.
                    var mitarbeiter = GetMitarbeiter(extended.MitarbeiterKey);
                    var id = row.Values[columnNames["QstCorrKey"]];
                    if (row.Values[columnNames["QstCorrKanton"]] == null)
                    {
                        throw new ManagedException($"Kein Kanton gesetzt in QST-Korrektur {id} für Mitarbeiter {mitarbeiter.PersNr.SecureTrim()} -{mitarbeiter.Name.SecureTrim()}, {mitarbeiter.Vorname.SecureTrim()} ");
                    }

                    if (string.IsNullOrEmpty((string)row.Values[columnNames["QstCorrCodeNew"]]))
                    {
                        throw new ManagedException($"Kein QST-Code gesetzt in QST-Korrektur {id} für Mitarbeiter {mitarbeiter.PersNr.SecureTrim()} -{mitarbeiter.Name.SecureTrim()}, {mitarbeiter.Vorname.SecureTrim()} ");
                    }

                    extended.QstCorrection = new QstCorrection
                                             {
                                                 QstCode = new BaseValueChange<string>
                                                           {
                                                               NewValue = (string)row.Values[columnNames["QstCorrCodeNew"]],
                                                               OldValue = (string)row.Values[columnNames["QstCorrCodeOld"]]
                                                           },
                                                 Lohnlauf = new Models.Lohnlauf
                                                            {
                                                                Id = (int)row.Values[columnNames["QstCorrLL"]],
                                                                AbrechnungsDatum = _lohnlaufMappings.Get((int)row.Values[columnNames["QstCorrLL"]])
                                                            },
                                                 KantonKey = (int)row.Values[columnNames["QstCorrKanton"]],
                                                 Id = (int)row.Values[columnNames["QstCorrKey"]],
                                                 Kinder = new BaseValueChange<int>
                                                          {
                                                              NewValue = (int)row.Values[columnNames["QstCorrKinderNew"]],
                                                              OldValue = (int)row.Values[columnNames["QstCorrKinderOld"]],
                                                          },
                                                 BetrifftLohnlauf = new Models.Lohnlauf
                                                                    {
                                                                        Id = (int)row.Values[columnNames["QstCorrBetrifftLL"]],
                                                                        AbrechnungsDatum = _lohnlaufMappings.Get((int)row.Values[columnNames["QstCorrBetrifftLL"]])
                                                                    },
                                                 VonKstV = (bool)row.Values[columnNames["VonKSTV"]],
                                                 Abgerechnet = (bool)row.Values[columnNames["Abgerechnet"]],
                                                 Prozentsatz = new BaseValueChange<double>
                                                               {
                                                                   NewValue = (double)row.Values[columnNames["QSTPsatzNew"]],
                                                                   OldValue = (double)row.Values[columnNames["QSTPsatzOld"]],
                                                               },
                                                 Lohn = new BaseValueChange<double>
                                                        {
                                                            NewValue = (double)row.Values[columnNames["QSTLohnNew"]],
                                                            OldValue = (double)row.Values[columnNames["QSTLohnOld"]],
                                                        },
                                                 Abzug = new BaseValueChange<double>
                                                         {
                                                             NewValue = (double)row.Values[columnNames["QSTAbzugNew"]],
                                                             OldValue = (double)row.Values[columnNames["QSTAbzugOld"]],
                                                         },
                                             };
                }
                result.Add(extended);
            }

            // Mutation handling must run before the cleanup, because the cleanup removes salaries
            // whose built history has a negative Id.
            AddEntriesWithNoHistory(result);
            CleanseSalariesFromLLWithoudData(result);
            return result;
        }

        /// <summary>
        /// Removes every salary that has no code history at all. It also removes salaries with a
        /// built history (negative Id) when another salary in the same month and year has a real
        /// one. The ToList snapshot allows removing from the list while iterating. Example: in
        /// March, run A has history 40 and run B has -40, so B goes; an April salary with only -40
        /// stays.
        /// </summary>
        private void CleanseSalariesFromLLWithoudData(List<QstSalaryExtended> salaries)
        {
            foreach (var noQstCodeHist in salaries.Where(x => x.QstCodeHistory == null || x.QstCodeHistory.Id < 0)
                                                  .ToList())
            {
                if (noQstCodeHist.QstCodeHistory == null)
                {
                    Logger.Debug($"Found salary {noQstCodeHist} with no QstCodeHistory to be removed");
                    salaries.Remove(noQstCodeHist);
                    continue;
                }

                //in case the Lohnaufsatz doesn't has data, but other LL still have
                if (salaries.Count(x => x.Abrechnungsdatum.SameMonthAndYear(noQstCodeHist.Abrechnungsdatum)
                                        && x.QstCodeHistory?.Id > 0) > 0)
                {
                    Logger.Debug($"Found salary {noQstCodeHist.QstCodeHistory.Id} to be removed");
                    salaries.Remove(noQstCodeHist);
                }
            }
        }

        /// <summary>
        /// Selects the salaries whose code history was built from an earlier entry (negative Id)
        /// and creates mutation copies for each through AddMutationsToSalary.
        /// </summary>
        private void AddEntriesWithNoHistory(List<QstSalaryExtended> source)
        {
            var mutations = new List<QstSalaryExtended>();
            foreach (var item in source.Where(x => x.QstCodeHistory != null && x.QstCodeHistory.Id < 0)
                                       .ToList())
            {
                mutations.AddRange(AddMutationsToSalary(item));
            }
            source.AddRange(mutations);
        }

        /// <summary>
        /// Creates one copy of the salary per cached mutation of the employee in the report period.
        /// Each copy keeps the salary's run, history, year row, position and correction but carries
        /// its own mutation. A null Typ or Grund becomes 0. An employee without mutations gives an
        /// empty list.
        /// </summary>
        private IEnumerable<QstSalaryExtended> AddMutationsToSalary(QstSalaryExtended salary)
        {
            var resultList = new List<QstSalaryExtended>();
            var mutations = _qstMutationen.Get(salary.MitarbeiterKey);
            if (mutations.IsNullOrEmpty())
            {
                return resultList;
            }

            var relevant = mutations.Where(x => InputParams.Date.InYearMonthRange(x.fk_lohnlauf.abrechnungsdatum));
            if (mutations.IsNullOrEmpty())
            {
                return resultList;
            }

            resultList.AddRange(relevant.Select(mutation => new QstSalaryExtended
                                                            {
                                                                Lohnlauf = salary.Lohnlauf,
                                                                QstCodeHistory = salary.QstCodeHistory,
                                                                AccountingPeriod = salary.AccountingPeriod,
                                                                JahresBerechnung = salary.JahresBerechnung,
                                                                Lohnart = salary.Lohnart,
                                                                MitarbeiterKey = salary.MitarbeiterKey,
                                                                QstCorrection = salary.QstCorrection,
                                                                Stelle = salary.Stelle,
                                                                Mutation = new QstMutation
                                                                           {
                                                                               Id = mutation.Id,
                                                                               Typ = mutation.Typ.GetValueOrDefault(),
                                                                               Grund = mutation.Grund.GetValueOrDefault(),
                                                                               GültigAb = mutation.Gueltig_ab,
                                                                               Kanton = mutation.Kanton.SecureTrim(),
                                                                               Gesendet = mutation.Gesendet,
                                                                               Ort = mutation.fk_qstort
                                                                           }
                                                            }));

            return resultList;
        }

        /// <summary>
        /// Builds the QST salary SQL for one employee: every payroll run in the period, left-joined
        /// to that employee's QST code history (fk_qst &gt; 0), corrections affecting the run and
        /// mutations of the run, and inner-joined to the employee's year rows with wage type and
        /// matching position. A run with three year rows and two corrections gives six rows, each
        /// repeating the run's history and mutation columns.
        /// </summary>
        private string QstSalariesQuery(IRange<DateTime> date, int mitarbeiterKey)
        {
            return "select " +
                   "sal_firmaLohnlaeufe.abrechnungsdatum as Abrechnungsdatum,  " +
                   "  sal_firmaLohnlaeufe.sortkey as LLSortKey, " +
                   "sal_firmaLohnlaeufe.key_Lohnlauf as LLKey, " +
                   "sal_mitarbQstCodeHist.fk_kanton as QstCodeHistKantonKey, " +
                   "sal_mitarbQstCodeHist.Key_mitarbQst QstCodeHistKey, " +
                   "sal_mitarbQstCodeHist.Kinder as QstCodeHistKinder, " +
                   "sal_mitarbQstCodeHist.Sonderfall as QstSonderfall, " +
                   "sal_mitarbQstCodeHist.QstCode as QstCode, " +
                   "sal_mitarbQstCodeHist.FK_Mitarbeiter as MitarbeiterKey,  " +
                   "  sal_mitarbqstcodehist.NachzahlungAlsKorr AS NachzahlungAlsKorr, " +
                   "sal_jahr.Key_Jahr as KeyJahr, " +
                   "sal_jahr.FK_PersStelle as StelleKey, " +
                   "sal_jahr.Betrag as Betrag, " +
                   "sal_jahr.Fixiert as Fixiert, " +
                   "sal_jahr.FK_LohnLauf as LohnlaufKey, " +
                   "sal_jahr.fk_vorerfassung as VorerfassungsKey, " +
                   "sal_jahr.Ansatz, " +
                   "sal_jahr.Einheit as Einheit, " +
                   "sal_xxmitarbeiterstelle.austrittaufheben as IsNachzahlungNachAustritt, " +
                   "sal_xxmitarbeiterstelle.Stelle_Eintritt as Stelle_Eintritt, " +
                   "sal_xxmitarbeiterstelle.Stelle_Austritt as Stelle_Austritt, " +
                   "sal_lohnarten.Key_Lohnart as KeyLohnart, " +
                   "sal_lohnarten.QSTDetail, " +
                   "sal_lohnarten.QSTKorr, " +
                   "sal_lohnarten.TypJahresAuswertung as TypJahresAuswertung, " +
                   "sal_lohnarten.StatistikKuerzel as StatistikKuerzel, " +
                   "sal_mitarbQstKorr.Key_mitarbQst as QstCorrKey, " +
                   "sal_mitarbQstKorr.fk_betrifftlohnlauf as QstCorrBetrifftLL, " +
                   "sal_mitarbQstKorr.fk_lohnlauf as QstCorrLL, " +
                   "sal_mitarbQstKorr.QSTCode as QstCorrCodeNew, " +
                   "sal_mitarbQstKorr.QSTCodeOld as QstCorrCodeOld, " +
                   "sal_mitarbQstKorr.KinderNew as QstCorrKinderNew, " +
                   "sal_mitarbQstKorr.KinderOld as QstCorrKinderOld, " +
                   "sal_mitarbQstKorr.fk_kanton as QstCorrKanton, " +
                   "sal_mitarbQstKorr.QSTPsatzOld as QSTPsatzOld, " +
                   "sal_mitarbQstKorr.QSTPsatzNew as QSTPsatzNew, " +
                   "sal_mitarbQstKorr.QSTLohnOld as QSTLohnOld, " +
                   "sal_mitarbQstKorr.QSTLohnNew as QSTLohnNew, " +
                   "sal_mitarbQstKorr.QSTAbzugOld as QSTAbzugOld, " +
                   "sal_mitarbQstKorr.QSTAbzugNew as QSTAbzugNew, " +
                   "sal_mitarbQstKorr.VonKSTV as VonKSTV, " +
                   "sal_mitarbQstKorr.Abgerechnet as Abgerechnet, " +
                   "sal_mitarbQstELM.Key_mitarbQst as MutationsId, " +
                   "sal_mitarbQstELM.fk_qstort as MutationsOrt, " +
                   "sal_mitarbQstELM.Gesendet as MutationGesendet," +
                   "sal_mitarbQstELM.Grund as MutationGrund, " +
                   "sal_mitarbQstELM.Typ as MutationTyp, " +
                   "sal_mitarbQstELM.Gueltig_ab as MutationAb, " +
                   "sal_mitarbQstELM.Kanton as MutationKanton " +
                   " from sal_firmaLohnlaeufe" +
                   "  left join sal_mitarbQstCodeHist " +
                   "    on sal_firmaLohnlaeufe.key_Lohnlauf = sal_mitarbQstCodeHist.fk_lohnlauf " +
                   $"    and sal_mitarbQstCodeHist.FK_Mitarbeiter = {mitarbeiterKey} " +
                   "    and sal_mitarbQstCodeHist.fk_qst > 0 " +
                   "  left join sal_mitarbQstKorr " +
                   "    inner join sal_firmaLohnlaeufe as QstCodeCorrBetrLL " +
                   "      on sal_mitarbQstKorr.fk_betrifftlohnlauf = QstCodeCorrBetrLL.key_Lohnlauf  " +
                   "    inner join sal_firmaLohnlaeufe as QstCodeCorrLL " +
                   "      on sal_mitarbQstKorr.fk_lohnlauf = QstCodeCorrLL.key_Lohnlauf " +
                   "    on sal_mitarbQstKorr.fk_betrifftlohnlauf =  sal_firmaLohnlaeufe.key_Lohnlauf " +
                   $"    and sal_mitarbQstKorr.FK_Mitarbeiter = {mitarbeiterKey} " +
                   "  left join sal_mitarbQstELM " +
                   "    on sal_mitarbQstELM.fk_lohnlauf =  sal_firmaLohnlaeufe.key_Lohnlauf  " +
                   $"    and sal_mitarbQstELM.FK_Mitarbeiter = {mitarbeiterKey} " +
                   "  inner join sal_jahr  " +
                   "    inner join sal_lohnarten  " +
                   "      on sal_jahr.FK_Lohnart = sal_lohnarten.Key_Lohnart  " +
                   "    inner join sal_xxmitarbeiterstelle  " +
                   "      on sal_xxmitarbeiterstelle.Key_MaStelle = sal_jahr.FK_PersStelle " +
                   "      and sal_xxmitarbeiterstelle.FK_Mitarbeiter = sal_jahr.FK_Pers " +
                   "    on sal_firmaLohnlaeufe.key_Lohnlauf  = sal_jahr.fk_lohnlauf  " +
                   $"    and sal_jahr.FK_Pers = {mitarbeiterKey} " +
                   $" where " +
                   $"YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) <= {date.End.Year} " +
                   $"and YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) >= {date.Start.Year} " +
                   $"and MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) <= {date.End.Month} " +
                   $"and MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) >= {date.Start.Month} ";
        }


        /// <summary>
        /// Same narrowing as GetSalariesFromLastYear, applied to the QST query: rows of the period
        /// booked on the employee's last position that was left in the previous year. These results
        /// bypass the memo in GetQstSalaries.
        /// </summary>
        public List<QstSalaryExtended> GetQstSalariesFromLastYear(int mitarbeiterPk, IRange<DateTime> date)
        {
            var vorJahr = date.PrevYear();
            var letzterStelleFromMitarbeiter = GetLetzteStelleBisJahr(mitarbeiterPk, vorJahr);

            var data = XpoDefault.Session.ExecuteQueryWithMetadata(QstSalariesQuery(date, mitarbeiterPk) +
                                                                        $"and sal_jahr.FK_Pers = {mitarbeiterPk} " +
                                                                        $"and sal_xxmitarbeiterstelle.Stelle_Austritt is not null " +
                                                                        $"and YEAR(sal_xxmitarbeiterstelle.Stelle_Austritt) = {vorJahr.Start.Year} " +
                                                                        $"and sal_jahr.FK_PersStelle  = {letzterStelleFromMitarbeiter.Key_MaStelle} ");

            return GetQstSalaryExtendedFromQuery(data, mitarbeiterPk);
        }

        /// <summary>
        /// Loads all QST corrections and keeps, in memory, those with a payroll run in the range
        /// that are not yet settled. Missing child counts become 0 in both the old and new values.
        /// </summary>
        public List<QstCorrection> GetCorrections(IRange<DateTime> date)
        {
            return new XPCollection<sal_mitarbQstKorr>(XpoDefault.Session)
                   .Where(x => date.InYearMonthRange(x.fk_lohnlauf.abrechnungsdatum) && x.Abgerechnet == false)
                   .Select(correction => new QstCorrection
                                         {
                                             Lohnlauf = new Models.Lohnlauf
                                                        {
                                                            Id = correction.fk_lohnlauf.key_Lohnlauf,
                                                            AbrechnungsDatum = correction.fk_lohnlauf.abrechnungsdatum,
                                                        },
                                             Id = correction.Key_mitarbQst,
                                             KantonKey = correction.fk_kanton.Value,
                                             QstCode = new BaseValueChange<string>
                                                       {
                                                           NewValue = correction.QSTCode,
                                                           OldValue = correction.QSTCodeOld
                                                       },
                                             Kinder = new BaseValueChange<int>
                                                      {
                                                          NewValue = correction.KinderNew.GetValueOrDefault(0),
                                                          OldValue = correction.KinderOld.GetValueOrDefault(0)
                                                      },
                                             BetrifftLohnlauf = new Models.Lohnlauf
                                                                {
                                                                    Id = correction.fk_betrifftlohnlauf.key_Lohnlauf,
                                                                    AbrechnungsDatum = correction.fk_betrifftlohnlauf.abrechnungsdatum
                                                                },
                                             VonKstV = correction.VonKSTV,
                                             Abgerechnet = correction.Abgerechnet,
                                             Prozentsatz = new BaseValueChange<double>
                                                           {
                                                               NewValue = correction.QSTPsatzNew,
                                                               OldValue = correction.QSTPsatzOld
                                                           },
                                             Lohn = new BaseValueChange<double>
                                                    {
                                                        NewValue = correction.QSTLohnNew,
                                                        OldValue = correction.QSTLohnOld
                                                    },
                                             Abzug = new BaseValueChange<double>
                                                     {
                                                         NewValue = correction.QSTAbzugNew,
                                                         OldValue = correction.QSTAbzugOld
                                                     },
                                         }).ToList();
        }

        public sal_kantone GetKanton(string kürzel)
        {
            if (!_kantonMappings.TryGetValue(kürzel, out var kanton))
            {
                return null;
            }

            return kanton;
        }

        /// <summary>
        /// Looks for a QST insurer of the canton, first in the static insurer-canton set and then
        /// in mappings derived from mutations. It takes that insurer's latest history entry and
        /// returns the wert of the linked company insurer row with the lowest codenummer. It
        /// returns 0 at the first step that finds nothing, with a warning for the missing mapping
        /// or history.
        /// </summary>
        public double GetAnsatzCommission(int cantonId)
        {
            //take first out of norm
            var versKantonMapping = _versKantonMappings.Where(x => x.LohncodePerson == LohncodePerson.QST)
                .FirstOrDefault(x => x.KantonKey == cantonId) ?? GetMappingsAusMutationen().FirstOrDefault(x => x.KantonKey == cantonId);

            if (versKantonMapping == null)
            {
                Logger.Warn($"Unable to find a qst versicherung in canton id:{cantonId}");
                return 0D;
            }

            var hist = _versicherungsHistoryDao.LetztesHistoryEntry(versKantonMapping.VersicherungKey);

            if (hist == null)
            {
                Logger.Warn($"Unable to find versHistoryfor versKey :{versKantonMapping.VersicherungKey}");
                return 0D;
            }

            var versOrder = new XPCollection<sal_firmaversicherungen>(XpoDefault.Session)
                .Where(x => x.fk_versicherungenHist.key_versicherungshist == hist.key_versicherungshist)
                .OrderBy(x => x.key.codenummer)
                .FirstOrDefault();
            return versOrder?.wert ?? 0D;
        }

        /// <summary>
        /// Takes the employee's latest code history entry whose run date is strictly before date.
        /// It is used only if it has a QST link (FK_qst &gt; 0), and the copy gets the negated Id
        /// so later steps can tell it is not a real history row. Example: entries dated 31 Jan (Id
        /// 17) and 28 Feb (Id 23) with date 31 Mar give a copy with Id -23. NachzahlungAlsKorr is
        /// not copied and keeps its default.
        /// </summary>
        private QstCodeHistory CreateHistoryFromLastEntry(int mitarbeiterKey, DateTime date)
        {
            var mitarbQstCodeHists = _qstCodeHist.Get(mitarbeiterKey);
            if (mitarbQstCodeHists.IsNullOrEmpty())
            {
                Logger.Debug($"No QstCodeHistory found for mitarbeiter: {mitarbeiterKey}");
                return null;
            }

            var mitarbQstCodeHist = mitarbQstCodeHists.Where(x => x.fk_lohnlauf.abrechnungsdatum < date)
                                           .OrderBy(x => x.fk_lohnlauf.abrechnungsdatum)
                                           .LastOrDefault();

            if (mitarbQstCodeHist != null && mitarbQstCodeHist.FK_qst > 0)
            {
                return new QstCodeHistory
                       {
                           Id = mitarbQstCodeHist.Id * -1,
                           KantonKey = mitarbQstCodeHist.fk_kanton,

                           Sonderfall = mitarbQstCodeHist.Sonderfall,
                           QstCode = mitarbQstCodeHist.QstCode,
                           MitarbeiterKey = mitarbQstCodeHist.FK_Mitarbeiter.key_mitarbeiter,
                           Kinder = mitarbQstCodeHist.Kinder

                       };
            }

            Logger.Debug($"No QstCodeHistory found for mitarbeiter: {mitarbeiterKey} and  {date:yyyy-MM-dd}");
            return null;
        }

        public AHVMitarbeiterHistory GetAHV(int mitarbKey, DateTime date)
        {
            // The employee's periods are sorted by start, so the last covering period is the one
            // that started latest.
            var last = _ahvHistPerSMappings.Get(mitarbKey)?.LastOrDefault(x => date.InRange(x.Period.Start, x.Period.End));

            if (last != null)
            {
                return last;
            }

            // No cached AHV period covers the date, so the current wage code history is read and
            // wrapped in the same shape with its AHV insurer.
            var result = LohncodeHistory.GetActualData(mitarbKey, date);
            return new AHVMitarbeiterHistory
                   {
                       VersKey = result.fk_ahvVersich.Id,
                       MitarbeiterKey = mitarbKey,
                       Period = new Range<DateTime?>
                                {
                                    Start = result.Von,
                                    End = result.Bis
                                }
                   };
        }

        /// <summary>
        /// Collects AHV periods for the selected employees and keeps one entry per insurer key. It
        /// then loads each insurer by key, one database call per distinct insurer.
        /// </summary>
        public List<sal_versicherungen> GetAhvEARelevanteVersicherungen(List<int> mitSelection)
        {
            return GetAHVHist(mitSelection).FilterDuplicates(x => x.VersKey)
                                           .Select(x => _versicherungDao.ByPk(x.VersKey))
                                           .ToList();
        }

        private List<AHVMitarbeiterHistory> GetAHVHist(List<int> mitSelection)
        {
            var cache = _ahvHistPerSMappings.GetCache();
            var resultList = new List<AHVMitarbeiterHistory>();
            foreach (var keyMitarb in mitSelection)
            {
                if (cache.TryGetValue(keyMitarb, out var hists))
                {
                    resultList.AddRange(hists);
                    continue;
                }

                // Employees without cached AHV mappings fall back to all their wage code history
                // rows.
                var fromLohncodeHistory = GetFromLohncodeHistory(keyMitarb);
                resultList.AddRange(fromLohncodeHistory);
            }

            return resultList;
        }

        private List<AHVMitarbeiterHistory> GetFromLohncodeHistory(int mitarbKey)
        {
            // Unlike LoadAHVVersMappings, this takes every code history row of the employee with
            // its fk_ahvVersich insurer, without the AHV mapping filter and without sorting.
            return new XPQuery<sal_lohncodeHist>(XpoDefault.Session).Where(x => x.fk_mitarbeiter.key_mitarbeiter == mitarbKey)
                .Select(lcHist => new AHVMitarbeiterHistory
                                  {
                                      MitarbeiterKey = lcHist.fk_mitarbeiter.key_mitarbeiter,
                                      VersKey = lcHist.fk_ahvVersich.key_versicherung,
                                      Period = new Range<DateTime?>
                                               {
                                                   Start = lcHist.Von,
                                                   End = lcHist.Bis
                                               }
                                  }).ToList();
        }
    }
}
