/*
 * Builds the monthly list of employee notifications (Ema) for three insurance types: AHV, FAK and
 * BVG. GetChanges first loads position changes, employees, FAK canton changes and newly AHV-liable
 * employees into instance fields. Each per-type builder then reads those fields to create fresh
 * entries stamped with the current Ersatzmeldung and TestData flags. The fresh entries are merged
 * with the entries already stored for the same date, so a stored record wins over an equivalent
 * new one. Because the loaded fields are replaced on every GetChanges call, the private builders
 * only work after that loading step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using Payroll.Model;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.SwissDecXml.Models;
using StructureMap;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class EmaService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly MitarbeiterStelle _mitarbeiterStelleDao;
        private readonly Mitarbeiter _mitarbeiterDao;
        private readonly BURStelle _burStelleDao;
        private readonly BvgChangeTrackerService _bvgChangeTrackerService;
        private readonly EmaDao _emaDao;
        /// <summary>
        /// Snapshot of all employees, used to pick whom AHV and FAK entries are built for; it stays
        /// null until GetChanges has run.
        /// </summary>
        private List<PersBrowserStruct> _employees;
        /// <summary>
        /// Position changes of the month, keyed by employee key, with each employee's changed
        /// positions as the value.
        /// </summary>
        private Dictionary<int, List<StelleStruct>> _employmentChanges = new Dictionary<int, List<StelleStruct>>();
        /// <summary>
        /// FAK canton changes of the month, keyed by employee key, holding both the old and the new
        /// canton value.
        /// </summary>
        private Dictionary<int, BaseValueChange<BurStelleChangeItem>> _cantonChanges = new Dictionary<int, BaseValueChange<BurStelleChangeItem>>();
        /// <summary>
        /// Newly AHV-liable employees, mapped from employee key to position key; each pair yields
        /// one AHV and one FAK Eintritt entry.
        /// </summary>
        private Dictionary<int, int> _employeeEligibleForAHV = new Dictionary<int, int>();
        /// <summary>
        /// Copied into every entry built afterwards and part of the merge key, so a change here
        /// keeps new entries apart from stored ones with the other value.
        /// </summary>
        private bool _ersatzMeldung;
        private bool _testData;

        public EmaService(MitarbeiterStelle mitarbeiterStelleDao, Mitarbeiter mitarbeiterDao, BURStelle burStelleDao, BvgChangeTrackerService bvgChangeTrackerService, EmaDao emaDao)
        {
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
            _mitarbeiterDao = mitarbeiterDao;
            _burStelleDao = burStelleDao;
            _bvgChangeTrackerService = bvgChangeTrackerService;
            _emaDao = emaDao;
        }

        /// <summary>
        /// Fluent setter; the flag stays on the instance for later GetChanges calls until it is set
        /// again.
        /// </summary>
        public EmaService Ersatzmeldung(bool ersatzMeldung)
        {
            _ersatzMeldung = ersatzMeldung;
            return this;
        }

        /// <summary>
        /// Fluent setter like Ersatzmeldung; its value is written to each new entry's Testdata but
        /// is not part of the merge key.
        /// </summary>
        public EmaService TestData(bool testData)
        {
            _testData = testData;
            return this;
        }

        /// <summary>
        /// Returns the merged AHV, FAK and BVG entries for the month of date; the loading steps
        /// below must run before the Get*Changes calls, which read the fields they fill.
        /// </summary>
        public List<Ema> GetChanges(DateTime date)
        {
            Logger.Debug($"Extracting changes for {date:dd.MM.yyyy}");
            _employmentChanges = _mitarbeiterStelleDao.GetEmploymentChangesInMonth(date);
            _employees = _mitarbeiterDao.AllePersonenData(false, null);
            _cantonChanges = _burStelleDao.GetFakCantonChangesInMonth(date);
            
            // Reads the Deckungsgrad insurance value valid at date from the AHV data model and
            // converts it to an int code for the query that finds newly AHV-liable employees.
            var versCode = Convert.ToInt32(new AhvDataProvider().GetModel(date).GetVersDataByCode(Convert.ToInt32(VersCodes.Deckungsgrad)).Value);
            _employeeEligibleForAHV = _mitarbeiterDao.GetNeueAHVPflichtigeMitarbeiter(date, versCode);

            var ahvChange = GetAhvChanges(date);
            var fakChanges = GetFakChanges(date);
            var bvgChanges = GetBvgChanges(date);
            
            Logger.Debug($"Extracting stored changes for {date:dd.MM.yyyy}");
            var storedEmas = _emaDao.ByDate(date);
            
            Logger.Debug($"Merging changes for {date:dd.MM.yyyy}");
            // Each insurance type is merged on its own, so stored entries of one type never absorb
            // new entries of another.
            var ahvMerged = Merge(storedEmas.Where(x => x.InsuranceType == EmaType.Ahv), ahvChange);
            var fakMerged = Merge(storedEmas.Where(x => x.InsuranceType == EmaType.Fak), fakChanges);
            var bvgMerged = Merge(storedEmas.Where(x => x.InsuranceType == EmaType.Bvg), bvgChanges);

            return ahvMerged.Union(fakMerged).Union(bvgMerged).ToList();
        }

        /// <summary>
        /// Groups stored and new entries by employee, position, date, insurance type, type, subtype
        /// and Ersatzmeldung, and returns one entry per group. Newly built entries leave Id unset,
        /// so a group containing a stored entry keeps that entry's Id and data. For example, a
        /// stored AHV Eintritt with Id 17 and a freshly built one for the same employee, position
        /// and month collapse into a single entry with Id 17 and the stored Gemeldet value.
        /// </summary>
        private List<Ema> Merge(IEnumerable<Ema> stored, IEnumerable<Ema> current) =>
            stored.Union(current)
                .GroupBy(x => new { x.FkEmployeeId, x.FkEmploymentId, x.Date, x.InsuranceType, x.Type, x.Subtype, x.Ersatzmeldung })
                .Select(x =>
                {
                    // Materialised once because the group is searched twice below.
                    var models = x.ToList();
                    //Weil bei AHV tatsächlich Duplikate zurückkommen können, da pro mitarbeiter verschiedene Stellen geändert werden können, muss hier gefiltert werden
                    var first = models.FirstOrDefault(a => a.Id > 0) ?? models.First();
                    // Key fields come from the group key and all other fields from the chosen
                    // entry, so values on the non-chosen entries of the group are dropped.
                    var ema = new Ema
                               {
                                   //groupby
                                   FkEmployeeId = x.Key.FkEmployeeId,
                                   Date = x.Key.Date,
                                   InsuranceType = x.Key.InsuranceType,
                                   Ersatzmeldung = x.Key.Ersatzmeldung,
                                   FkEmploymentId = x.Key.FkEmploymentId,
                                   Type = x.Key.Type,
                                   Subtype = x.Key.Subtype,
                                   //other
                                   CreatedBy = first.CreatedBy,
                                   CreatedOn = first.CreatedOn,
                                   Testdata = first.Testdata,
                                   Gemeldet = first.Gemeldet,
                                   UpdatedBy = first.UpdatedBy,
                                   UpdatedOn = first.UpdatedOn,
                                   EntryFrom = first.EntryFrom,
                                   LeaveCanton = first.LeaveCanton,
                                   EntryCanton = first.EntryCanton,
                                   LeaveFrom = first.LeaveFrom,
                                   LeaveValidAsOf = first.LeaveValidAsOf,
                                   EntryValidAsOf = first.EntryValidAsOf,
                                   ValidAsOf = first.ValidAsOf,
                                   Salary = first.Salary,
                                   Workload = first.Workload,
                                   Lppcode = first.Lppcode,
                                   Address = first.Address,
                                   FkPlzort = first.FkPlzort
                               };
                    ema.Id = first.Id;
                    return ema;
                })
                .ToList();

        /// <summary>
        /// Turns the BVG change tracker's result, keyed by employee with a list of changed items
        /// per employee, into one entry per item. The item's Value is cast according to its type
        /// and subtype.
        /// </summary>
        private List<Ema> GetBvgChanges(DateTime date)
        {
            Logger.Debug($"Extracting BVG changes for {date:dd.MM.yyyy}");
            var changes = _bvgChangeTrackerService.GetChanges(date);
            var retVal = new List<Ema>();
            foreach (var kv in changes)
            {
                foreach (var item in kv.Value)
                {
                    var ema = new Ema
                    {
                        FkEmployeeId = kv.Key,
                        FkEmploymentId = item.FkEmploymentId,
                        InsuranceType = EmaType.Bvg,
                        Type = Convert.ToInt32(item.Type),
                        Subtype = Convert.ToInt32(item.SubType),
                        Date = date,
                        Ersatzmeldung = _ersatzMeldung,
                        Testdata = _testData,
                    };
                    // Change types other than Entry, Leave and Mutation get only the base fields
                    // set above.
                    switch (item.Type)
                    {
                        case BVGChangeType.Entry:
                            // For Entry and Leave the item's Value holds the validity date and is
                            // cast to a nullable DateTime.
                            ema.EntryValidAsOf = (DateTime?)item.Value;
                            break;
                        case BVGChangeType.Leave:
                            ema.LeaveValidAsOf = (DateTime?)item.Value;
                            break;
                        case BVGChangeType.Mutation:
                            // Mutations carry their own validity date; the subtype decides which
                            // field receives the changed value.
                            ema.ValidAsOf = item.ValidAsOf;
                            var mutationType = (BVGMutationType)item.SubType;
                            switch (mutationType)
                            {
                                // This subtype sets no value field, only ValidAsOf.
                                case BVGMutationType.Versicherungsrelevante_Pat_Abwesenheit: break;
                                case BVGMutationType.Jahreslohnsumme:
                                    ema.Salary = (double?)item.Value;
                                    break;
                                case BVGMutationType.Beschaeftigungsgrad:
                                    ema.Workload = (double?)item.Value;
                                    break;
                                case BVGMutationType.LPP_Code:
                                    // For LPP code changes Value holds a mapping entry, and only
                                    // its insurance code is kept.
                                    var model = (LohncodeHistMappingModelEntry)item.Value;
                                    ema.Lppcode = model.VersCode;
                                    break;
                                case BVGMutationType.Adresse:
                                    var adr = (AdressOrtschaft)item.Value;
                                    // With a null address the interpolation yields a single space
                                    // and FkPlzort stays null.
                                    ema.Address = $"{adr?.Strasse} {adr?.HausNr}";
                                    ema.FkPlzort = adr?.Id;
                                    break;
                                default:
                                    // An unknown mutation subtype aborts the whole GetChanges call
                                    // rather than being skipped.
                                    throw new ArgumentOutOfRangeException();
                            }

                            break;
                    }

                    retVal.Add(ema);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds FAK entries only for employees that have a FAK assignment and either a position
        /// change or a canton change in the month. One employee can produce Eintritt, Austritt and
        /// Canton entries together. Newly AHV-liable employees are added as FAK Eintritt
        /// afterwards, whether or not they have a FAK assignment.
        /// </summary>
        private List<Ema> GetFakChanges(DateTime date)
        {
            Logger.Debug($"Extracting FAK changes for {date:dd.MM.yyyy}");
            var fakPerss = _employees.Where(x => x.Fk_Fak.HasValue && (_employmentChanges.Keys.Contains(x.key_mitarbeiter) || _cantonChanges.Keys.Contains(x.key_mitarbeiter))).ToList();
            var retVal = new List<Ema>();
            foreach (var pers in fakPerss)
            {
                if (_employmentChanges.TryGetValue(pers.key_mitarbeiter, out var stellen) && stellen.IsNotNullOrEmpty())
                {
                    // Positions are ordered by entry date, with positions lacking one sorted
                    // first, so entries come out in entry-date order.
                    foreach (var stelle in stellen.OrderBy(x => x.Stelle_Eintritt))
                    {
                        AddFakEntryLeave(stelle, date, retVal);
                    }
                }

                // A canton change may exist with no position change, and then it is the only entry
                // built for this employee here.
                if (_cantonChanges.TryGetValue(pers.key_mitarbeiter, out var bvgQstChange))
                {
                    Logger.Debug($"Canton change für {pers} ->{bvgQstChange}");
                    // The canton entry uses the employee record's own position key rather than a
                    // changed position. Both the leave dates are derived with LastDayOfPrevMonth
                    // from the new canton's From date, and the entry date comes from the old
                    // value's employment entry.
                    retVal.Add(new Ema
                               {
                                   FkEmployeeId = pers.key_mitarbeiter,
                                   FkEmploymentId = pers.FK_Stelle_Key,
                                   InsuranceType = EmaType.Fak,
                                   Type = Convert.ToInt32(FakChangeType.Canton),
                                   Date = date,
                                   Ersatzmeldung = _ersatzMeldung,
                                   Testdata = _testData,
                                   LeaveCanton = bvgQstChange.OldValue.Canton,
                                   EntryCanton = bvgQstChange.NewValue.Canton,
                                   LeaveValidAsOf = bvgQstChange.NewValue.From.LastDayOfPrevMonth(),
                                   EntryValidAsOf = bvgQstChange.NewValue.From,
                                   LeaveFrom = bvgQstChange.NewValue.From.LastDayOfPrevMonth(),
                                   EntryFrom = bvgQstChange.OldValue.EmploymentEntry
                               });
                }
            }

            // These entries may duplicate an Eintritt built from a position change above; Merge
            // groups them only if all key fields match.
            retVal.AddRange(_employeeEligibleForAHV.Select(item => new Ema
                                                                   {
                                                                       FkEmployeeId = item.Key,
                                                                       FkEmploymentId = item.Value,
                                                                       InsuranceType = EmaType.Fak,
                                                                       Type = Convert.ToInt32(FakChangeType.Eintritt),
                                                                       Date = date,
                                                                       Ersatzmeldung = _ersatzMeldung,
                                                                       Testdata = _testData
                                                                   }));
            return retVal;
        }

        /// <summary>
        /// Builds AHV Eintritt and Austritt entries from the month's position changes, then adds an
        /// Eintritt for every newly AHV-liable employee. Employees with changes but missing from
        /// the employee snapshot get no entries from the first part.
        /// </summary>
        private List<Ema> GetAhvChanges(DateTime date)
        {
            Logger.Debug($"Extracting AHV changes for {date:dd.MM.yyyy}");
            var ahvPerss = _employees.Where(x => _employmentChanges.Keys.Distinct().Contains(x.key_mitarbeiter)).ToList();
            var retVal = new List<Ema>();
            foreach (var pers in ahvPerss)
            {
                // An employee key can be present with a null or empty list; such employees are
                // logged and skipped.
                if (!_employmentChanges.TryGetValue(pers.key_mitarbeiter, out var stellen) || stellen.IsNullOrEmpty())
                {
                    Logger.Debug($"Keine Stellenwechsel für mitarbeiter {pers} gefunden, skip");
                    continue;
                }

                foreach (var stelle in stellen.OrderBy(x => x.Stelle_Eintritt))
                {
                    AddAhvEntryLeave(stelle, date, retVal);
                }
            }

            retVal.AddRange(_employeeEligibleForAHV.Select(item => new Ema
                                                                   {
                                                                       FkEmployeeId = item.Key,
                                                                       FkEmploymentId = item.Value,
                                                                       InsuranceType = EmaType.Ahv,
                                                                       Type = Convert.ToInt32(AhvChangeType.Eintritt),
                                                                       Date = date,
                                                                       Ersatzmeldung = _ersatzMeldung,
                                                                       Testdata = _testData
                                                                   }));
            return retVal;
        }

        /// <summary>
        /// Adds up to two FAK entries for one position: Eintritt when its entry date and Austritt
        /// when its leave date falls in date's month, as InYearMonthRange judges it. A position
        /// entered and left in the same month yields both entries, Eintritt first. Positions with
        /// no dates add nothing.
        /// </summary>
        private void AddFakEntryLeave(StelleStruct stelle, DateTime date, List<Ema> retVal)
        {
            var entryChanged = stelle.Stelle_Eintritt.HasValue && stelle.Stelle_Eintritt.Value.InYearMonthRange(date, date);
            var leaveChanged = stelle.Stelle_Austritt.HasValue && stelle.Stelle_Austritt.Value.InYearMonthRange(date, date);
            if (entryChanged)
            {
                Logger.Debug($"Eintritt für mitarbeiter {stelle.fk_mitarbeiter}-> stelle {stelle.Key_MaStelle} : {stelle.Stelle_Eintritt:dd.MM.yyyy}");
                retVal.Add(new Ema
                           {
                               FkEmployeeId = stelle.fk_mitarbeiter,
                               FkEmploymentId = stelle.Key_MaStelle,
                               InsuranceType = EmaType.Fak,
                               Type = Convert.ToInt32(FakChangeType.Eintritt),
                               Date = date,
                               Ersatzmeldung = _ersatzMeldung,
                               Testdata = _testData
                           });
            }

            if (leaveChanged)
            {
                Logger.Debug($"Austritt für mitarbeiter {stelle.fk_mitarbeiter}-> stelle {stelle.Key_MaStelle} : {stelle.Stelle_Austritt:dd.MM.yyyy}");
                retVal.Add(new Ema
                           {
                               FkEmployeeId = stelle.fk_mitarbeiter,
                               FkEmploymentId = stelle.Key_MaStelle,
                               InsuranceType = EmaType.Fak,
                               Type = Convert.ToInt32(FakChangeType.Austritt),
                               Date = date,
                               Ersatzmeldung = _ersatzMeldung,
                               Testdata = _testData
                           });
            }
        }

        /// <summary>
        /// Same logic as AddFakEntryLeave, but writes AHV entries with the AHV change types; the
        /// two methods must be changed together to keep FAK and AHV entries aligned.
        /// </summary>
        private void AddAhvEntryLeave(StelleStruct stelle, DateTime date, List<Ema> retVal)
        {
            var entryChanged = stelle.Stelle_Eintritt.HasValue && stelle.Stelle_Eintritt.Value.InYearMonthRange(date, date);
            var leaveChanged = stelle.Stelle_Austritt.HasValue && stelle.Stelle_Austritt.Value.InYearMonthRange(date, date);
            if (entryChanged)
            {
                Logger.Debug($"Eintritt für mitarbeiter {stelle.fk_mitarbeiter}-> stelle {stelle.Key_MaStelle} : {stelle.Stelle_Eintritt:dd.MM.yyyy}");
                retVal.Add(new Ema
                           {
                               FkEmployeeId = stelle.fk_mitarbeiter,
                               FkEmploymentId = stelle.Key_MaStelle,
                               InsuranceType = EmaType.Ahv,
                               Type = Convert.ToInt32(AhvChangeType.Eintritt),
                               Date = date,
                               Ersatzmeldung = _ersatzMeldung,
                               Testdata = _testData
                           });
            }

            if (leaveChanged)
            {
                Logger.Debug($"Austritt für mitarbeiter {stelle.fk_mitarbeiter}-> stelle {stelle.Key_MaStelle} : {stelle.Stelle_Austritt:dd.MM.yyyy}");
                retVal.Add(new Ema
                           {
                               FkEmployeeId = stelle.fk_mitarbeiter,
                               FkEmploymentId = stelle.Key_MaStelle,
                               InsuranceType = EmaType.Ahv,
                               Type = Convert.ToInt32(AhvChangeType.Austritt),
                               Date = date,
                               Ersatzmeldung = _ersatzMeldung,
                               Testdata = _testData
                           });
            }
        }
    }
}
