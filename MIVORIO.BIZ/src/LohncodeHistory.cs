/*
 * Keeps each employee's dated history entries (sal_lohncodeHist, valid from Von to an optional
 * Bis) and the mapping rows that hang off them. Save opens its own session and closes the
 * employee's preceding entry at the month boundary before the new Von. It then saves the entry
 * and, for a new entry, copies the mappings of the employee's newest other entry, undoing all of
 * this if the copy fails. Delete makes the newest remaining entry open-ended again before removing
 * the mappings and the entry. Most queries filter on fk_mitarbeiter.key_mitarbeiter and sort by
 * Von descending, so the first result is the newest. Methods taking an optional session fall back
 * to XpoDefault.Session when it is null, and several use Lohnlauf.Abrechnungsdatum as the
 * reference date.
 */
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;
using Commons.Exceptions;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    [Singleton]
    public class LohncodeHistory : BaseDao<sal_lohncodeHist, int>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Mapping rows belonging to an entry; each delete path in this class removes them before
        /// the entry itself.
        /// </summary>
        private readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao;
        /// <summary>
        /// Used only by DeleteAllHistory, which clears the year records linked to each entry.
        /// </summary>
        private readonly JahrBerKoordDao _jahrBerKoordDao;

        #region Constructor

        public LohncodeHistory(LohncodeMAHistMappingDao lohncodeMaHistMappingDao, JahrBerKoordDao jahrBerKoordDao)
        {
            _lohncodeMaHistMappingDao = lohncodeMaHistMappingDao;
            _jahrBerKoordDao = jahrBerKoordDao;
        }

        #endregion Constructor

        /// <summary>
        /// Reads from the shared default session, so the returned object belongs to
        /// XpoDefault.Session, not to a caller's session.
        /// </summary>
        public static sal_lohncodeHist Get(int key)
        {
            return XpoDefault.Session.GetObjectByKey<sal_lohncodeHist>(key);
        }

        public void Save(LcHistory history)
        {
            bool createNew = false;
            // A private session: everything loaded and saved in Save lives in it and is released
            // when the using block ends.
            using (Session session = new Session())
            {
                // When Id matches no stored row, a fresh object is created and createNew marks it
                // for the mapping copy further down.
                sal_lohncodeHist lcHistory = session.GetObjectByKey<sal_lohncodeHist>(history.Id);
                if (lcHistory == null)
                {
                    lcHistory = new sal_lohncodeHist(session);
                    createNew = true;
                }

                lcHistory.Bemerkung = history.Bemerkung;
                lcHistory.Von = history.Von;
                // The employee is loaded in this session so the reference belongs to the same
                // session as the entry.
                lcHistory.fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(history.FkMitarbeiter);

                // The other entry with the newest Von before this entry's Von is the one that gets
                // closed; the entry itself is excluded.
                var mitarbeiterKey = history.FkMitarbeiter;
                var ownKey = lcHistory.key_lohncodeHist;
                var von = lcHistory.Von;
                // Only a strictly earlier Von qualifies, so an entry with the same Von is left
                // unchanged.
                sal_lohncodeHist prevHist = new XPQuery<sal_lohncodeHist>(session)
                    .Where(t => t.fk_mitarbeiter.key_mitarbeiter == mitarbeiterKey
                                && t.key_lohncodeHist != ownKey
                                && t.Von < von)
                    .OrderByDescending(t => t.Von).FirstOrDefault();
                // Bis is remembered before it is overwritten so the catch block can put it back.
                var prevBis = prevHist?.Bis;
                if (prevHist != null)
                {
                    // The previous entry's Bis is derived from the new Von with LastDayOfPrevMonth
                    // and saved at once, before the new entry itself is saved.
                    prevHist.Bis = lcHistory.Von.LastDayOfPrevMonth();
                    prevHist.Save();
                }

                // The entry is saved before copying so the mapping copy can link to it; on failure
                // the rollback below removes the mappings and the entry and restores Bis of the
                // previous entry.
                lcHistory.Save();

                try
                {
                    // Only new entries get copied mappings; re-saving an existing entry leaves its
                    // mappings untouched.
                    if (createNew)
                    {
                        Logger.Debug("New VersHist, copying data");
                        CopyFromVersich(session, lcHistory);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error($"En error occurred while copying Vers.history: {history.Id}: {ex.Message}");
                    // The undo runs in reverse order: the mappings, then the entry, then the
                    // previous entry's Bis.
                    _lohncodeMaHistMappingDao.Delete(lcHistory.key_lohncodeHist);
                    lcHistory.Delete();
                    if (prevHist != null)
                    {
                        prevHist.Bis = prevBis;
                        prevHist.Save();
                    }
                    // The caught exception becomes the inner exception of a ManagedException
                    // carrying the resource message.
                    throw new ManagedException(Resources.Fehler_beim_speichern, ex);
                }
            }
        }

        public void Delete(LcHistory history)
        {
            // Without an Id there is nothing to delete.
            if (history?.Id == null)
                return;

            using (Session session = new Session())
            {
                // A transient object carrying only the key and the employee is enough here, since
                // GetPreviousEntry filters on just those two values and returns the other entry
                // with the newest Von.
                sal_lohncodeHist prevHist = GetPreviousEntry(new sal_lohncodeHist(session)
                {
                    key_lohncodeHist = (int)history.Id,
                    fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(history.FkMitarbeiter)
                }, session);

                // If the employee has no other entry, the method returns here and the requested
                // entry stays in place.
                if (prevHist == null)
                    return;

                // The newest remaining entry becomes open-ended again before the deleted entry's
                // row is even looked up.
                prevHist.Bis = null;
                prevHist.Save();
                sal_lohncodeHist hist = session.GetObjectByKey<sal_lohncodeHist>(history.Id);
                if (hist == null)
                {
                    return;
                }

                // Mappings go first, then the entry through the base DAO, both in this session.
                _lohncodeMaHistMappingDao.Delete(session, (int)history.Id);
                Delete(session, (int)history.Id);
            }
        }

        private void CopyFromVersich(Session session, sal_lohncodeHist newHistory)
        {
            // Sorted ascending and taken last, this is the other entry with the newest Von,
            // whether that Von lies before or after the new entry's.
            sal_lohncodeHist lastHistory = new XPQuery<sal_lohncodeHist>(session)
                .Where(t => t.key_lohncodeHist != newHistory.Id
                            && t.fk_mitarbeiter.key_mitarbeiter == newHistory.fk_mitarbeiter.key_mitarbeiter)
                .OrderBy(x => x.Von).LastOrDefault();

            // An employee's first entry has nothing to copy from, so no mappings are created.
            if (lastHistory == null)
            {
                Logger.Debug($"Keine Versicherungshistory gefunden mit fk_vers {newHistory.fk_mitarbeiter.key_mitarbeiter}");
                return;
            }

            _lohncodeMaHistMappingDao.Copy(lastHistory, newHistory, session);
        }

        /// <summary>
        /// Entries whose Von lies before the end of the month of the date match; the descending
        /// sort then returns the latest of those.
        /// </summary>
        public sal_lohncodeHist GetLatestByMonth(Session session, int mitarbeiterKey, DateTime date)
        {
            // AddMonths on the first of the month rolls December over into January of the next
            // year, so the exclusive upper bound is always the first day of the following month.
            XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse("fk_mitarbeiter.key_mitarbeiter == ?", mitarbeiterKey),
                    new BinaryOperator("Von", new DateTime(date.Year, date.Month, 1).AddMonths(1),
                        BinaryOperatorType.Less))
            };
            xpc.Sorting.Add(new SortProperty("Von", SortingDirection.Descending));
            return xpc.FirstOrDefault();
        }

        public sal_lohncodeHist GetByDate(Session session, int mitarbeiterKey, DateTime date)
        {
            // Von is matched on year, month and day separately, so its time of day is ignored; the
            // key and date parts are written into the criteria text as plain numbers.
            XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"GetYear([Von]) == {date.Year} && " +
                    $"GetMonth([Von]) == {date.Month} && " +
                    $"GetDay([Von]) == {date.Day} && " +
                    $"fk_mitarbeiter.key_mitarbeiter == {mitarbeiterKey}")
            };
            xpc.Sorting.Add(new SortProperty("Von", SortingDirection.Descending));
            return xpc.FirstOrDefault();
        }

        public sal_lohncodeHist GetOrCreate(Session session, int mitarbeiterKey, DateTime date)
        {
            sal_lohncodeHist historyForThisDate = GetByDate(session, mitarbeiterKey, date);

            if (historyForThisDate == null)
            {
                // When no entry starts exactly on date, the new object starts on the first of that
                // month instead; it is neither saved nor given an employee here.
                historyForThisDate = new sal_lohncodeHist(session)
                {
                    Von = date.FirstDayOfMonth()
                };
            }

            return historyForThisDate;
        }

        /// <summary>
        /// Gibt den zweitneusten Historyeintrag eines Mitarbeiters zurück.
        /// </summary>
        private sal_lohncodeHist Get2ndLatestEntry(int mitarbeiterKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_mitarbeiter.key_mitarbeiter == {mitarbeiterKey}")
            };
            xpc.Sorting.Add(new SortProperty("Von", SortingDirection.Descending));
            // Reload fetches the rows now, and Skip(1) passes over the newest one; with fewer than
            // two entries the result is null.
            xpc.Reload();
            return xpc.Skip(1).FirstOrDefault();
        }

        /// <summary>
        /// Gibt den neusten Historyeintrag eines Mitarbeiters zurück.
        /// </summary>
        public sal_lohncodeHist GetLatestEntry(int mitarbeiterKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_mitarbeiter.key_mitarbeiter == {mitarbeiterKey}")
            };
            xpc.Sorting.Add(new SortProperty("Von", SortingDirection.Descending));
            xpc.Reload();
            // With no entries for the employee the result is null.
            return xpc.FirstOrDefault();
        }

        /// <summary>
        /// An empty table gives the key 1. Two callers
        /// reading at the same time get the same key.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            // The cast to int? makes Max give null on an empty table instead of throwing, and ?? 0
            // turns that into 0 before adding 1.
            return (new XPQuery<sal_lohncodeHist>(XpoDefault.Session).Max(t => (int?)t.key_lohncodeHist) ?? 0) + 1;
        }

        public static XPCollection<sal_lohncodeHist> Data(int persKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_mitarbeiter.key_mitarbeiter == {persKey} ")
            };
            xpc.Sorting.Add(new SortProperty("Von", SortingDirection.Descending));
            // Removing an object from this collection also deletes it from the session.
            xpc.DeleteObjectOnRemove = true;
            xpc.Reload();
            return xpc;
        }

        public List<int> GetAllCurrent(List<int> employeeIds)
        {
            List<int> retVal = new List<int>();

            using (var session = new Session())
            {
                // The Where runs lazily inside the foreach, so retVal.Contains already sees keys
                // added for earlier employees; a shared entry's key appears once, in employeeIds
                // order, and employees without a current entry are skipped.
                foreach (var h in employeeIds.Select(i => GetActualData(i, Lohnlauf.Abrechnungsdatum, session)).Where(h => h != null && !retVal.Contains(h.key_lohncodeHist)))
                {
                    retVal.Add(h.key_lohncodeHist);
                }
            }

            return retVal;
        }

        public static sal_lohncodeHist GetActualData(int persKey, DateTime von, Session session = null)
        {
            // In the newest-first list, the first entry whose range covers von wins; both ends are
            // inclusive, both sides pass through NoTime, and a missing Bis means open-ended.
            return Data(persKey, session)
                .FirstOrDefault(i => i.Von.NoTime() <= von.NoTime()
                                     && (!i.Bis.HasValue || i.Bis.Value.NoTime() >= von.NoTime()));
        }

        /// <summary>
        /// The employee's entries valid on at least one day of the calendar year, newest Von first.
        /// </summary>
        public static List<sal_lohncodeHist> Data(int persKey, int year, Session session = null)
        {
            // Only the years are compared: an entry starting the year before and ending in year is
            // kept, and so is one starting in year with no Bis.
            return Data(persKey, session).Where(i => i.Von.Year <= year && (!i.Bis.HasValue || i.Bis.Value.Year >= year)).ToList();
        }

        /// <summary>
        /// Like Data(persKey, year), limited to the entries already in force at the billing date
        /// (Lohnlauf.Abrechnungsdatum) when that date lies in the year.
        /// </summary>
        public static List<sal_lohncodeHist> DataImAbrechnungsJahr(int persKey, int year, Session session = null)
        {
            var abrechnungsdatum = Lohnlauf.Abrechnungsdatum;
            // For any year other than the billing date's, the first condition is true and every
            // entry from Data(persKey, year) is kept.
            return Data(persKey, year, session).Where(i => abrechnungsdatum.Year != year || i.Von.NoTime() <= abrechnungsdatum.NoTime()).ToList();
        }

        /// <summary>
        /// A new entry for the employee from von on, saved in the employee's session.
        /// </summary>
        public static sal_lohncodeHist CreateNewHistory(sal_mitarbeiter mitarbeiter, DateTime von)
        {
            // Saved immediately in the employee's own session, without closing a previous entry or
            // copying mappings as Save does.
            var hist = new sal_lohncodeHist(mitarbeiter.Session) { fk_mitarbeiter = mitarbeiter, Von = von };
            hist.Save();
            return hist;
        }

        public static DateTime NextDatum(int persKey)
        {
            DateTime retVal = Lohnlauf.Abrechnungsdatum;
            XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"fk_mitarbeiter.key_mitarbeiter == {persKey} ")
            };
            xpc.Sorting.Add(new SortProperty("Von", SortingDirection.Descending));
            xpc.Reload();
            // Only the first, newest entry is read; with none, the billing date stays as the base,
            // and either way the result is January 1 of the following year.
            foreach (sal_lohncodeHist uhrZeitenAbrechnung in xpc)
            {
                retVal = uhrZeitenAbrechnung.Von;
                break;
            }
            return new DateTime(retVal.Year + 1, 1, 1);
        }

        public static sal_lohncodeHist GetData(sal_mitarbeiter fk_mitarbeiter)
        {
            // Without sorting this is any one entry of the employee; CreateFirstHistoryIfNeeded
            // uses it only to test whether one exists.
            XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(XpoDefault.Session)
            {
                Criteria = new BinaryOperator("fk_mitarbeiter", fk_mitarbeiter, BinaryOperatorType.Equal)
            };
            xpc.Reload();
            return xpc.FirstOrDefault();
        }

        public List<LcHistory> GetData(int fk_mitarbeiter)
        {
            using (var session = new Session())
            {
                XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(session)
                {
                    Criteria = new BinaryOperator("fk_mitarbeiter.key_mitarbeiter", fk_mitarbeiter,
                        BinaryOperatorType.Equal)
                };
                xpc.Sorting.Add(new SortProperty("Von", SortingDirection.Descending));
                // ToList loads the rows before the session is disposed, and each row is wrapped in
                // an LcHistory.
                return xpc.ToList().ConvertAll(x => new LcHistory(x));
            }
        }

        public void DeleteAllHistory(int persKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // The entries are loaded first so their mappings and year records can be removed one
            // by one before the whole collection is deleted at the end.
            XPCollection<sal_lohncodeHist> data = Data(persKey, session);
            foreach (sal_lohncodeHist hist in data)
            {
                _lohncodeMaHistMappingDao.Delete(session, hist.key_lohncodeHist);
                // Unlike the mapping delete above, this call is given no session.
                _jahrBerKoordDao.DeleteFromLCHist(hist.Id);
            }
            session.Delete(data);
        }

        public void Delete(sal_lohncodeHist hist)
        {
            // Mappings first, then the entry in its own session.
            _lohncodeMaHistMappingDao.Delete(hist.key_lohncodeHist);
            hist.Delete();
        }

        public static sal_lohncodeHist GetPreviousEntry(sal_lohncodeHist hist, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // Any other entry of the employee qualifies, not only one with an earlier Von, so the
            // result is the newest other entry.
            XPCollection<sal_lohncodeHist> xpc = new XPCollection<sal_lohncodeHist>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_mitarbeiter.key_mitarbeiter == {hist.fk_mitarbeiter.key_mitarbeiter} " +
                                                  $"&& key_lohncodeHist != {hist.key_lohncodeHist} ")
            };
            xpc.Sorting.Add(new SortProperty("Von", SortingDirection.Descending));
            return xpc.FirstOrDefault();
        }

        public sal_lohncodeHist CreateFirstHistoryIfNeeded(sal_mitarbeiter mitarbeiter, DateTime gültigAb)
        {
            // Any existing entry means nothing is created and null is returned.
            if (GetData(mitarbeiter) != null)
            {
                return null;
            }

            var hist = new sal_lohncodeHist()
            {
                fk_mitarbeiter = mitarbeiter,
                Von = gültigAb
            };

            // Saved through the default session, not through the employee's own session.
            XpoDefault.Session.Save(hist);

            return hist;
        }
    }
}
