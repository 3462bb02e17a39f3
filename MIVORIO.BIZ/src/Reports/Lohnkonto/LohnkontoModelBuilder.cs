/*
 * Builds the yearly payroll account model for a report, with one company, its employees and their
 * monthly amounts per wage type. Callers set the year and filters through the fluent setters and
 * then call Build. Build first runs a count query to report the progress maximum. It then runs a
 * detail query and maps each row to a SalaryCodeRow, using employee and address caches filled in
 * the constructor and a position cache created in Year. The rows are grouped per employee and then
 * per wage-type bucket, and each bucket is summed by month. Year must be called before Build,
 * because it creates the date range and position cache that the queries and row mapping read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Commons;
using NLog;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;

namespace MIVORIO.BIZ.Reports.Lohnkonto
{
    /// <summary>
    /// Fluent builder that raises progress events through the inherited handlers while turning
    /// salary query rows into the Company and Employee report model.
    /// </summary>
    public class LohnkontoModelBuilder : SimpleTrackeableBuilder<LohnkontoPersonModel>,IReportModelBuilder<LohnkontoPersonModel,Company>
    {
        /// <summary>
        /// Company master data loaded once in the constructor; it supplies the name, street, zip
        /// and town of the report header.
        /// </summary>
        private readonly sal_firma _firma;
        /// <summary>
        /// Assigned in CreateData and passed to the recapitulation builder together with the
        /// employee list.
        /// </summary>
        private Company _company = null;

        /// <summary>
        /// Keyed by the employee entity instance, so lookups only hit when the same instances from
        /// _mitarbeiterCache are used, which GetSalaryExtendedFromQuery does.
        /// </summary>
        private readonly Dictionary<sal_mitarbeiter, sal_mitarbeiteradressen> _adressenCache;
        /// <summary>
        /// All employees keyed by key_mitarbeiter, loaded once at construction regardless of later
        /// selection or filters.
        /// </summary>
        private readonly Dictionary<int, sal_mitarbeiter> _mitarbeiterCache;
        /// <summary>
        /// Null until Year is called; GetSalaryExtendedFromQuery calls Get on it for every row.
        /// </summary>
        private LazyDictionaryCache<int, sal_xxmitarbeiterstelle> _stellenCache = null;

        private int _year;
        /// <summary>
        /// Both a filter for the queries (when non-empty) and the sort order of the resulting
        /// employees.
        /// </summary>
        private List<int> _selection;
        private bool _mitRekap;


        /// <summary>
        /// Set by Year to the full calendar year; both SQL builders read its start and end year and
        /// month.
        /// </summary>
        private Range<DateTime> _dateRange;

        private readonly Language _language;

        private readonly MitarbeiterAdressen _mitarbeiterAdressenDao = BIZ.ioc.Bootstrapper.GetInstance<MitarbeiterAdressen>();
        private readonly MitarbeiterStelle _mitarbeiterStelleDao = BIZ.ioc.Bootstrapper.GetInstance<MitarbeiterStelle>();

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// When false, monthly sums that come out as zero are stored as null amounts; it is also
        /// handed to the recapitulation builder.
        /// </summary>
        private bool _showZero;
        private bool _showHilfslohnarten;
        /// <summary>
        /// The three nullable filters add an SQL condition only when they have a value; null means
        /// no restriction.
        /// </summary>
        private int? _abteilung;
        private int? _arbeitsort;
        private int? _lohnstatus;

        /// <summary>
        /// Rows whose evaluation type is in this list are grouped by wage type, insurance code and
        /// gender.
        /// </summary>
        private readonly List<TypJahresAuswertung> _beitragKtgUvgz = new List<TypJahresAuswertung>()
        {
            TypJahresAuswertung.KTG_UVG_AN_KURZ,
            TypJahresAuswertung.BruttolohnAN,
            TypJahresAuswertung.BruttolohnNSAEinmalig,
        };

        /// <summary>
        /// Rows whose evaluation type is in this list are grouped by wage type and insurance code
        /// only; the two lists share no entry, so a row falls into at most one of them.
        /// </summary>
        private readonly List<TypJahresAuswertung> _lohnKtgUvgz = new List<TypJahresAuswertung>()
        {
            TypJahresAuswertung.AHV_ArbeitnehmerBeitrag,
            TypJahresAuswertung.ALV_ArbeitnehmerBeitrag,
            TypJahresAuswertung.NBUV_ArbeitnehmerBeitrag,
            TypJahresAuswertung.BVG_ArbeitnehmerBeitrag,

        };

        /// <summary>
        /// Evaluation types whose rows get reduced to one per month when several payroll runs
        /// booked them in that month.
        /// </summary>
        private readonly List<TypJahresAuswertung> _qstSumAuswertungen = new List<TypJahresAuswertung>()
        {
            TypJahresAuswertung.QST_SUM,
            TypJahresAuswertung.QST_KES,
            TypJahresAuswertung.QST_QS
        };

        /// <summary>
        /// Loads every employee and their payslip address up front, so the row mapping needs no
        /// per-row database lookups for them.
        /// </summary>
        public LohnkontoModelBuilder(Language language)
        {
            _firma = Firma.StandardFirmaData();
            _language = language;

            // ToDictionary throws if two employees share the same key.
            _mitarbeiterCache = new XPCollection<sal_mitarbeiter>(XpoDefault.Session).ToDictionary(x => x.key_mitarbeiter);

            var list = _mitarbeiterCache.Values.ToList();
            _adressenCache = _mitarbeiterAdressenDao.BulkLoadLohnblattAdresse(list);
        }

        /// <summary>
        /// Controls whether wage types flagged b_hilfslohnart are kept in both the count and the
        /// detail query.
        /// </summary>
        public LohnkontoModelBuilder ShowHilfslohnarten(bool show)
        {
            _showHilfslohnarten = show;
            return this;
        }

        /// <summary>
        /// Matched against FK_Abteilung of the position linked to each salary row.
        /// </summary>
        public LohnkontoModelBuilder Abteilung(int? abteilung)
        {
            _abteilung = abteilung;
            return this;
        }
        /// <summary>
        /// Matched against the location key of the BUR entry that was valid for the position on the
        /// salary date.
        /// </summary>
        public LohnkontoModelBuilder Arbeitsort(int? arbeitsort)
        {
            _arbeitsort = arbeitsort;
            return this;
        }
        /// <summary>
        /// Matched against FK_Lohnstatus of the position linked to each salary row.
        /// </summary>
        public LohnkontoModelBuilder Lohnstatus(int? lohnstatus)
        {
            _lohnstatus = lohnstatus;
            return this;
        }


        public LohnkontoModelBuilder ShowZero(bool showZero)
        {
            _showZero = showZero;
            return this;
        }

        public LohnkontoModelBuilder MitRekap(bool mitRekap)
        {
            _mitRekap = mitRekap;
            return this;
        }

        /// <summary>
        /// A null or empty list means all employees; otherwise only these keys are queried and the
        /// output follows the list order.
        /// </summary>
        public LohnkontoModelBuilder MitarbeiterSelection(List<int> selection)
        {
            _selection = selection;
            return this;
        }

        /// <summary>
        /// Required before Build. Calling it again replaces both the position cache and the date
        /// range.
        /// </summary>
        public LohnkontoModelBuilder Year(int year)
        {
            _year = year;
            
            // The loader closure reads the _year field rather than the parameter, so it uses
            // whatever year the field holds when the loader runs.
            _stellenCache = new LazyDictionaryCache<int, sal_xxmitarbeiterstelle>().Load(() => {
                return _mitarbeiterStelleDao.AlleAktuelleStellenImJahr(_year);
            });


            // Example: Year(2023) gives 2023-01-01 to 2023-12-31, so the queries keep rows with
            // year 2023 and month 1 to 12.
            _dateRange = new Range<DateTime>()
            {
                Start = new DateTime(_year, 1, 1),
                End = new DateTime(_year, 12, 31)
            };
            return this;
        }

        /// <summary>
        /// Progress is announced with a maximum of the counted employees plus four, then the whole
        /// model is built synchronously in CreateData.
        /// </summary>
        public override LohnkontoPersonModel Build()
        {
            Logger.Debug("Building ILohnkontoData Data ");
            // EmployeeCount applies the same joins and filters as SalaryExtendedQuery, so the
            // count matches the employees the detail query returns, apart from rows skipped for
            // unknown employees.
            var count = (int) XpoDefault.Session.ExecuteScalar(EmployeeCount(_dateRange,_selection,_abteilung,_arbeitsort,_lohnstatus,_showHilfslohnarten));
                NotifyMaxCountHandler?.Invoke(this, new GenericEventArgs<int>(count + 4));
            return new LohnkontoPersonModel()
            {
                CreatedOn = DateTime.Now,
                Data = CreateData()
            };
        }

        /// <summary>
        /// Employees are ordered by their position in _selection; ids not in the selection get
        /// IndexOf -1 and sort first. A null _selection keeps the existing order.
        /// </summary>
        private Company CreateData()
        {
            // Employees are aggregated before _company is assigned here.
            var employees = GetEmployees();
            _company = new Company()
            {
                Name = _firma.bezeichnung.SecureTrim(),
                Adress = _firma.strasse.SecureTrim(),
                Zip = _firma.fk_plzortnr?.plz.SecureTrim(),
                Town = _firma.fk_plzortnr?.ort.SecureTrim(),
                Employees = employees.OrderBy(i => _selection?.IndexOf(i.Id) ?? -1).ToList()
            };

            // The recapitulation is built only when MitRekap(true) was set; otherwise
            // Recapitulation keeps its default.
            if (_mitRekap)
            {
                NotifyProgressHandler?.Invoke(this, new ProgressEventArgs(){Text = Properties.Resources.LohnkontoReport_Rekap});
                _company.Recapitulation = CreateRekap(_company, employees);
            }

            return _company;
        }

        /// <summary>
        /// Delegates to LohnkontoRekapModelBuilder, passing the two contribution type lists so it
        /// can treat those wage types the same way as the grouping in AggregateData.
        /// </summary>
        private List<RecapitulationItem> CreateRekap(Company company, List<Employee> employees)
        {
            Logger.Debug("Creating Rekap");
            return new LohnkontoRekapModelBuilder(company, employees, _showZero, _beitragKtgUvgz, _lohnKtgUvgz).Build();
        }

        /// <summary>
        /// Runs the detail query, maps the raw rows to SalaryCodeRow objects and aggregates them
        /// into Employee objects.
        /// </summary>
        private List<Employee> GetEmployees()
        {
            Logger.Debug("Getting Salary Data from DB");
            NotifyProgressHandler?.Invoke(this,new ProgressEventArgs(){Text = Properties.Resources.LohnkontoReport_DBData ?? ""});
            // With metadata, the first result set describes the columns and the second holds the
            // data rows, which is the layout GetSalaryExtendedFromQuery reads.
            var data = XpoDefault.Session.ExecuteQueryWithMetadata(SalaryExtendedQuery(_dateRange, _selection, _abteilung, _arbeitsort, _lohnstatus, _showHilfslohnarten));
            var flatSalaries = GetSalaryExtendedFromQuery(data);
            Logger.Debug("Salary Data got");
            return AggregateData(flatSalaries);
        }

        /// <summary>
        /// Builds one Employee per distinct employee found in the rows, with one SalaryCodeItem per
        /// wage-type group.
        /// </summary>
        private List<Employee> AggregateData(List<SalaryCodeRow> flatSalaries)
        {
            Logger.Debug("Aggregating Salary Data ");
            var result = new List<Employee>();
            // Groups by the entity instance; this works because every row takes its employee from
            // the same cache instance.
            foreach (var group in flatSalaries.GroupBy(x => x.Mitarbeiter))
            {
                var mitarbeiter = @group.Key;
                NotifyProgressHandler?.Invoke(this,new ProgressEventArgs(){ Text = String.Format(Properties.Resources.LohnkontoReport_AggregatingEmpl, (mitarbeiter.PersNr.SecureTrim() + "-" + mitarbeiter.Name.SecureTrim() + " " + mitarbeiter.Vorname.SecureTrim()))});
                // Address and position come from the employee's first row, so all rows of one
                // employee are treated as sharing them.
                var adresse = @group.First().Adresse;
                // When the year's position cache has no entry, the employee's last position up to
                // the selected year is loaded from the database.
                var stelle = @group.First().Stelle ?? _mitarbeiterStelleDao.GetLetzteStelleBisJahr(mitarbeiter.key_mitarbeiter, _year);
                // Department, position and role names are built from the four designation columns
                // of the related records and resolved for the builder's language.
                var department = new Translator<sal_abteilungen>(stelle.FK_Abteilung, a => a.Bezeichnung0.SecureTrim(), a => a.Bezeichnung1.SecureTrim(), a => a.Bezeichnung2.SecureTrim(), a => a.Bezeichnung3.SecureTrim());
                var position = new Translator<sal_Stellen>(stelle.FK_Stelle, a => a.Bezeichnung0.SecureTrim(), a => a.Bezeichnung1.SecureTrim(), a => a.Bezeichnung2.SecureTrim(), a => a.Bezeichnung3.SecureTrim());
                var role = new Translator<sal_funktionen>(stelle.FK_Funktion, a => a.Bezeichnung0.SecureTrim(), a => a.Bezeichnung1.SecureTrim(), a => a.Bezeichnung2.SecureTrim(), a => a.Bezeichnung3.SecureTrim());

                // A non-empty Militaereinteilung value is used as the social security number;
                // otherwise the trimmed AHVNr is used.
                var socSecNum = string.IsNullOrEmpty(mitarbeiter?.Militaereinteilung) ? mitarbeiter?.AHVNr.SecureTrim() : mitarbeiter.Militaereinteilung.SecureTrim();

                var employee = new Employee()
                {
                    Id = mitarbeiter?.key_mitarbeiter ?? -1,
                    Parent = _company,
                    Code = mitarbeiter?.PersNr.SecureTrim(),
                    Address = adresse.strasse.SecureTrim(),
                    DateOfBirth = mitarbeiter?.GebDatum,
                    DateOfJoining = stelle.Stelle_Eintritt,
                    DateOfLeaving = stelle.Stelle_Austritt,
                    Department = department.Translate(_language),
                    Position = position.Translate(_language),
                    Role = role.Translate(_language),
                    FirstName = mitarbeiter?.Vorname.SecureTrim(),
                    LastName = mitarbeiter?.Name.SecureTrim(),
                    Gender = mitarbeiter?.FK_Anrede?.geschlecht.SecureTrim(),
                    PersNumber = mitarbeiter?.PersNr.SecureTrim(),
                    SocialSecurityNr = socSecNum,
                    Town = adresse.fk_plzort?.ort.SecureTrim(),
                    Zip = adresse.fk_plzort?.plz.SecureTrim(),
                    PartTimePercentage = stelle.Stelle_Pensum
                };

                // Each row lands in exactly one of three buckets. Contribution types are split by
                // wage type, code and gender; wage types are split by wage type and code; all
                // other rows are split by wage type only. Example: two AHV_ArbeitnehmerBeitrag
                // rows of one wage type with codes A and B give two items, while two rows of an
                // unlisted type give one.
                var salaryCodeList = new List<SalaryGroupedItem>();
                var salaries1 = @group.Where(x=>x.TypJahresAuswertung.HasValue && _beitragKtgUvgz.Contains(x.TypJahresAuswertung.Value)).GroupBy(x => new { x.KeyLohnart, x.Lohncode,x.Gender }).Select(y=> new SalaryGroupedItem(){KeyLohnart = y.Key.KeyLohnart,Lohncode = y.Key.Lohncode,Gender = y.Key.Gender,SalaryCodeRows = y.ToList()}).ToList();
                salaryCodeList.AddRange(salaries1);
                var salaries2 = @group.Where(x => x.TypJahresAuswertung.HasValue && _lohnKtgUvgz.Contains(x.TypJahresAuswertung.Value)).GroupBy(x => new { x.KeyLohnart, x.Lohncode }).Select(y => new SalaryGroupedItem() { KeyLohnart = y.Key.KeyLohnart, Lohncode = y.Key.Lohncode,SalaryCodeRows = y.ToList() }).ToList();
                salaryCodeList.AddRange(salaries2);
                // Rows without an evaluation type also fall into this bucket.
                var salaries3 = @group.Where(x => !x.TypJahresAuswertung.HasValue || (!_lohnKtgUvgz.Contains(x.TypJahresAuswertung.Value) && !_beitragKtgUvgz.Contains(x.TypJahresAuswertung.Value))).GroupBy(x => new {x.KeyLohnart}).Select(y => new SalaryGroupedItem(){KeyLohnart = y.Key.KeyLohnart,SalaryCodeRows = y.ToList()}).ToList();
                salaryCodeList.AddRange(salaries3);

                // Process fills employee.SalaryCodes from the buckets.
                Process(salaryCodeList, employee);
                
                result.Add(employee);
            }
            Logger.Debug("Aggregating Salary Data done");
            // Same ordering as in CreateData; a null _selection keeps the existing order.
            return result.OrderBy(i => _selection?.IndexOf(i.Id) ?? -1).ToList();

        }

        /// <summary>
        /// Turns each group into one SalaryCodeItem, taking its header fields from the group's
        /// first row and its twelve month values from per-month sums.
        /// </summary>
        private void Process(List<SalaryGroupedItem> items, Employee employee)
        {
            var salaryCodeItems = new List<SalaryCodeItem>();
            foreach (var item in items)
            {
                var salariesInGroup = item.SalaryCodeRows;
                var salary = item.First;
                // A group with no rows produces no item.
                if (salary == null) continue;
                // Withholding-tax totals can be booked in several payroll runs of one month, so
                // such groups are reduced before summing.
                if (salary.TypJahresAuswertung != null && _qstSumAuswertungen.Contains(salary.TypJahresAuswertung.Value))
                {
                    salariesInGroup = FilterCumulatedQstValueInMultipleLL(salariesInGroup);
                }
                var salaryCodeItem = new SalaryCodeItem()
                {
                    SalaryYear = salary.Abrechnungsdatum.Year,
                    Parent = employee,
                    InsuranceCode = salary.Lohncode,
                    Code = salary.KeyLohnart.ToString(),
                    Gender = employee.Gender,
                    Description = salary.Description(),
                    IsAlwaysVisible = salary.IsAlwaysVisible,
                    IsInvisible = salary.IsInvisible,
                    IsBase = salary.IsBase,
                    IsAuxiliary = salary.IsAuxiliary,
                    Insurance = salary.VersicherungKey,
                    YearlyOverviewType = (int?) salary.TypJahresAuswertung,
                    WageStatement = LA_Loa.GetZiffer(salary.KeyLohnart),
                    IsExcess = salary.Überschuss.GetValueOrDefault()
                };
                // Each read of the GetSalaryItems property creates a new delegate that reads
                // _showZero when it runs.
                Func<List<SalaryCodeRow>,Dictionary<int,SalaryItem>> getMonth = GetSalaryItems;
                var salariesGroupedbyMonth = getMonth.Invoke(salariesInGroup);
                // Months without rows are left unset on the item.
                if (salariesGroupedbyMonth.TryGetValue(1, out var january)) salaryCodeItem.January = january;
                if (salariesGroupedbyMonth.TryGetValue(2, out var february)) salaryCodeItem.February = february;
                if (salariesGroupedbyMonth.TryGetValue(3, out var march)) salaryCodeItem.March = march;
                if (salariesGroupedbyMonth.TryGetValue(4, out var april)) salaryCodeItem.April = april;
                if (salariesGroupedbyMonth.TryGetValue(5, out var may)) salaryCodeItem.May = may;
                if (salariesGroupedbyMonth.TryGetValue(6, out var jun)) salaryCodeItem.June = jun;
                if (salariesGroupedbyMonth.TryGetValue(7, out var jul)) salaryCodeItem.July = jul;
                if (salariesGroupedbyMonth.TryGetValue(8, out var aug)) salaryCodeItem.August = aug;
                if (salariesGroupedbyMonth.TryGetValue(9, out var sept)) salaryCodeItem.September = sept;
                if (salariesGroupedbyMonth.TryGetValue(10, out var oct)) salaryCodeItem.October = oct;
                if (salariesGroupedbyMonth.TryGetValue(11, out var nov)) salaryCodeItem.November = nov;
                if (salariesGroupedbyMonth.TryGetValue(12, out var dec)) salaryCodeItem.December = dec;

                salaryCodeItems.Add(salaryCodeItem);
            }

            // Code holds KeyLohnart as text, so sorting on the parsed number orders 200 before
            // 1000, where a string sort would put "1000" first.
            employee.SalaryCodes = salaryCodeItems.OrderBy(x => double.Parse(x.Code)).ToList();
        }

        /// <summary>
        /// For each month, rows from a single payroll run are all kept; if the month has rows from
        /// several runs, only the row with the latest settlement date is kept. Example: March rows
        /// from run 10 dated the 25th and run 11 dated the 31st leave only the row of the 31st.
        /// With equal dates, the stable sort keeps the earlier row in the list.
        /// </summary>
        private List<SalaryCodeRow> FilterCumulatedQstValueInMultipleLL(List<SalaryCodeRow> salariesInGroup)
        {
            var result = new List<SalaryCodeRow>();
            var salariesInMonth = salariesInGroup.GroupBy(x => x.Abrechnungsdatum.Month).ToDictionary(x => x.Key, y=> y.ToList());
            // An empty group yields no months and is returned unchanged.
            if (salariesInMonth.IsNullOrEmpty()) return salariesInGroup;

            foreach (var monthlySalaries in salariesInMonth)
            {
                if (monthlySalaries.Value.Select(x => x.FK_Lohnlauf).Distinct().Count() == 1)
                {
                    result.AddRange(monthlySalaries.Value);
                    continue;
                }

                var toKeep = monthlySalaries.Value.OrderByDescending(x => x.Abrechnungsdatum).FirstOrDefault();
                if (toKeep != null) result.Add(toKeep);
            }

            return result;
        }

        /// <summary>
        /// Groups rows by settlement month and sums amount, units and rate per month. Null units
        /// are skipped by Sum, and an all-null month gives 0 units. Example: January rows of 100
        /// and -100 sum to 0, which becomes a null amount unless ShowZero(true) was set.
        /// </summary>
        private Func<List<SalaryCodeRow>, Dictionary<int, SalaryItem>> GetSalaryItems
        {
            get
            {
                return salaries =>
                    salaries
                        .GroupBy(x => x.Abrechnungsdatum.Month)
                        .Select(item =>
                        {
                            var sum = (double?) item.ToList().Sum(x => x.Betrag);
                            if (sum.IsNumericNullOrZero() && !_showZero) sum = null;
                            return new SalaryItem(item.Key)
                            {
                                Amount = sum,
                                Unity = item.ToList().Sum(x => x.Einheit).GetValueOrDefault(),
                                Valuation = item.ToList().Sum(x => x.Ansatz)
                            };
                        })
                        .ToDictionary(x => x.Month);
            }
        }

        

        /// <summary>
        /// Maps each column name to its index, using one metadata row per result column with the
        /// name in its first value. A duplicate column name makes Add throw.
        /// </summary>
        private static Dictionary<string, int> ColumnNames(SelectStatementResult data)
        {
            var result = new Dictionary<string, int>();

            for (int i = 0; i < data.Rows.Length; i++)
            {
                var columnName = (string)data.Rows[i].Values[0];
                result.Add(columnName, i);
            }

            return result;
        }

        /// <summary>
        /// Converts the data rows into SalaryCodeRow objects. Every column is looked up by its SQL
        /// alias, so renaming an alias in SalaryExtendedQuery makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private List<SalaryCodeRow> GetSalaryExtendedFromQuery(SelectedData data)
        {
            var columnNames = ColumnNames(data.ResultSet[0]);

            var result = new List<SalaryCodeRow>();
            foreach (var row in data.ResultSet[1].Rows)
            {
                // The direct casts unbox the values, so the column types must match exactly; an
                // int cast on a boxed long, for example, throws InvalidCastException.
                var keyJahr = (int) row.Values[columnNames["KeyJahr"]];
                
                var keyMitarbeiter = (int) row.Values[columnNames["MitarbeiterKey"]];
                sal_mitarbeiter mitarbeiter;

                // Rows whose employee is not in the constructor's cache are logged and skipped.
                _mitarbeiterCache.TryGetValue(keyMitarbeiter, out mitarbeiter);
                if (mitarbeiter == null)
                {
                    Logger.Warn($"No employee with Id {keyMitarbeiter} found, skipping");
                    continue;
                }

                sal_mitarbeiteradressen adresse;
                // The address stays null when the employee has no entry in the address cache.
                _adressenCache.TryGetValue(mitarbeiter, out adresse);
                // Throws a NullReferenceException if Year was never called, because the cache is
                // still null.
                var stelle = _stellenCache.Get(keyMitarbeiter);

                

                var betrag = (double)row.Values[columnNames["Betrag"]];
                var abrechnungsdatum = (DateTime)row.Values[columnNames["Abrechnungsdatum"]];
                var versicherungKey = (int?)row.Values[columnNames["VersicherungKey"]];
                // Convert.ToBoolean accepts both bit and numeric column values.
                var ueberschuss = Convert.ToBoolean(row.Values[columnNames["Ueberschuss"]]);
                var lohncode = ((string) row.Values[columnNames["Lohncode"]]).SecureTrim();
                var keyLohnart = (int) row.Values[columnNames["KeyLohnart"]];
                // Always wrapped in a value, so rows produced here never carry a null evaluation
                // type.
                var typJahresAuswertung =new TypJahresAuswertung?((TypJahresAuswertung)Convert.ToInt32(row.Values[columnNames["TypJahresAuswertung"]]));
                var einheit = (double?) row.Values[columnNames["Einheit"]];
                var loaBezeichnung0 = ((string)row.Values[columnNames["bezeichnung0"]]).SecureTrim();
                var loaBezeichnung1 = ((string)row.Values[columnNames["bezeichnung1"]]).SecureTrim();
                var loaBezeichnung2 = ((string)row.Values[columnNames["bezeichnung2"]]).SecureTrim();
                var loaBezeichnung3 = ((string)row.Values[columnNames["bezeichnung3"]]).SecureTrim();
                var ansatz = (double) row.Values[columnNames["Ansatz"]];
                var isAlwaysVisible = Convert.ToBoolean(row.Values[columnNames["IsAlwaysVisible"]]);
                var isInvisible = Convert.ToBoolean(row.Values[columnNames["IsInvisible"]]);
                var isBase = Convert.ToBoolean(row.Values[columnNames["IsBase"]]);
                var isAuxiliary = Convert.ToBoolean(row.Values[columnNames["IsAuxiliary"]]);
                var abteilungsKey = (int?)row.Values[columnNames["AbteilungsKey"]];
                var arbeitsortKey = (int?)row.Values[columnNames["ArbeitsortKey"]];
                var lohnstatusNr = (int?)row.Values[columnNames["LohnstatusNr"]];
                int fkLohnlauf = (int)row.Values[columnNames["LohnlaufKey"]];
                var salary = new SalaryCodeRow()
                {
                    Id = keyJahr,
                    FK_Lohnlauf = fkLohnlauf,

                    Language = _language,
                    Mitarbeiter = mitarbeiter,
                    Abrechnungsdatum = abrechnungsdatum,
                    Adresse = adresse,
                    Ansatz = ansatz,
                    Betrag = betrag,
                    Einheit = einheit,
                    IsAlwaysVisible = isAlwaysVisible,
                    IsAuxiliary = isAuxiliary,
                    IsBase = isBase,
                    IsInvisible = isInvisible,
                    KeyLohnart = keyLohnart,
                    LoaBezeichnung0 = loaBezeichnung0,
                    LoaBezeichnung1 = loaBezeichnung1,
                    LoaBezeichnung2 = loaBezeichnung2,
                    LoaBezeichnung3 = loaBezeichnung3,
                    Lohncode = lohncode,
                    Stelle = stelle,
                    TypJahresAuswertung = typJahresAuswertung,
                    VersicherungKey = versicherungKey,
                    Gender = mitarbeiter.FK_Anrede?.geschlecht.SecureTrim(),
                    Überschuss = ueberschuss,

                    AbteilungsKey = abteilungsKey,
                    ArbeitsortKey = arbeitsortKey,
                    LohnstatusNr = lohnstatusNr,

                };
                

                result.Add(salary);
            }
            // The left outer join to sal_jahrberkoord can return several rows for one sal_jahr
            // key; the result is reduced by that key (Id).
            return result.FilterDuplicates(x => x.Id);
        }

        /// <summary>
        /// One flattened row of the detail query, combined with the cached employee, address and
        /// position entities.
        /// </summary>
        private class SalaryCodeRow
        {
            /// <summary>
            /// Holds sal_jahr.Key_Jahr; used to remove duplicate rows.
            /// </summary>
            public int Id { get; set; }
            /// <summary>
            /// Payroll run key; FilterCumulatedQstValueInMultipleLL uses it to detect several runs
            /// in one month.
            /// </summary>
            public int FK_Lohnlauf { get; set; }
            
            public sal_mitarbeiter Mitarbeiter { get; set; }
            public sal_xxmitarbeiterstelle Stelle { get; set; }
            public sal_mitarbeiteradressen Adresse { get; set; }
            public DateTime Abrechnungsdatum { get; set; }

            /// <summary>
            /// Write-only from outside; only Description reads the language and the four
            /// designations.
            /// </summary>
            public Language Language { private get; set; }
            public int KeyLohnart { get; set; }
            public string LoaBezeichnung0 { private get; set; }
            public string LoaBezeichnung1 { private get; set; }
            public string LoaBezeichnung2 { private get; set; }
            public string LoaBezeichnung3 { private get; set; }

            /// <summary>
            /// Picks designation 0 for DE, 1 for FR, 2 for IT and 3 for EN, and falls back to
            /// designation 0 for any other language.
            /// </summary>
            public string Description()
            {
                switch (Language)
                {
                    case Commons.Language.DE:
                        return LoaBezeichnung0.SecureTrim();
                    case Commons.Language.FR:
                        return LoaBezeichnung1.SecureTrim();
                    case Commons.Language.IT:
                        return LoaBezeichnung2.SecureTrim();
                    case Commons.Language.EN:
                        return LoaBezeichnung3.SecureTrim();
                    default:
                        return LoaBezeichnung0.SecureTrim();

                }
            }

            public double? Einheit { get; set; }
            public double Ansatz { get; set; }
            public double Betrag { get; set; }
            public bool IsAlwaysVisible { get; set; }
            public bool IsInvisible { get; set; }
            public bool IsBase { get; set; }
            public bool IsAuxiliary { get; set; }
            public TypJahresAuswertung? TypJahresAuswertung { get; set; }
            public bool? Überschuss { get; set; }
            public string Lohncode { get; set; }
            public int? VersicherungKey { get; set; }
            public string Gender { get; set; }

            public int? AbteilungsKey { get; set; }
            public int? ArbeitsortKey { get; set; }
            public int? LohnstatusNr { get; set; }


            public override string ToString()
            {
                return $"SalaryCodeRow[KeyLohnart:{KeyLohnart},Lohncode:{Lohncode},Gender:{Gender}, VersicherungKey:{VersicherungKey}]";
            }
        }

        /// <summary>
        /// One bucket of rows that become a single SalaryCodeItem; the key properties are only read
        /// by ToString.
        /// </summary>
        private class SalaryGroupedItem
        {
            public int KeyLohnart { private get; set; }
            public string Lohncode { private get; set; }
            public string Gender { private get; set; }
            public List<SalaryCodeRow> SalaryCodeRows { get; set; }

            /// <summary>
            /// Null when the bucket has no rows, which Process skips.
            /// </summary>
            public SalaryCodeRow First
            {
                get
                {
                    return SalaryCodeRows.FirstOrDefault();
                }
            }

            

            public override string ToString()
            {
                return $"SalaryGroupedItem[KeyLohnart:{KeyLohnart},Lohncode:{Lohncode},Gender:{Gender}]";
            }
        }

        /// <summary>
        /// Counts distinct employees over the same joins and filters as SalaryExtendedQuery. The
        /// subquery joins each salary row to the single BUR position entry with the latest start
        /// date not after the salary date, so the workplace filter uses the location valid at that
        /// time.
        /// </summary>
        internal static string EmployeeCount(IRange<DateTime> date, List<int> mitarbeiterPKs, int? abteilung, int? arbeitsort, int? lohnstatus, bool showHilfsLohnarten)
        {

            //in the interest of performance: only check start month/year and end month/year, not as precise as the range

            string countQuery =
                @"select count ( distinct sal_jahr.FK_Pers) from sal_jahr left outer join sal_jahrberkoord on sal_jahr.Key_Jahr = sal_jahrberkoord.fk_jahr inner join sal_lohnarten on sal_jahr.FK_Lohnart = sal_lohnarten.Key_Lohnart inner join sal_xxmitarbeiterstelle on sal_jahr.FK_PersStelle = sal_xxmitarbeiterstelle.Key_MaStelle inner join sal_burstelle " +
                $" on sal_xxmitarbeiterstelle.Key_MaStelle = sal_burstelle.fk_Stelle_Key inner join sal_bur on sal_burstelle.fk_bur = sal_bur.BUR_ID inner join sal_ortschaften on sal_bur.PLZOrt_ID = sal_ortschaften.key_plzortnr left outer join sal_lohncodeHist on sal_jahrberkoord.fk_lchist = sal_lohncodeHist.key_lohncodeHist " +
                $"where YEAR(sal_jahr.datum) <= {date.End.Year} " +
                $"and YEAR(sal_jahr.datum) >= {date.Start.Year} " +
                $"and MONTH(sal_jahr.datum) <= {date.End.Month} " +
                $"and MONTH(sal_jahr.datum) >= {date.Start.Month} " + 
                " AND sal_burstelle.BURStell_ID =  ( \tselect top 1 BURStell_ID from sal_burstelle \tWHERE fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle   AND sal_burstelle.Von <= sal_jahr.datum \tORDER BY sal_burstelle.Von DESC  )";




            // Adds the employee restriction only for a non-empty list; null or empty counts all
            // employees.
            if (mitarbeiterPKs.IsNotNullOrEmpty())
            {
                countQuery += GetInClause(" sal_jahr.FK_Pers in ", mitarbeiterPKs);
            }
            if (abteilung.HasValue)
            {
                // Filter values are integers written straight into the SQL text.
                countQuery += $" and sal_xxmitarbeiterstelle.FK_Abteilung = {abteilung.Value} ";
            }
            if (arbeitsort.HasValue)
            {
                countQuery += $" and sal_ortschaften.key_plzortnr = {arbeitsort.Value} ";
            }
            if (lohnstatus.HasValue)
            {
                countQuery += $" and sal_xxmitarbeiterstelle.FK_Lohnstatus = {lohnstatus.Value} ";
            }
            // Unless auxiliary wage types are requested, rows whose wage type is flagged
            // b_hilfslohnart are excluded.
            if (!showHilfsLohnarten)
            {
                countQuery += $" and sal_lohnarten.b_hilfslohnart = 0";
            }
            return countQuery;
        }

        /// <summary>
        /// Each chunk returned by ChunkBy(500) becomes its own IN list, and the lists are ORed
        /// inside one AND group. Example: chunks [1,2] and [3] give " AND ( sal_jahr.FK_Pers in
        /// (1, 2) OR  sal_jahr.FK_Pers in  (3))".
        /// </summary>
        private static string GetInClause(string clause, List<int> entries)
        {
            var listOfLists = entries.ChunkBy(500);
            var parts = new List<string>();
            foreach (var list in listOfLists)
            {
                parts.Add(clause + " (" + string.Join(", ", list) + ")");
            }
            return " AND (" + string.Join(" OR ", parts) + ")";
        }

        /// <summary>
        /// Builds the detail query with the same FROM, WHERE and optional filters as EmployeeCount.
        /// Its column aliases are the keys that GetSalaryExtendedFromQuery looks up, so the two
        /// must be changed together.
        /// </summary>
        internal static string SalaryExtendedQuery(IRange<DateTime> date, List<int> mitarbeiterPKs, int? abteilung, int? arbeitsort, int? lohnstatus, bool showHilfsLohnarten)
        {
            // Selects columns that the row mapping does not read (such as VersTyp, Fixiert and
            // StelleKey) alongside the ones it maps.
            string extendedQuery =
                @"select sal_jahrberkoord.VersTyp,sal_jahrberkoord.VersCtrl,sal_lohncodeHist.Von,sal_lohncodeHist.Bis,sal_xxmitarbeiterstelle.austrittaufheben as IsNachzahlungNachAustritt,sal_xxmitarbeiterstelle.FK_Abteilung as AbteilungsKey,sal_ortschaften.key_plzortnr as ArbeitsortKey,sal_xxmitarbeiterstelle.FK_Lohnstatus as LohnstatusNr,sal_jahr.Key_Jahr as KeyJahr,sal_jahr.Einheit as Einheit, sal_jahr.FK_Pers as MitarbeiterKey,sal_jahr.FK_PersStelle as StelleKey,sal_jahr.Betrag as Betrag,sal_jahr.Fixiert as Fixiert,sal_jahr.FK_LohnLauf as LohnlaufKey,sal_jahr.datum as Abrechnungsdatum,sal_jahr.fk_vorerfassung as VorerfassungsKey, sal_jahr.Ansatz, sal_xxmitarbeiterstelle.Stelle_Eintritt as Stelle_Eintritt,sal_xxmitarbeiterstelle.Stelle_Austritt as Stelle_Austritt,sal_jahrberkoord.key_jahrberkoor as KeyJahrBerKoord,sal_jahrberkoord.fk_vers as VersicherungKey,sal_jahrberkoord.IsUeberschuss as Ueberschuss,sal_jahrberkoord.Lohncode as Lohncode,sal_lohnarten.Key_Lohnart as KeyLohnart,sal_lohnarten.b_immersichtbar as IsAlwaysVisible,sal_lohnarten.b_unsichtbar as IsInvisible,sal_lohnarten.b_basislohnart as IsBase,sal_lohnarten.b_hilfslohnart as IsAuxiliary,sal_lohnarten.TypJahresAuswertung as TypJahresAuswertung,sal_lohnarten.bezeichnung0, sal_lohnarten.bezeichnung1, sal_lohnarten.bezeichnung2, sal_lohnarten.bezeichnung3 from sal_jahr left outer join sal_jahrberkoord on sal_jahr.Key_Jahr = sal_jahrberkoord.fk_jahr inner join sal_lohnarten on sal_jahr.FK_Lohnart = sal_lohnarten.Key_Lohnart inner join sal_xxmitarbeiterstelle on sal_jahr.FK_PersStelle = sal_xxmitarbeiterstelle.Key_MaStelle inner join sal_burstelle " +
                    $" on sal_xxmitarbeiterstelle.Key_MaStelle = sal_burstelle.fk_Stelle_Key inner join sal_bur on sal_burstelle.fk_bur = sal_bur.BUR_ID inner join sal_ortschaften on sal_bur.PLZOrt_ID = sal_ortschaften.key_plzortnr left outer join sal_lohncodeHist on sal_jahrberkoord.fk_lchist = sal_lohncodeHist.key_lohncodeHist " +
                    $"where YEAR(sal_jahr.datum) <= {date.End.Year} " +
                    $"and YEAR(sal_jahr.datum) >= {date.Start.Year} " +
                    $"and MONTH(sal_jahr.datum) <= {date.End.Month} " +
                    $"and MONTH(sal_jahr.datum) >= {date.Start.Month} " +
                    " AND sal_burstelle.BURStell_ID =  ( \tselect top 1 BURStell_ID from sal_burstelle \tWHERE fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle   AND sal_burstelle.Von <= sal_jahr.datum \tORDER BY sal_burstelle.Von DESC  )";

            // The same optional filter clauses as in EmployeeCount follow, so the count and the
            // detail rows describe the same set of employees.
            if (mitarbeiterPKs.IsNotNullOrEmpty())
            {
                extendedQuery += GetInClause(" sal_jahr.FK_Pers in ", mitarbeiterPKs);
            }
            if (abteilung.HasValue)
            {
                extendedQuery += $" and sal_xxmitarbeiterstelle.FK_Abteilung = {abteilung.Value} ";
            }
            if (arbeitsort.HasValue)
            {
                extendedQuery += $" and sal_ortschaften.key_plzortnr = {arbeitsort.Value} ";
            }
            if (lohnstatus.HasValue)
            {
                extendedQuery += $" and sal_xxmitarbeiterstelle.FK_Lohnstatus = {lohnstatus.Value} ";
            }
            if (!showHilfsLohnarten)
            {
                extendedQuery += $" and sal_lohnarten.b_hilfslohnart = 0";
            }
            return extendedQuery;
        }
    }
}
