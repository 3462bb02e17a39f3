/*
 * Builds a month-by-month map of secondary-employment records for one employee from January up to
 * the month of the given date. Each month picks one payroll run, checks that run's tax code
 * history entry for the secondary-employment flag, and then takes the record stored for that run.
 * If that run has no record, it reuses the record carried over from an earlier month, or searches
 * the full record list. The carried-over record lives in a local in Extract and is passed by ref,
 * so months must be processed in ascending order.
 */
using NLog;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    internal class NebenBeschäftigungExtractor
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Payroll runs grouped by month number (1 to 12) of the target year.
        /// </summary>
        private readonly Dictionary<int, List<sal_firmaLohnlaeufe>> _llByMonth;
        /// <summary>
        /// Tax code history entries keyed by the run key (key_Lohnlauf); a null value is treated
        /// the same as a missing one.
        /// </summary>
        private readonly Dictionary<int, sal_mitarbQstCodeHist> _qstHistoryByLLKeys;
        private readonly Dictionary<int, sal_qstnebenbesch> _nbItemsByLLKey;
        private readonly List<QstNebenbeschäftigung> _allNb;
        private readonly int _mitarbeiterId;
        private readonly DateTime _date;


        public NebenBeschäftigungExtractor(int mitarbeiterId, DateTime date, 
            Dictionary<int, List<sal_firmaLohnlaeufe>> llByMonth,
            Dictionary<int, sal_mitarbQstCodeHist> qstHistoryByLLKeys,
            Dictionary<int, sal_qstnebenbesch> nbItemsByLLKey,
            List<QstNebenbeschäftigung> allNb)
        {
            this._mitarbeiterId = mitarbeiterId;
            this._date = date;
            this._llByMonth = llByMonth;
            this._qstHistoryByLLKeys = qstHistoryByLLKeys;
            this._nbItemsByLLKey = nbItemsByLLKey;
            this._allNb = allNb;
        }

        public Dictionary<DateTime, QstNebenbeschäftigung> Extract()
        {
            var output = new Dictionary<DateTime, QstNebenbeschäftigung>();
            QstNebenbeschäftigung lastKnown = null;
            // Runs from month 1 through _date.Month inclusive, so a date in March gives three
            // entries. Each month key is added once, so Add never meets a duplicate.
            for (int i = 1; i <= _date.Month; i++)
            {
                Logger.Debug($"->Getting Nebenbesch for {i}.{_date.Year}");
                QstNebenbeschäftigung entry = null;
                // The Any check matters because GetRelevantSalaryCycle calls First, which throws
                // on an empty list.
                if (_llByMonth.TryGetValue(i, out var llList) && llList.Any())
                {
                    Logger.Debug($"Checking relevant Lohnlauf {i}.{_date.Year}");
                    var relevantLL = GetRelevantSalaryCycle(llList, _nbItemsByLLKey);
                    Logger.Debug($"Relevant Lohnlauf {i}.{_date.Year}: {relevantLL.key_Lohnlauf}");
                    entry = GetEntry(relevantLL, i, ref lastKnown);
                }
                else
                {
                    Logger.Warn($"Keine Lohnläufe gefunden in {i}.{_date.Year}");
                }
                // The month is added even when entry is null, so callers always get one key per
                // month, dated the first day of that month.
                output.Add(new DateTime(_date.Year, i, 1), entry);
            }
            return output;
        }

        private sal_firmaLohnlaeufe GetRelevantSalaryCycle(List<sal_firmaLohnlaeufe> llList, Dictionary<int, sal_qstnebenbesch> nbItemsByLlKey)
        {
            // Matches run Ids against the record dictionary's keys, so runs that own a record are
            // preferred.
            var intersection = llList.Select(x => x.Id).Intersect(nbItemsByLlKey.Keys).ToList();
            Logger.Debug($"NBItems contains one or more salary cycles in month: {string.Join(",", intersection)}");
            if (intersection.Any())
            {
                // Among the matching runs, the one with the latest abrechnungsdatum wins.
                return llList.Where(x => intersection.Contains(x.Id)).OrderByDescending(x => x.abrechnungsdatum).FirstOrDefault();
            }
            Logger.Debug("NBItems does not contains salary cycles in month, getting last one");
            // No run in this month has a record, so the latest run is used, and GetEntry may then
            // fall back to an earlier record.
            return llList.OrderByDescending(x => x.abrechnungsdatum).First();
        }

        private QstNebenbeschäftigung GetEntry(sal_firmaLohnlaeufe salaryCycle, int month, ref QstNebenbeschäftigung lastKnown)
        {
            QstNebenbeschäftigung nb = null;
            // With no history entry for the run, the month's result stays null and lastKnown is
            // left unchanged.
            if (_qstHistoryByLLKeys.TryGetValue(salaryCycle.key_Lohnlauf, out var qstHist) && qstHist != null)
            {
                if (qstHist.Nebenerwerb)
                {
                    Logger.Debug($"Nebenerwerb in {month}.{_date.Year} (LL: {salaryCycle.key_Lohnlauf})");
                    if (_nbItemsByLLKey.TryGetValue(salaryCycle.key_Lohnlauf, out var prevQstNb))
                    {
                        Logger.Debug($"Nebenerwerb found in LL: {salaryCycle.key_Lohnlauf}");
                        // Creates a new record from the stored one plus the chosen run, and later
                        // months reuse it through lastKnown.
                        nb = new QstNebenbeschäftigung(prevQstNb, salaryCycle);
                        lastKnown = nb;
                    }
                    else
                    {
                        Logger.Debug($"Nebenerwerb not found in LL: {salaryCycle.key_Lohnlauf}, trying lookup in the past");
                        if (lastKnown != null)
                        {
                            Logger.Debug($"Found last knowm Nebenerwerb: {lastKnown.Id}");
                            // Reuses the same instance as an earlier month, so several months can
                            // point to one object.
                            nb = lastKnown;
                        }
                        else
                        {
                            Logger.Debug("Getting last knowm Nebenerwerb from database");
                            // This search runs only until a record is found. After that, lastKnown
                            // is set and later months skip it, but it can return null.
                            nb = GetLastKnown(_mitarbeiterId, month, _date.Year);
                            lastKnown = nb;
                        }
                    }
                }
                else
                {
                    Logger.Debug($"kein Nebenerwerb in {month}.{_date.Year} (LL: {salaryCycle.key_Lohnlauf})");
                }
            }
            else
            {
                Logger.Warn($"Keine QstHist gefunden in LL {salaryCycle.key_Lohnlauf}");
            }
            return nb;
        }

        private QstNebenbeschäftigung GetLastKnown(int mitarbeiterId, int month, int year)
        {
            // Keeps records whose run abrechnungsdatum is on or before the first day of the month,
            // so a run billed later in that same month is excluded. The latest such record is
            // returned, or null if there is none.
            var ret = _allNb.Where(x => x.FKLohnlauf.abrechnungsdatum <= new DateTime(year, month, 1))
                .OrderByDescending(x => x.FKLohnlauf.abrechnungsdatum).FirstOrDefault();
            Logger.Debug($"Current Nebenerwerb found: {ret}");
            return ret;
        }
    }
}
