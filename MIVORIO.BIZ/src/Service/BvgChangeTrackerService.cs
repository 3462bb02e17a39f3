/*
 * Gathers, for one month, the BVG-relevant change items of each employee and returns them keyed by
 * employee id, saving a fresh BVG forecast when an entry or a monthly-salary mutation is found.
 * GetChanges drives everything: entry and leave changes come first, and only the employees they
 * name are recorded so the later sources (employment, salary, address, pension and code-mapping
 * changes) skip them. Those later sources compare the latest default payroll runs. Every candidate
 * list passes through Add, which drops employees that fail IsBVGRelevant, and at the end every
 * item's ValidAsOf is set to the requested date.
 */
using Commons;
using DevExpress.Xpo;
using NLog;
using Payroll.Model;
using Payroll.Model.API;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class BvgChangeTrackerService
    {
        static readonly ILogger Logger = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Mutation subtypes that trigger a recalculated forecast in NeedsNewForecast; only
        /// MonthlySalary is listed.
        /// </summary>
        private System.Collections.Generic.List<Commons.BVGMutationType> ForecastChangeMutationType
            = new List<Commons.BVGMutationType> { Commons.BVGMutationType.MonthlySalary };

        private readonly Lohnlauf _lohnlaufDao;

        private readonly MitarbeiterStelle _mitarbeiterStelleDao;
        private readonly MitarbeiterStelleHistoryDao _mitarbeiterStelleHistoryDao;
        private readonly MitarbeiterHistoryDao _mitarbeiterHistoryDao;
        private readonly Mitarbeiter _mitarbeiterDao;
        private readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao;
        private readonly LohncodeHistory _lohncodeHistoryDao;
        private readonly SalärFeldHistoryDao _salärFeldHistoryDao;
        private readonly MitarbeiterAddressesHistoryDao _mitarbeiterAddressesHistoryDao;
        private readonly BvgDataService _bvgDataService;
        private readonly BvgCalculationService _bvgCalculationService;

        public BvgChangeTrackerService(Lohnlauf lohnlauf,
            MitarbeiterStelle mitarbeiterStelleDao,
            MitarbeiterStelleHistoryDao mitarbeiterStelleHistoryDao,
            LohncodeMAHistMappingDao lohncodeMaHistMappingDao,
            LohncodeHistory lohncodeHistoryDao,
            SalärFeldHistoryDao salärFeldHistoryDao,
            MitarbeiterAddressesHistoryDao mitarbeiterAddressesHistoryDao,
            MitarbeiterHistoryDao mitarbeiterHistoryDao,
            Mitarbeiter mitarbeiterDao,
            BvgDataService bvgDataService)
        {
            _lohnlaufDao = lohnlauf;
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
            _mitarbeiterStelleHistoryDao = mitarbeiterStelleHistoryDao;
            _lohncodeMaHistMappingDao = lohncodeMaHistMappingDao;
            _lohncodeHistoryDao = lohncodeHistoryDao;
            _salärFeldHistoryDao = salärFeldHistoryDao;
            _mitarbeiterAddressesHistoryDao = mitarbeiterAddressesHistoryDao;
            _mitarbeiterHistoryDao = mitarbeiterHistoryDao;
            _mitarbeiterDao = mitarbeiterDao;

            _bvgDataService = bvgDataService;
            // The calculation service is built here rather than injected, so every forecast in
            // AddBvgData uses this one instance.
            _bvgCalculationService = new BvgCalculationService();

        }



        /// <summary>
        /// Returns the change items for the month of date, keyed by employee id; one XPO session
        /// serves all relevance checks made through Add.
        /// </summary>
        public Dictionary<int, List<BvgChangeItem>> GetChanges(DateTime date)
        {
            Logger.Debug("Getting BVG Mutationen");

            var retVal = new Dictionary<int, List<BvgChangeItem>>();

            // Filled only from entry/leave results, and even for employees Add rejected, so every
            // later source skips those employees.
            var changedEmployees = new HashSet<int>();
            using (var session = new DevExpress.Xpo.Session())
            {

                Logger.Debug("Getting Eintritte und Austritte");
                foreach (var entryLeaveChange in GetEntryLeaveChanges(date))
                {
                    Logger.Debug($"adding E/A Mutation:{entryLeaveChange.Key},{entryLeaveChange.Value}");
                    Add(session, retVal, entryLeaveChange.Key, entryLeaveChange.Value, date);
                    changedEmployees.Add(entryLeaveChange.Key);
                };

                Logger.Debug("Getting Employment changes");
                // The ids of these runs feed every later DAO call; the first id also selects the
                // employee proxies.
                var last2Ll = _lohnlaufDao.GetLast2LL(date, Lohnlauf.LohnlaufTyp.DEFAULT);
                var lohnLaufIds = last2Ll.Select(x => x.key_Lohnlauf).ToList();

                // If no run is returned, First throws InvalidOperationException; employees flagged
                // IsNachzahlungNachAustritt are excluded from all later checks.
                var employees = _mitarbeiterDao.GetEmployeeProxies(lohnLaufIds.First( )).Where(x => !x.IsNachzahlungNachAustritt).ToList();
               
                foreach (var pair in _mitarbeiterStelleHistoryDao.GetEmploymentChanges(date, lohnLaufIds, employees))
                {
                    if (!changedEmployees.Contains(pair.Key))
                    {
                        // Each source yields one item per employee, wrapped in a list for Add; the
                        // forecast is still saved even when Add drops the employee as not
                        // relevant.
                        Add(session, retVal, pair.Key, pair.Value.AsList(), date);
                        if (NeedsNewForecast(pair.Value))
                        {
                            AddBvgData(pair.Key, date);
                        }
                    };

                }

                Logger.Debug("Getting Employment Salary changes");
                foreach (var salariesChange in _salärFeldHistoryDao.GetSalaryChanges(lohnLaufIds, employees))
                {
                    if (!changedEmployees.Contains(salariesChange.Key))
                    {
                        Add(session, retVal, salariesChange.Key, salariesChange.Value.AsList(), date);
                        if (NeedsNewForecast(salariesChange.Value))
                        {
                            AddBvgData(salariesChange.Key, date);
                        }
                    }
                };

                Logger.Debug("Getting Employee Address changes");
                // Address and pension changes are reported but never trigger a forecast.
                foreach (var addressChange in _mitarbeiterAddressesHistoryDao.GetAddressChanges(lohnLaufIds, employees))
                {
                    if (!changedEmployees.Contains(addressChange.Key))
                    {
                        Add(session, retVal, addressChange.Key, addressChange.Value.AsList(), date);
                    }
                };

                Logger.Debug("Getting Employee Pension changes");
                foreach (var pensionChange in _mitarbeiterHistoryDao.GetPensionChanges(date, lohnLaufIds, employees))
                {
                    if (!changedEmployees.Contains(pensionChange.Key))
                    {
                        Add(session, retVal, pensionChange.Key, pensionChange.Value.AsList(), date);
                    }
                };

                Logger.Debug("Getting Employee BVG changes");
                // Code-mapping changes need two runs to compare, so with fewer the result is
                // returned early, with its dates still stamped.
                if (last2Ll.Count != 2)
                {
                    UpdateDate(date,retVal);
                    return retVal;
                }
                
                foreach (var lohnCodeMapping in _lohncodeMaHistMappingDao.GetBvgChanges(last2Ll, employees))
                {
                    if (!changedEmployees.Contains(lohnCodeMapping.Key))
                    {
                        Add(session, retVal, lohnCodeMapping.Key, lohnCodeMapping.Value, date);
                    }
                }

          
                UpdateDate(date, retVal);
                return retVal;
            }
        }

        /// <summary>
        /// Sets ValidAsOf to date on every item of every employee; the outer loop repeats the same
        /// full pass once per key, with the same result.
        /// </summary>
        private void UpdateDate(DateTime date, Dictionary<int, List<BvgChangeItem>> data)
        {
            foreach (var employeeId in data.Keys)
            {
                data.Values.ForEach(x=>x.ForEach(y=>y.ValidAsOf=date));
            }

        }

        /// <summary>
        /// Discards the changes when the employee is not relevant for date; otherwise the first
        /// list is stored as given and later lists are appended to it.
        /// </summary>
        private void Add(Session session, Dictionary<int, List<BvgChangeItem>> data, int employeeId, List<BvgChangeItem> changes, DateTime date)
        {
            if(!IsBVGRelevant(session, employeeId, date)) { Logger.Debug($"Employee {employeeId} @{date:dd.MM.yyyy} NOT BVG relevant"); return; }
            if (!data.ContainsKey(employeeId))
            {
                data.Add(employeeId, changes);
                return;
            }
            var existingChanges = data[employeeId];
            existingChanges.AddRange(changes);
            data[employeeId] = existingChanges;
        }

        /// <summary>
        /// True only for Mutation items whose SubType, cast to BVGMutationType, is in
        /// ForecastChangeMutationType.
        /// </summary>
        private bool NeedsNewForecast(BvgChangeItem item)
        {
            return item.Type == BVGChangeType.Mutation && ForecastChangeMutationType.Contains((BVGMutationType)item.SubType);
        }

        /// <summary>
        /// Relevant when any mapping of the employee's latest code history for the month belongs to
        /// BVG or WithholdingTax with a code number above 1; &amp;&amp; binds tighter than ||, so a
        /// BVG mapping with number 1 and no other mapping yields false, while number 2 yields true.
        /// </summary>
        private bool IsBVGRelevant(Session session, int employeeId, DateTime date)
        {
            var lohncodeHist = _lohncodeHistoryDao.GetLatestByMonth(session, employeeId, date);
            return _lohncodeMaHistMappingDao.Data(session, lohncodeHist.Id).ToList().Any(x => x.VersCtrl ==LohncodePerson.BVG && x.fk_lohncodes.Id.lohncodenr>1 || x.VersCtrl == LohncodePerson.WithholdingTax && x.fk_lohncodes.Id.lohncodenr > 1);
        }

        /// <summary>
        /// For each employee with positions changed in the month, collects entry and withdrawal
        /// items in entry-date order, then cancels out an entry/withdrawal pair that changes
        /// nothing for BVG.
        /// </summary>
        private Dictionary<int, List<BvgChangeItem>> GetEntryLeaveChanges(DateTime date)
        {

            var retVal = new Dictionary<int, List<BvgChangeItem>>();
            var mitarbeiterChanges = _mitarbeiterStelleDao.GetEmploymentChangesInMonth(date);

            // No changes in the month yields an empty dictionary.
            if (mitarbeiterChanges.IsNullOrEmpty())
            {
                Logger.Debug("Keine Stellenwechsel  gefunden");
                return retVal; //kein Stellenwechsel stattgefunden
            }

            foreach (var element in mitarbeiterChanges)
            {
                var emplId = element.Key;
                var mitarbeiterstelle = element.Value;

                // Employees without positions are skipped and get no key.
                if (mitarbeiterstelle.IsNullOrEmpty())
                {
                    Logger.Debug($"Keine Stellen gefunden für mitarbeiter {emplId}");
                    continue; //kein Stellenwechsel 
                }

                var employmentChanges = new List<BvgChangeItem>();
                foreach (var stelle in mitarbeiterstelle.OrderBy(x => x.Stelle_Eintritt))
                {
                    AddEntryLeave(stelle, date, employmentChanges);
                }

                employmentChanges = FilterEntryLeaveSameMonthAndCode(emplId, employmentChanges);
                AddOrInsert(retVal, emplId, employmentChanges);
            }

            return retVal;
        }

        /// <summary>
        /// Works on a copy, so source is left unchanged; only the first entry and the first
        /// withdrawal are compared.
        /// </summary>
        private List<BvgChangeItem> FilterEntryLeaveSameMonthAndCode(int emplId, List<BvgChangeItem> source)
        {
            if (source.IsNullOrEmpty()) return source;
            var result = new List<BvgChangeItem>(source);

            var eintritt = source.FirstOrDefault(x => x.Type == BVGChangeType.Entry);
            var austritt = source.FirstOrDefault(x => x.Type == BVGChangeType.Withdrawal);

            // Value holds the boxed date set by AddEntryLeave, so a missing item gives a null date
            // and the pair is kept.
            var eD = (DateTime?)eintritt?.Value;
            var aD = (DateTime?)austritt?.Value;

            if (eD.HasValue && aD.HasValue && eD.Value.SameMonthAndYear(aD.Value))
            {
                using (var session = new DevExpress.Xpo.Session())
                {
                    sal_lohncodeHist eintrittData = LohncodeHistory.GetActualData(emplId, eD.Value,session);
                    sal_lohncodeHist austrittData = LohncodeHistory.GetActualData(emplId, aD.Value, session);

                    // Both dates resolve to the same code history record, so the position switch
                    // leaves the coding unchanged and both items are dropped.
                    if (eintrittData.Id == austrittData.Id)
                    {
                        result.Remove(eintritt);
                        result.Remove(austritt);
                        return result;
                    }

                    var eintrittMapping = _lohncodeMaHistMappingDao.Get(eintrittData.Id, LohncodePerson.BVG);
                    var austrittMapping = _lohncodeMaHistMappingDao.Get(austrittData.Id, LohncodePerson.BVG);

                    // Different records still cancel out when their BVG mappings name the same
                    // insurance and insurance code, for example leaving one position on the 15th
                    // and entering another on the 16th under the same insurance.
                    if (eintrittMapping.FkVersicherung.Id == austrittMapping.FkVersicherung.Id && eintrittMapping.VersCode == austrittMapping.VersCode)
                    {
                        result.Remove(eintritt);
                        result.Remove(austritt);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds an Entry (subtype Additional) and/or a Withdrawal (subtype Normal) item when the
        /// position's dates fall in the month of date; a position starting and ending in that month
        /// yields both.
        /// </summary>
        private void AddEntryLeave(StelleStruct stelle, DateTime date, List<BvgChangeItem> retVal)
        {

            var eintritt = stelle.Stelle_Eintritt.HasValue && stelle.Stelle_Eintritt.Value.InYearMonthRange(date, date);
            var austritt = stelle.Stelle_Austritt.HasValue && stelle.Stelle_Austritt.Value.InYearMonthRange(date, date);

            if (eintritt)
            {
                retVal.Add(new BvgChangeItem() { FkEmploymentId = stelle.Key_MaStelle, Type = BVGChangeType.Entry, SubType = Convert.ToInt32(BVGEntryType.Additional), Value = stelle.Stelle_Eintritt.Value, ChangeText = string.Format(Properties.Resources.BvgChangeTrackerService_GetEntryLeaveChanges_Stelle_Eintritt___0__dd_MM_yyyy_, stelle.Stelle_Eintritt.Value), ValidAsOf = date });
                // The forecast is calculated as of the exact entry date, not the month passed in.
                AddBvgData(stelle.fk_mitarbeiter, stelle.Stelle_Eintritt.Value);
            }

            if (austritt)
            {
                retVal.Add(new BvgChangeItem() { FkEmploymentId = stelle.Key_MaStelle, Type = BVGChangeType.Withdrawal, Value = stelle.Stelle_Austritt.Value, SubType = Convert.ToInt32(BVGWithdrawalType.Normal), ChangeText = string.Format(Properties.Resources.BvgChangeTrackerService_GetEntryLeaveChanges_Stelle_Austritt___0__dd_MM_yyyy_, stelle.Stelle_Austritt.Value), ValidAsOf = date });
            }
        }

        /// <summary>
        /// Reuses the first BvgData stored for this employee and date or creates one stamped with
        /// the logged-in user, then replaces its items with the calculated forecast and saves it.
        /// </summary>
        private void AddBvgData(int employeeId, DateTime asOf)
        {
            var data = _bvgCalculationService.GetForecastByDate(asOf, employeeId).Item1.ConvertAll<IBvgDataItem>(x => x);
            var dataEntry = _bvgDataService.ByDate(asOf, employeeId).FirstOrDefault() ?? new BvgData() { FkMitarbeiterId = employeeId, CreatedBy = SessionManager.Current.LoggedInUser.Id, CreatedOn = DateTime.Now };
            dataEntry.Calcdate = DateTime.Now;
            dataEntry.Date = asOf;
            dataEntry.DataItems = data;
            // The forecast total is the sum of the items' yearly amounts; for example, items of
            // 1200 and 800 give 2000.
            dataEntry.Forecast = data.Sum(x => x.Yearlyamount);

            _bvgDataService.Save(dataEntry);
            
        }

        /// <summary>
        /// Unlike Add, no relevance check is made; an existing list for the key is extended in
        /// place.
        /// </summary>
        private void AddOrInsert(Dictionary<int, List<BvgChangeItem>> list, int key, List<BvgChangeItem> items)
        {
            if (!list.ContainsKey(key))
            {
                list.Add(key, items);
                return;
            }

            list[key].AddRange(items);
        }








    }
}
