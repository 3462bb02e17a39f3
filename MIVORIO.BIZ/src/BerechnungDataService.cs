/*
 * Loads calculation items for one mitKey and lohnlauf key by joining each sal_jahr row from
 * _jahrDao with its sal_lohnarten and, if present, a Vorerfassung label, all read in one Session.
 * The three-argument GetCalculations loads two lohnlauf keys this way and passes both lists to
 * Merge. Merge groups the combined items by Key and hands each group to the CalculationItem
 * delegate. That delegate sorts each side by Betrag and pairs current and previous entries by
 * position, filling PreviousBetrag and using 0 where a side has no counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using NLog;
using StructureMap;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    [Singleton]
    public class BerechnungDataService
    {
        private readonly Vorerfassung _vorerfassungDao;
        private readonly Jahr _jahrDao;
        private readonly Lohnart _lohnartDao;

        /// <summary>
        /// Leaves the three DAO fields null, so GetCalculations can only run on an instance built
        /// with the other constructor.
        /// </summary>
        public BerechnungDataService()
        {
        }

        public BerechnungDataService(Vorerfassung vorerfassungDao, Jahr jahrDao,
            Lohnart lohnartDao)
        {
            _vorerfassungDao = vorerfassungDao;
            _lohnartDao = lohnartDao;
            _jahrDao = jahrDao;
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public virtual List<Model.CalculationItem> GetCalculations(int mitKey, int lohnlaufKey)
        {
            Logger.Debug($"Getting calculations for LL:{lohnlaufKey} && mitarbeiter;{mitKey}");
            List<Model.CalculationItem> result = new List<Model.CalculationItem>();
            // One Session is shared by all three DAO reads and disposed after the loop, so the
            // rows are read within that one session.
            using (Session session = new Session())
            {
                List<sal_jahr> calcDataIter = _jahrDao.GetByLLKey(session, lohnlaufKey, mitKey);
                // ToDictionary throws if two Lohnarten share a Key_Lohnart, and the same holds for
                // duplicate key_vorerfassung values below.
                Dictionary<int, sal_lohnarten> lohnartCache = _lohnartDao.GetData(session).OrderBy(x => x.key.Key_Lohnart)
                    .ToDictionary(x => x.key.Key_Lohnart, x => x);
                Dictionary<int, string> vorerfassungCache = _vorerfassungDao.DataFromLL(lohnlaufKey, session)
                    .ToDictionary(x => x.key_vorerfassung, x => x.Bezeichnung.SecureTrim());
                foreach (sal_jahr jahr in calcDataIter)
                {
                    // A sal_jahr row whose FK_Lohnart is not in the cache aborts the whole load
                    // with a ManagedException, so no partial list is returned.
                    if (lohnartCache.TryGetValue(jahr.FK_Lohnart, out sal_lohnarten lohnart))
                    {
                        string vorerfassung = string.Empty;
                        // A zero or negative fk_vorerfassung, or one absent from the cache, leaves
                        // the label as an empty string.
                        if (jahr.fk_vorerfassung > 0 && vorerfassungCache.TryGetValue(jahr.fk_vorerfassung, out string vorerfassungItem))
                        { vorerfassung = vorerfassungItem; }

                        result.Add(new Model.CalculationItem(jahr, lohnart, vorerfassung));
                    }
                    else
                        throw new ManagedException($"Lohnart:{jahr.FK_Lohnart} nicht gefunden");
                }
            }
            Logger.Debug($"Found {result.Count} calculations for LL:{lohnlaufKey} && mitarbeiter;{mitKey}");
            return result;
        }

        /// <summary>
        /// Each inner call opens its own Session, so the two lohnlauf keys are read in separate
        /// sessions before merging.
        /// </summary>
        public List<Model.CalculationItem> GetCalculations(int mitKey, int llKey, int prevLLKey)
        {
            Logger.Debug($"Getting calculations for LL:{llKey} && mitarbeiter;{mitKey}");
            var result = GetCalculations(mitKey, llKey);

            Logger.Debug($"Getting calculations for LL:{prevLLKey} && mitarbeiter;{mitKey}");
            var resultPrev = GetCalculations(mitKey, prevLLKey);

            return Merge(result, resultPrev, llKey, prevLLKey);
        }

        /// <summary>
        /// Merge all calculations of the given Calculation with its previous calculation
        /// </summary>
        /// <param name="calculations">Calculations selected</param>
        /// <param name="calculationsPrevPeriod">Calculations of the previous period for comparison</param>
        List<Model.CalculationItem> Merge(IEnumerable<Model.CalculationItem> calculations, IEnumerable<Model.CalculationItem> calculationsPrevPeriod, int llKey, int prevLLKey)
        {
            Logger.Debug($"Merging calculations for LL:{prevLLKey} && LL;{llKey}");
            // Concat, GroupBy and SelectMany are deferred, so the grouping and pairing only run at
            // the ToList below, after the "done" log.
            var combinedLists = calculations
                .Concat(calculationsPrevPeriod)
                .GroupBy(a => a.Key) //Groups all entries with the same Key across both lists
                .SelectMany(g => CalculationItem(g, llKey, prevLLKey));
            Logger.Debug($"Merging calculations for LL:{prevLLKey} && LL;{llKey} done");

            return combinedLists.ToList();
        }
        
        /// <summary>
        /// Receives one Key group holding items from both lists and returns its merged items; an
        /// empty result drops the group from the output.
        /// </summary>
        Func<IGrouping<int, Model.CalculationItem>, int, int, List<Model.CalculationItem>> CalculationItem
            = (g, llKey, prevLlKey) =>
            {
                // Items are split by LohnlaufKey, so items whose LohnlaufKey matches neither key
                // are ignored. Sorting by Betrag decides which items get paired: position i on one
                // side pairs with position i on the other.
                var currentMonthEntries = g.Where(x => x.LohnlaufKey == llKey).OrderBy(x => x.Betrag).ToList();
                var prevMonthEntries    = g.Where(x => x.LohnlaufKey == prevLlKey).OrderBy(x => x.Betrag).ToList();

                Logger.Debug($"Calc items current period {llKey} for Lohnart {g.Key}: {currentMonthEntries.Count}");
                Logger.Debug($"Calc items prev period {prevLlKey} for Lohnart {g.Key}: {prevMonthEntries.Count}");

                var result = new List<Model.CalculationItem>();

                if (currentMonthEntries.IsNullOrEmpty() && prevMonthEntries.IsNullOrEmpty())
                {   // no items => skip
                    Logger.Debug($"no items found for Lohnart {g.Key}: skip");
                    return result;
                }

                if (currentMonthEntries.IsNullOrEmpty())
                {   // no items in current LL => insert all items from previous LL
                    Logger.Debug($"no current items found for Lohnart {g.Key}: inserting all items from prev LL");
                    // Group exists only in the previous run: each item is emitted with its amount
                    // moved to PreviousBetrag and Betrag 0, e.g. Betrag 40 becomes Betrag 0,
                    // PreviousBetrag 40.
                    return prevMonthEntries.Select(x => new Model.CalculationItem(x)
                    {
                        PreviousBetrag = x.Betrag,
                        Betrag         = 0
                    }).ToList();
                }
                if (prevMonthEntries.IsNullOrEmpty())
                {   // no items in prev LL => insert all items from current LL
                    Logger.Debug($"no prev items found for Lohnart {g.Key}: inserting all items from current LL");
                    return currentMonthEntries.Select(x => new Model.CalculationItem(x)
                    {
                        PreviousBetrag = 0,
                        Betrag         = x.Betrag
                    }).ToList();
                }

                int countNew = currentMonthEntries.Count;
                int countOld = prevMonthEntries.Count;

                // With equal counts, every entry of each side is paired by index.
                if(countOld == countNew)
                {   // number of items in both lists are the same => insert current LL item and set old LL item to PreviousBetrag
                    Logger.Debug($"Only one item found on both sides for Lohnart {g.Key}: insert it");
                    // Example: current [10, 30] and previous [15, 35] give (10, prev 15) and (30,
                    // prev 35).
                    return currentMonthEntries.Zip(prevMonthEntries, (c, p) => new Model.CalculationItem(c)
                    {
                        PreviousBetrag = p.Betrag
                    }).ToList();
                }
                else
                    if (countOld < countNew)
                {   
                    Logger.Debug($"Current items {g.Key} are more than in prev LL");

                    // PreviousBetrag is 0 for missing entries
                    int count = 0;
                    // GetRange is valid because countOld < countNew here; count tracks the index
                    // into prevMonthEntries for the matching previous item.
                    foreach (var item in currentMonthEntries.GetRange(0, countOld).ToList())
                    {
                        if (prevMonthEntries.TryGetValue(count, out Model.CalculationItem res))
                            result.Add(new Model.CalculationItem(item)
                            {
                                PreviousBetrag = res.Betrag
                            });
                        count++;
                    }

                    // Example: current [10, 30, 50] and previous [20, 40] pair 10 with 20 and 30
                    // with 40, then 50 is added here with PreviousBetrag 0.
                    foreach (var item in currentMonthEntries.Skip(countOld).ToList())
                    {
                        result.Add(new Model.CalculationItem(item)
                        {
                            PreviousBetrag = 0
                        });
                    }
                    return result;
                }
                else if (countOld > countNew)
                {   // more prev entries than current => PreviousBetrag to previous value, Betrag of current entries to 0
                    Logger.Debug($"Prev items {g.Key} are more than in current LL");

                    int count = 0;
                    // Here countNew < countOld, so every current item gets a previous partner at
                    // the same index.
                    foreach (var item in currentMonthEntries.GetRange(0, countNew).ToList())
                    {
                        if (prevMonthEntries.TryGetValue(count, out Model.CalculationItem res))
                        {
                            result.Add(new Model.CalculationItem(item)
                            {
                                PreviousBetrag = res.Betrag
                            });
                        }
                        count++;
                    }
                    // Previous items beyond the current count are emitted with Betrag 0. Example:
                    // current [5] and previous [1, 7, 9] give (5, prev 1), (0, prev 7) and (0,
                    // prev 9).
                    foreach (var item in prevMonthEntries.Skip(countNew).ToList())
                    {
                        result.Add(new Model.CalculationItem(item)
                        {
                            PreviousBetrag = item.Betrag,
                            Betrag = 0
                        });
                    }
                    return result;
                }
                return result;  // empty
            };
    }
}
