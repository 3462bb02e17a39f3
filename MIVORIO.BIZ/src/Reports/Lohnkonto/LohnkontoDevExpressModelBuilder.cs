/*
 * Builds the model for a yearly per-employee report from XPO data. The constructor caches every
 * sal_mitarbeiter and their addresses, Year sets up a lazy cache of positions for the chosen year,
 * and Build runs a count query for progress reporting before it assembles the Company. Salary rows
 * come from one metadata query and are turned into SalaryCodeRow objects by
 * GetSalaryExtendedFromQuery. AggregateData then groups them per employee and per wage category,
 * and Process and GetSalaryItems spread each group into per-month totals, with an optional recap
 * from LohnkontoRekapModelBuilder. Year must run before Build, because _stellenCache is only
 * assigned there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.DataAccess;
using Payroll.DataAccess.Extensions;
using Payroll.DataAccess.Reports;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Reports.Lohnkonto
{
    /// <summary>
    /// Filter settings such as _dateRange, _selection, _year, _language and _showZero are inherited
    /// from LohnkontoModelBuilderBase and are read by the queries and the aggregation below.
    /// </summary>
    public class LohnkontoDevExpressModelBuilder : LohnkontoModelBuilderBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Loaded once in the constructor and used only for the Company name, address, zip and town
        /// in CreateData.
        /// </summary>
        private readonly sal_firma _firma;
        
        /// <summary>
        /// The DAOs are resolved from the Bootstrapper container when the field initializers run,
        /// before the constructor body uses the address DAO.
        /// </summary>
        private readonly MitarbeiterAdressen _mitarbeiterAdressenDao = Bootstrapper.GetInstance<MitarbeiterAdressen>();
        private readonly MitarbeiterStelle _mitarbeiterStelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
        private readonly LA_Loa _lA_Loa = Bootstrapper.GetInstance<LA_Loa>();
        
        private Company _company;
        
        /// <summary>
        /// Keyed by the employee objects taken from _mitarbeiterCache, so the lookups in
        /// GetSalaryExtendedFromQuery pass those same instances.
        /// </summary>
        private readonly Dictionary<sal_mitarbeiter, sal_mitarbeiteradressen> _adressenCache;
        /// <summary>
        /// Keyed by key_mitarbeiter; a query row whose MitarbeiterKey is not in here is skipped
        /// with a warning.
        /// </summary>
        private readonly Dictionary<int, sal_mitarbeiter> _mitarbeiterCache;
        /// <summary>
        /// Stays null until Year is called, and GetSalaryExtendedFromQuery calls Get on it for
        /// every row.
        /// </summary>
        private LazyDictionaryCache<int, sal_xxmitarbeiterstelle> _stellenCache;

        /// <summary>
        ///     Default Constructor
        /// </summary>
        public LohnkontoDevExpressModelBuilder()
        {
            _firma = Firma.StandardFirmaData();
            // Loads all employees of the default session up front, and ToDictionary throws if two
            // share a key_mitarbeiter.
            _mitarbeiterCache =
                new XPCollection<sal_mitarbeiter>(XpoDefault.Session).ToDictionary(x => x.key_mitarbeiter);
            var employees = _mitarbeiterCache.Values.ToList();
            // Addresses for every cached employee are bulk-loaded in one call instead of one
            // lookup per salary row.
            _adressenCache = _mitarbeiterAdressenDao.BulkLoadLohnblattAdresse(employees);
        }

        /// <summary>
        /// Besides storing the year, this rebuilds the position cache so it is scoped to that year;
        /// calling Year again replaces the previous cache.
        /// </summary>
        public override LohnkontoModelBuilderBase Year(int year)
        {
            base.Year(year);
            // The loader delegate reads _year when it runs, which is after base.Year has set it.
            _stellenCache = new LazyDictionaryCache<int, sal_xxmitarbeiterstelle>().Load(() =>
                _mitarbeiterStelleDao.AlleAktuelleStellenImJahr(_year));
            return this;
        }


        /// <summary>
        ///     Build the ILohnkontoData
        /// </summary>
        /// <returns>ILohnkontoData</returns>
        public override LohnkontoPersonModel Build()
        {
            Logger.Debug("Building ILohnkontoData Data ");
            // The count uses the same filters as the salary query in GetEmployees, so the progress
            // maximum matches the employees that will be aggregated.
            var employeeCount = (int)XpoDefault.Session.ExecuteScalar(EmployeeCountQuery(_dateRange, _selection, _abteilung,
                _arbeitsort, _lohnstatus,
                _showHilfslohnarten));
            // The maximum passed to listeners is the employee count plus four.
            NotifyMaxCountHandler?.Invoke(this, new GenericEventArgs<int>(employeeCount + 4));
            // CreateData is called from inside the initializer, so CreatedOn is taken just before
            // the data query runs.
            return new LohnkontoPersonModel { CreatedOn = DateTime.Now, Data = CreateData() };
        }

        /// <summary>
        /// Fetches and aggregates the employees first, then wraps them in a Company with the header
        /// fields from _firma, and adds the recap only when _mitRekap is set.
        /// </summary>
        private Company CreateData()
        {
            var employees = GetEmployees();
            // Null-conditional access on fk_plzortnr leaves Zip and Town null when the company has
            // no zip/town record.
            _company = new Company
            {
                Name = _firma.bezeichnung.SecureTrim(), Adress = _firma.strasse.SecureTrim(),
                Zip = _firma.fk_plzortnr?.plz.SecureTrim(), Town = _firma.fk_plzortnr?.ort.SecureTrim(),
                Employees = employees.OrderBy(i => _selection.IndexOf(i.Id)).ToList()
            };
            if (_mitRekap)
            {
                NotifyProgressHandler?.Invoke(this, new ProgressEventArgs { Text = Properties.Resources.LohnkontoReport_Rekap });
                // The recap builder receives the unordered list returned by GetEmployees, while
                // the company itself gets the list sorted by selection order.
                _company.Recapitulation = CreateRekap(_company, employees);
            }

            return _company;
        }

        private List<RecapitulationItem> CreateRekap(Company company, List<Employee> employees)
        {
            Logger.Debug("Creating Rekap");
            var builder = new LohnkontoRekapModelBuilder(company, employees, _showZero, _beitragKtgUvgz, _lohnKtgUvgz);
            return builder.Build();
        }

        /// <summary>
        /// Runs a single query that returns both column metadata and rows, converts it into flat
        /// SalaryCodeRow objects, then aggregates them into one Employee per employee key.
        /// </summary>
        private List<Employee> GetEmployees()
        {
            Logger.Debug("Getting Salary Data from DB");
            NotifyProgressHandler?.Invoke(this,
                new ProgressEventArgs { Text = Properties.Resources.LohnkontoReport_DBData ?? "" });
            var unitOfWork = XpoDefault.Session;
            var data = unitOfWork.ExecuteQueryWithMetadata(SalaryExtendedQuery(_dateRange, _selection,
                _abteilung, _arbeitsort, _lohnstatus, _showHilfslohnarten));
            var salaries = GetSalaryExtendedFromQuery(data);
            Logger.Debug("Salary Data got");
            return AggregateData(salaries);
        }

        /// <summary>
        /// Each employee's rows are split into four kinds of groups, each group becomes one
        /// SalaryCodeItem in Process, and the result is sorted into the order of _selection.
        /// </summary>
        private List<Employee> AggregateData(List<SalaryCodeRow> flatSalaries)
        {
            Logger.Debug("Aggregating Salary Data ");
            var employees = new List<Employee>();
            // Grouping is by the cached sal_mitarbeiter instance, so all rows of one employee
            // share one key because they were all resolved from _mitarbeiterCache.
            foreach (var mitarbeiterGroup in flatSalaries.GroupBy(x => x.Mitarbeiter))
            {
                var mitarbeiter = mitarbeiterGroup.Key;
                NotifyProgressHandler?.Invoke(this, new ProgressEventArgs
                {
                    Text = string.Format(Properties.Resources.LohnkontoReport_AggregatingEmpl,
                        mitarbeiter?.PersNr.SecureTrim() + "-" + mitarbeiter?.Name.SecureTrim() + " " +
                        mitarbeiter?.Vorname.SecureTrim())
                });
                // Address and position are taken from the first row only, because every row of one
                // employee was filled from the same caches.
                var adressen = mitarbeiterGroup.First().Adresse;
                // When the year's position cache had no entry for this employee, the last position
                // up to _year is fetched directly from the DAO.
                var stellen = mitarbeiterGroup.First().Stelle ??
                              _mitarbeiterStelleDao.GetLetzteStelleBisJahr(mitarbeiter.key_mitarbeiter, _year);
                // Department, position and role each get one selector per Bezeichnung column and
                // are resolved for _language when the Employee is filled.
                var abteilung = new Translator<sal_abteilungen>(stellen.FK_Abteilung, x => x.Bezeichnung0.SecureTrim(),
                    x => x.Bezeichnung1.SecureTrim(), x => x.Bezeichnung2.SecureTrim(),
                    x => x.Bezeichnung3.SecureTrim());
                var position = new Translator<sal_Stellen>(stellen.FK_Stelle, x => x.Bezeichnung0.SecureTrim(),
                    x => x.Bezeichnung1.SecureTrim(), x => x.Bezeichnung2.SecureTrim(),
                    x => x.Bezeichnung3.SecureTrim());
                var role =
                    new Translator<sal_funktionen>(stellen.FK_Funktion, x => x.Bezeichnung0.SecureTrim(),
                        x => x.Bezeichnung1.SecureTrim(), x => x.Bezeichnung2.SecureTrim(),
                        x => x.Bezeichnung3.SecureTrim());

                // The Militaereinteilung value is used whenever it is non-empty; only otherwise
                // does the AHVNr become the SocialSecurityNr.
                var svNr = string.IsNullOrEmpty(mitarbeiter?.Militaereinteilung)
                    ? mitarbeiter?.AHVNr.SecureTrim()
                    : mitarbeiter?.Militaereinteilung.SecureTrim();
                // Id falls back to -1 when there is no employee object.
                var employee = new Employee
                {
                    Id = mitarbeiter?.key_mitarbeiter ?? -1,
                    Code = mitarbeiter?.PersNr.SecureTrim(),
                    Address = adressen.strasse.SecureTrim(),
                    HouseNr = adressen.HouseNr.SecureTrim(),
                    DateOfBirth = mitarbeiter?.GebDatum,
                    DateOfJoining = stellen.Stelle_Eintritt,
                    DateOfLeaving = stellen.Stelle_Austritt,
                    Department = abteilung.Translate(_language),
                    Position = position.Translate(_language),
                    Role = role.Translate(_language),
                    FirstName = mitarbeiter?.Vorname.SecureTrim(),
                    LastName = mitarbeiter?.Name.SecureTrim(),
                    Gender = mitarbeiter?.FK_Anrede?.geschlecht
                        .SecureTrim(),
                    PersNumber = mitarbeiter?.PersNr.SecureTrim(),
                    SocialSecurityNr = svNr,
                    Town = adressen.fk_plzort?.ort.SecureTrim(),
                    Zip = adressen.fk_plzort?.plz.SecureTrim(),
                    PartTimePercentage = stellen.Stelle_Pensum
                };
                var groupedItems = new List<SalaryGroupedItem>();

                // Rows whose TypJahresAuswertung is in _beitragKtgUvgz are grouped per KeyLohnart,
                // Lohncode and Gender, so the same wage type with two genders yields two items.
                var rowsWithCode = mitarbeiterGroup.Where(x =>
                        x.TypJahresAuswertung.HasValue && _beitragKtgUvgz.Contains(x.TypJahresAuswertung.Value))
                    .GroupBy(x => new { x.KeyLohnart, x.Lohncode, x.Gender })
                    .Select(y => new SalaryGroupedItem
                    {
                        KeyLohnart = y.Key.KeyLohnart,
                        Lohncode = y.Key.Lohncode,
                        Gender = y.Key.Gender,
                        SalaryCodeRows = y.ToList()
                    }).ToList();
                groupedItems.AddRange(rowsWithCode);

                // Rows typed in _lohnKtgUvgz are grouped by KeyLohnart and Lohncode only.
                var rowsWithCodeLohnanspruch = mitarbeiterGroup.Where(x =>
                        x.TypJahresAuswertung.HasValue && _lohnKtgUvgz.Contains(x.TypJahresAuswertung.Value))
                    .GroupBy(x => new { x.KeyLohnart, x.Lohncode })
                    .Select(y => new SalaryGroupedItem
                    {
                        KeyLohnart = y.Key.KeyLohnart,
                        Lohncode = y.Key.Lohncode,
                        SalaryCodeRows = y.ToList()
                    }).ToList();
                groupedItems.AddRange(rowsWithCodeLohnanspruch);

                // Rows typed in _lohnUvg are grouped the same way, by KeyLohnart and Lohncode.
                var rowsWithCodeLohn = mitarbeiterGroup.Where(x =>
                        x.TypJahresAuswertung.HasValue && _lohnUvg.Contains(x.TypJahresAuswertung.Value))
                    .GroupBy(x => new { x.KeyLohnart, x.Lohncode })
                    .Select(y => new SalaryGroupedItem
                    {
                        KeyLohnart = y.Key.KeyLohnart,
                        Lohncode = y.Key.Lohncode,
                        SalaryCodeRows = y.ToList()
                    }).ToList();
                groupedItems.AddRange(rowsWithCodeLohn);

                // Everything untyped or typed outside all three sets is grouped by KeyLohnart
                // alone, so Lohncode does not split these items.
                var rowsWithoutCode = mitarbeiterGroup
                    .Where(x => !x.TypJahresAuswertung.HasValue || (
                        !_lohnKtgUvgz.Contains(x.TypJahresAuswertung.Value) &&
                        !_beitragKtgUvgz.Contains(x.TypJahresAuswertung.Value) &&
                        !_lohnUvg.Contains(x.TypJahresAuswertung.Value)))
                    .GroupBy(x => x.KeyLohnart)
                    .Select(y => new SalaryGroupedItem
                    {
                        KeyLohnart = y.Key,
                        SalaryCodeRows = y.ToList()
                    }).ToList();
                groupedItems.AddRange(rowsWithoutCode);

                Process(groupedItems, employee);
                employees.Add(employee);
            }

            Logger.Debug("Aggregating Salary Data done");

            // IndexOf returns -1 for an id not in _selection, so such employees sort ahead of
            // selected ones; with selection [7, 3], employee 3 comes after employee 7.
            return employees.OrderBy(i => _selection.IndexOf(i.Id)).ToList();
        }

        /// <summary>
        /// Turns each group into one SalaryCodeItem whose header fields come from the group's first
        /// row and whose month slots hold that group's per-month totals, then stores them on the
        /// employee sorted by wage type.
        /// </summary>
        private void Process(List<SalaryGroupedItem> items, Employee employee)
        {
            var salaryCodeItems = new List<SalaryCodeItem>();

            foreach (var salaryGroupedItem in items)
            {
                var salaryCodeRows = salaryGroupedItem.SalaryCodeRows;
                var first = salaryGroupedItem.First;
                // Empty groups yield a null First and produce no item.
                if (first == null)
                {
                    continue;
                }

                // For types in _qstSumAuswertungen, the rows are reduced before summing, so that
                // at most one row per month remains when a month mixes several salary runs.
                if (first.TypJahresAuswertung.HasValue &&
                    _qstSumAuswertungen.Contains(first.TypJahresAuswertung.Value))
                {
                    salaryCodeRows = FilterCumulatedQstValueInMultipleLL(salaryCodeRows);
                }

                // SalaryYear is taken from the first row's Abrechnungsdatum, so the item carries
                // the year of whichever row comes first in the group.
                var salaryCode = new SalaryCodeItem
                {
                    Employee = employee,
                    SalaryYear = first.Abrechnungsdatum.Year,
                    InsuranceCode = first.Lohncode,
                    Code = first.KeyLohnart.ToString(),
                    Gender = employee.Gender,
                    Description = first.Description(),
                    IsAlwaysVisible = first.IsAlwaysVisible,
                    IsInvisible = first.IsInvisible,
                    IsBase = first.IsBase,
                    IsAuxiliary = first.IsAuxiliary,
                    Insurance = first.VersicherungKey,
                    IsExcess = first.Überschuss ?? false,
                    YearlyOverviewType = (int?)first.TypJahresAuswertung,
                    WageStatement = LA_Loa.GetZiffer(first.KeyLohnart)
                };

                // Keys are month numbers 1 to 12; a month with no rows has no key and its property
                // below stays unset.
                var salaryItems = GetSalaryItems(salaryCodeRows);

                if (salaryItems.TryGetValue(1, out var january))
                {
                    salaryCode.January = january;
                }

                if (salaryItems.TryGetValue(2, out var february))
                {
                    salaryCode.February = february;
                }

                if (salaryItems.TryGetValue(3, out var march))
                {
                    salaryCode.March = march;
                }

                if (salaryItems.TryGetValue(4, out var april))
                {
                    salaryCode.April = april;
                }

                if (salaryItems.TryGetValue(5, out var may))
                {
                    salaryCode.May = may;
                }

                if (salaryItems.TryGetValue(6, out var june))
                {
                    salaryCode.June = june;
                }

                if (salaryItems.TryGetValue(7, out var july))
                {
                    salaryCode.July = july;
                }

                if (salaryItems.TryGetValue(8, out var august))
                {
                    salaryCode.August = august;
                }

                if (salaryItems.TryGetValue(9, out var september))
                {
                    salaryCode.September = september;
                }

                if (salaryItems.TryGetValue(10, out var october))
                {
                    salaryCode.October = october;
                }

                if (salaryItems.TryGetValue(11, out var november))
                {
                    salaryCode.November = november;
                }

                if (salaryItems.TryGetValue(12, out var december))
                {
                    salaryCode.December = december;
                }

                salaryCodeItems.Add(salaryCode);
            }

            // Code is KeyLohnart as text, so it is parsed back to a number for sorting; "10" then
            // sorts after "9", not before it as a string sort would place it.
            employee.SalaryCodes = salaryCodeItems.OrderBy(x => double.Parse(x.Code)).ToList();
        }

        /// <summary>
        /// Buckets the rows by month of Abrechnungsdatum. A month whose rows share one FK_Lohnlauf
        /// keeps all of them, and a month spread over several runs keeps only the row with the
        /// latest Abrechnungsdatum.
        /// </summary>
        private List<SalaryCodeRow> FilterCumulatedQstValueInMultipleLL(List<SalaryCodeRow> salariesInGroup)
        {
            var result = new List<SalaryCodeRow>();
            var taxPerPeriod = salariesInGroup.GroupBy(x => x.Abrechnungsdatum.Month)
                .ToDictionary(x => x.Key, y => y.ToList());

            // An empty input produces an empty dictionary and is returned unchanged.
            if (taxPerPeriod.IsNullOrEmpty())
            {
                return salariesInGroup;
            }

            foreach (var item in taxPerPeriod)
            {
                if (item.Value.Select(x => x.FK_Lohnlauf).Distinct().Count() == 1)
                {
                    result.AddRange(item.Value);
                }
                else
                {
                    // Example: March rows from runs 10 (dated 25 March) and 11 (dated 31 March)
                    // reduce to the single 31 March row, so its value is not added to the earlier
                    // one.
                    var taxWithLatestDate = item.Value.OrderByDescending(x => x.Abrechnungsdatum)
                        .FirstOrDefault();
                    if (taxWithLatestDate != null)
                    {
                        result.Add(taxWithLatestDate);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Groups the rows by month and sums Betrag, Einheit and Ansatz into one SalaryItem per
        /// month, keyed by month number.
        /// </summary>
        private Func<List<SalaryCodeRow>, Dictionary<int, SalaryItem>> GetSalaryItems =>
            salaries => salaries.GroupBy(x => x.Abrechnungsdatum.Month).Select(item =>
            {
                double? sum = item.ToList().Sum(x => x.Betrag);
                // A zero total is blanked unless _showZero is set; rows of 1000 and -1000 in one
                // month give an Amount of null, not 0.
                if (sum.IsNumericNullOrZero() && !_showZero)
                {
                    sum = null;
                }

                // Unity and Valuation are summed as well but are never blanked, so a month can
                // keep them while its Amount is null.
                return new SalaryItem(item.Key)
                {
                    Amount = sum,
                    Unity = item.ToList().Sum(x => x.Einheit) ?? default,
                    Valuation = item.ToList().Sum(x => x.Ansatz)
                };
            }).ToDictionary(i => i.Month);

        /// <summary>
        /// ResultSet[0] holds the column metadata and ResultSet[1] the data rows, so each value is
        /// read by looking up its column position by name.
        /// </summary>
        private List<SalaryCodeRow> GetSalaryExtendedFromQuery(SelectedData data)
        {
            var columns = data.ResultSet[0].ColumnNames();
            var res = new List<SalaryCodeRow>();
            foreach (SelectStatementResultRow row in data.ResultSet[1].Rows)
            {
                // KeyJahr becomes the row Id, which is what the duplicate filter at the end
                // compares.
                var id = (int)row.Values[columns["KeyJahr"]];
                var mitarbeiterKey = (int)row.Values[columns["MitarbeiterKey"]];
                _mitarbeiterCache.TryGetValue(mitarbeiterKey, out var mitarbeiter);
                if (mitarbeiter == null)
                {
                    Logger.Warn($"No employee with Id {mitarbeiterKey} found, skipping");
                    continue;
                }

                // An employee without a cached address gets a null Adresse.
                _adressenCache.TryGetValue(mitarbeiter, out var adresse);
                var stelle = _stellenCache.Get(mitarbeiterKey);
                var betrag = (double)row.Values[columns["Betrag"]];
                var abrechnungsdatum = (DateTime)row.Values[columns["Abrechnungsdatum"]];
                var versicherungKey = (int?)row.Values[columns["VersicherungKey"]];
                var ueberschuss = Convert.ToBoolean(row.Values[columns["Ueberschuss"]]);
                var lohncode = ((string)row.Values[columns["Lohncode"]]).SecureTrim();
                var keyLohnart = (int)row.Values[columns["KeyLohnart"]];
                // The value is always wrapped in a nullable that has a value, cast from whatever
                // integer the column holds.
                var typJahr = new TypJahresAuswertung?(
                    (TypJahresAuswertung)Convert.ToInt32(row.Values[columns["TypJahresAuswertung"]]));
                var einheit = (double?)row.Values[columns["Einheit"]];
                var bezeichnung0 = ((string)row.Values[columns["bezeichnung0"]]).SecureTrim();
                var bezeichnung1 = ((string)row.Values[columns["bezeichnung1"]]).SecureTrim();
                var bezeichnung2 = ((string)row.Values[columns["bezeichnung2"]]).SecureTrim();
                var bezeichnung3 = ((string)row.Values[columns["bezeichnung3"]]).SecureTrim();
                var ansatz = (double)row.Values[columns["Ansatz"]];
                var isAlwaysVisible = Convert.ToBoolean(row.Values[columns["IsAlwaysVisible"]]);
                var isInvisible = Convert.ToBoolean(row.Values[columns["IsInvisible"]]);
                var isBase = Convert.ToBoolean(row.Values[columns["IsBase"]]);
                var isAuxiliary = Convert.ToBoolean(row.Values[columns["IsAuxiliary"]]);
                var abteilungsKey = (int?)row.Values[columns["AbteilungsKey"]];
                var arbeitsortKey = (int?)row.Values[columns["ArbeitsortKey"]];
                var lohnstatusNr = (int?)row.Values[columns["LohnstatusNr"]];
                var lohnlaufKey = (int)row.Values[columns["LohnlaufKey"]];

                res.Add(new SalaryCodeRow
                {
                    Id = id,
                    FK_Lohnlauf = lohnlaufKey,
                    Language = _language,
                    Mitarbeiter = mitarbeiter,
                    Gender = mitarbeiter.FK_Anrede?.geschlecht.SecureTrim(),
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
                    LoaBezeichnung0 = bezeichnung0,
                    LoaBezeichnung1 = bezeichnung1,
                    LoaBezeichnung2 = bezeichnung2,
                    LoaBezeichnung3 = bezeichnung3,
                    Lohncode = lohncode,
                    Stelle = stelle,
                    TypJahresAuswertung = typJahr,
                    VersicherungKey = versicherungKey,
                    Überschuss = ueberschuss,
                    AbteilungsKey = abteilungsKey,
                    ArbeitsortKey = arbeitsortKey,
                    LohnstatusNr = lohnstatusNr
                });
            }

            // Rows with the same Id are collapsed into one before aggregation, so a row returned
            // twice by the query is not counted twice.
            return res.FilterDuplicates(x => x.Id);
        }

        /// <summary>
        /// Holds one group of an employee's rows; the key properties have private getters and are
        /// read only by ToString.
        /// </summary>
        private class SalaryGroupedItem
        {
            public int KeyLohnart { private get; set; }
            public string Lohncode { private get; set; }
            public string Gender { private get; set; }
            public List<SalaryCodeRow> SalaryCodeRows { get; set; }

            /// <summary>
            /// Returns null for an empty list, which Process checks before using it.
            /// </summary>
            public SalaryCodeRow First => SalaryCodeRows.FirstOrDefault();

            public override string ToString() =>
                $"SalaryGroupedItem[KeyLohnart:{KeyLohnart},Lohncode:{Lohncode},Gender:{Gender}]";
        }

        /// <summary>
        /// One flattened query row with its employee, position and address already resolved from
        /// the caches.
        /// </summary>
        protected class SalaryCodeRow
        {
            public int Id { get; set; }
            public int FK_Lohnlauf { get; set; }
            public sal_mitarbeiter Mitarbeiter { get; set; }
            public sal_xxmitarbeiterstelle Stelle { get; set; }
            public sal_mitarbeiteradressen Adresse { get; set; }
            public DateTime Abrechnungsdatum { get; set; }
            public Language Language { private get; set; }
            public int KeyLohnart { get; set; }
            public string LoaBezeichnung0 { private get; set; }
            public string LoaBezeichnung1 { private get; set; }
            public string LoaBezeichnung2 { private get; set; }
            public string LoaBezeichnung3 { private get; set; }

            public string Description() => Language switch
            {
                Language.DE => LoaBezeichnung0.SecureTrim(),
                Language.I => LoaBezeichnung1.SecureTrim(),
                Language.FR => LoaBezeichnung2.SecureTrim(),
                Language.EN => LoaBezeichnung3.SecureTrim(),
                _ => LoaBezeichnung0.SecureTrim()
            };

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

            public override string ToString() =>
                $"SalaryCodeRow[KeyLohnart:{KeyLohnart},Lohncode:{Lohncode},Gender:{Gender}, VersicherungKey:{VersicherungKey}]";
        }
    }
}
