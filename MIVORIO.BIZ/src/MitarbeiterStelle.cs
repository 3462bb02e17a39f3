/*
 * Reads, writes and deletes an employee's positions (sal_xxmitarbeiterstelle rows) and answers
 * questions about them by date, year or employee. Queries use XPO criteria strings filtered on
 * fk_mitarbeiter, Stelle_Eintritt and Stelle_Austritt, and most methods take an optional Session
 * that falls back to XpoDefault.Session. Results come back as persistent objects, keys or
 * StelleStruct models copied out by StelleStructMapper or DataStruct. Save writes a StelleStruct
 * back, creates the linked entry/exit record for new rows, then recomputes the employee's
 * entry/exit data over all positions. Delete removes a position with its dependent rows in one SQL
 * batch, then renumbers the employee's remaining positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Model.Mappers;
using MIVORIO.BIZ.Properties;
using System.Windows.Forms;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Data access for employee positions; the two injected collaborators are needed only by Save
    /// and Delete, while the static members work without an instance.
    /// </summary>
    public class MitarbeiterStelle : Model.Basis
    {
        /// <summary>
        /// Creates the entry/exit record for a new position in Save and recomputes the employee's
        /// entry/exit data after every save.
        /// </summary>
        private readonly MitarbeiterEinAustritt _maeinausDao;
        /// <summary>
        /// Removes the statistics rows of a position during Delete.
        /// </summary>
        private readonly StelleStatisticDao _stelleStatisticDao;

        public MitarbeiterStelle(MitarbeiterEinAustritt maeinausDao, StelleStatisticDao stelleStatisticDao)
        {
            _maeinausDao = maeinausDao;
            _stelleStatisticDao = stelleStatisticDao;
        }

        /// <summary>
        /// Opens its own session and maps inside the query, so the returned models stay usable
        /// after the session is disposed; unknown keys are simply absent from the list.
        /// </summary>
        public List<StelleStruct> ByPks(List<int> ids)
        {
            using var session = new Session();
            return new XPQuery<sal_xxmitarbeiterstelle>(session).Where(p => ids.Contains(p.Key_MaStelle)).Select(x => StelleStructMapper.Map(x)).ToList();
        }

        /// <summary>
        /// Open dates are filled with the bounds of the requested year, but dates outside the year
        /// are not clamped: a position entered in an earlier year with no exit gives a range from
        /// that earlier entry to 31 December of the requested year.
        /// </summary>
        public List<IRange<DateTime>> GetEmploymentRanges(int mitarbeiter, int year)
        {
            var result = new List<IRange<DateTime>>();
            using var session = new Session();
            var stellen = GetAlleStellenImJahr(mitarbeiter, year, session);
            result.AddRange(stellen.OrderBy(x => x.Stelle_Eintritt).Select(item =>
            {
                var range = new Range<DateTime>();
                range.Start = item.Stelle_Eintritt ?? new DateTime(year, 1, 1);
                range.End = item.Stelle_Austritt ?? new DateTime(year, 12, 31);

                return range;
            }));
            return result;
        }

        /// <summary>
        /// Finds positions whose entry or whose exit falls in the month of the given date, maps
        /// them, and groups them by employee key; a position entered and left in the same month
        /// appears once.
        /// </summary>
        public Dictionary<int, List<StelleStruct>> GetEmploymentChangesInMonth(DateTime date)
        {
            using var session = new Session();
            var persstellen = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.Or(CriteriaOperator.Parse(string.Format(" GetYear(Stelle_Eintritt) = {0} AND GetMonth(Stelle_Eintritt) == {1} ", date.Year, date.Month)),
                    CriteriaOperator.Parse(string.Format(" Stelle_Austritt IS NOT NULL AND GetYear(Stelle_Austritt) = {0} AND GetMonth(Stelle_Austritt) == {1}", date.Year, date.Month)))
            };

            return persstellen.ToList().Select(x => StelleStructMapper.Map(x)).GroupBy(x => x.fk_mitarbeiter).ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// Loads every position without a filter and sets austrittaufheben to 0; the changes go
        /// into the caller's session, and committing is left to the caller.
        /// </summary>
        public void ResetNachzahlungNachAustrittFlags(Session session)
        {
            var stellen = new XPCollection<sal_xxmitarbeiterstelle>(session);
            stellen.ForEach(x => x.austrittaufheben = 0);
            session.Save(stellen);
        }

        /// <summary>
        /// Same lookup as the static ByPK and DataClass; returns null when the key does not exist.
        /// </summary>
        public sal_xxmitarbeiterstelle ByPk(int key, Session session = null)
        {
            session ??= XpoDefault.Session;
            return session.GetObjectByKey<sal_xxmitarbeiterstelle>(key);
        }

        /// <summary>
        /// DeleteObjectOnRemove makes removing an item from the returned collection delete that
        /// position in the session, so callers binding it to a list must not remove items they only
        /// want to hide.
        /// </summary>
        public XPCollection<sal_xxmitarbeiterstelle> Data(int makey, Session session = null)
        {
            session ??= XpoDefault.Session;
            var persstellen = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_mitarbeiter == {makey}"),
                DeleteObjectOnRemove = true
            };
            return persstellen;
        }

        /// <summary>
        /// Returns the owning employee key of a position, or -1 when the key is null or unknown.
        /// </summary>
        public static int StellenKeyToPersKey(int? stelleKey)
        {
            var stelle = ByPK(stelleKey);
            if (stelle != null)
                return stelle.fk_mitarbeiter.key_mitarbeiter;
            return -1;
        }

        public static sal_xxmitarbeiterstelle ByPK(int? key, Session session = null)
        {
            session ??= XpoDefault.Session;
            return session.GetObjectByKey<sal_xxmitarbeiterstelle>(key);
        }

        /// <summary>
        /// Returns the day after the latest exit date among the employee's positions, or
        /// DateTime.MinValue when none has an exit; for exits on 31 March and 30 June the result is
        /// 1 July, and open positions are ignored.
        /// </summary>
        public static DateTime MinEintrittWert(int PersKey)
        {
            var dtRet = DateTime.MinValue;
            foreach (var stl in GetAlleStellen(PersKey))
            {
                if (stl.Stelle_Austritt.HasValue)
                    if (Convert.ToDateTime(stl.Stelle_Austritt).AddDays(1) > dtRet)
                        dtRet = Convert.ToDateTime(stl.Stelle_Austritt).AddDays(1);
            }
            return dtRet;
        }

        public static sal_xxmitarbeiterstelle DataClass(int key, Session session = null)
        {
            session ??= XpoDefault.Session;
            return session.GetObjectByKey<sal_xxmitarbeiterstelle>(key);
        }

        /// <summary>
        /// Picks, for each employee with a position overlapping the year, the one with the earliest
        /// entry date.
        /// </summary>
        public Dictionary<int, sal_xxmitarbeiterstelle> AlleAktuelleStellenImJahr(int jahr)
        {
            // Overlap by calendar year only: entry year at or before jahr and either no exit or an
            // exit year at or after jahr, so a position ending in January still counts for that
            // year.
            var xcoll = new XPCollection<sal_xxmitarbeiterstelle>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"GetYear([Stelle_Eintritt]) <= {jahr}"),
                    CriteriaOperator.Or(CriteriaOperator.Parse($"IsNull([Stelle_Austritt])"),
                        CriteriaOperator.Parse($"GetYear([Stelle_Austritt]) >= {jahr}"))
                ),
            };
            // Reload refreshes the collection from the database, because the shared default
            // session may hold cached objects from earlier reads.
            xcoll.Reload();
            return xcoll.ToList().GroupBy(r => r.fk_mitarbeiter.key_mitarbeiter)
                .ToDictionary(g => g.Key, g => g.OrderBy(x => x.Stelle_Eintritt).First());
        }

        /// <summary>
        /// Same year filter and earliest-entry choice as AlleAktuelleStellenImJahr, but in a
        /// private session and returned as mapped models.
        /// </summary>
        public Dictionary<int, StelleStruct> AlleAktuelleStelleModelImJahr(int jahr)
        {
            using var session = new Session();
            var xcoll = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"GetYear([Stelle_Eintritt]) <= {jahr}"),
                    CriteriaOperator.Or(CriteriaOperator.Parse($"IsNull([Stelle_Austritt])"),
                        CriteriaOperator.Parse($"GetYear([Stelle_Austritt]) >= {jahr}"))
                ),
            };
            return xcoll.ToList().Where(x => x is not null).GroupBy(r => r.fk_mitarbeiter.key_mitarbeiter)
                .ToDictionary(g => g.Key, g => StelleStructMapper.Map(g.OrderBy(x => x.Stelle_Eintritt).First()));
        }

        /// <summary>
        /// Unordered list of one employee's positions overlapping the given year by calendar year.
        /// </summary>
        public static List<sal_xxmitarbeiterstelle> GetAlleStellenImJahr(int persKey, int jahr, Session session = null)
        {
            session ??= XpoDefault.Session;
            var xcoll = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"fk_mitarbeiter == {persKey}"),
                    CriteriaOperator.And(
                        CriteriaOperator.Parse($"GetYear([Stelle_Eintritt]) <= {jahr}"),
                        CriteriaOperator.Or(CriteriaOperator.Parse($"IsNull([Stelle_Austritt])"),
                            CriteriaOperator.Parse($"GetYear([Stelle_Austritt]) >= {jahr}"))
                    )),
            };
            return xcoll.ToList();
        }

        /// <summary>
        /// All positions overlapping the year, grouped by employee key and ordered by entry date
        /// within each group.
        /// </summary>
        public Dictionary<int, List<sal_xxmitarbeiterstelle>> AlleStellenImJahr(int jahr, Session session = null)
        {
            session ??= XpoDefault.Session;
            var xcoll = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"GetYear([Stelle_Eintritt]) <= {jahr}"),
                    CriteriaOperator.Or(CriteriaOperator.Parse($"IsNull([Stelle_Austritt])"),
                        CriteriaOperator.Parse($"GetYear([Stelle_Austritt]) >= {jahr}"))
                ),
            };
            return xcoll.ToList().GroupBy(r => r.fk_mitarbeiter.key_mitarbeiter).ToDictionary(g => g.Key, g => g.OrderBy(x => x.Stelle_Eintritt).ToList());
        }


        /// <summary>
        /// Matches at month granularity: the position must have started in an earlier year or in
        /// the same year at or before the month, and must have no exit, exit in a later year, or
        /// exit in the same year at or after the month.
        /// </summary>
        public sal_xxmitarbeiterstelle GetAktuelleStelleAt(int persKey, DateTime date, Session session = null)
        {
            session ??= XpoDefault.Session;
            var stelle = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"fk_mitarbeiter == {persKey}"),
                    CriteriaOperator.Parse(
                        $" ( GetYear(Stelle_Eintritt) < {date.Year}" +
                        $" OR(GetMonth(Stelle_Eintritt) <= {date.Month})" +
                        $" AND GetYear(Stelle_Eintritt) = {date.Year})" +
                        $" AND((Stelle_Austritt IS NULL)" +
                        $" OR GetYear(Stelle_Austritt) > {date.Year}" +
                        $" OR(GetMonth(Stelle_Austritt) >= {date.Month})" +
                        $" AND GetYear(Stelle_Austritt) = {date.Year} )"))

                ,
                Sorting = { new SortProperty("Stelle_Eintritt", SortingDirection.Descending) }
            }.FirstOrDefault();

            // When nothing is active at the date, falls back to the most recently entered position
            // overall, so the result can be a position already left; null only when the employee
            // has no positions.
            stelle ??= GetLetzteStelle(persKey, session);

            return stelle;
        }

        /// <summary>
        /// Uses the current payroll run's billing date as the reference date.
        /// </summary>
        public sal_xxmitarbeiterstelle GetAktuelleStelle(int persKey, Session session = null)
        {
            return GetAktuelleStelleAt(persKey, Lohnlauf.Abrechnungsdatum, session);
        }

        /// <summary>
        /// Maps inside a private session and returns null when the employee has no positions.
        /// </summary>
        public StelleStruct GetAktuelleStelleModel(int persKey)
        {
            using var session = new Session();
            var stelle = GetAktuelleStelle(persKey, session);

            return stelle is not null ? StelleStructMapper.Map(stelle) : null;
        }

        public List<sal_xxmitarbeiterstelle> ByPKs(List<int> stellenIds, Session session = null)
        {
            session ??= XpoDefault.Session;
            return new XPQuery<sal_xxmitarbeiterstelle>(session).Where(p => stellenIds.Contains(p.Key_MaStelle)).ToList();
        }

        /// <summary>
        /// Returns the position entered last in or before the given year, whether or not it has
        /// since ended; positions without an entry date fail the year test and are never returned.
        /// </summary>
        public sal_xxmitarbeiterstelle GetLetzteStelleBisJahr(int persKey, int meldeJahr)
        {
            var collStellen = new XPCollection<sal_xxmitarbeiterstelle>(XpoDefault.Session);

            collStellen.Criteria = CriteriaOperator.Parse(string.Format("fk_mitarbeiter == {0} && GetYear([Stelle_Eintritt]) <= {1}", persKey, meldeJahr));
            collStellen.Sorting.Add(new SortProperty("Stelle_Eintritt", SortingDirection.Descending));

            return collStellen.FirstOrDefault();
        }

        /// <summary>
        /// Returns the position entered last, regardless of exit, or null when the employee has
        /// none.
        /// </summary>
        public sal_xxmitarbeiterstelle GetLetzteStelle(int persKey, Session session = null)
        {
            session ??= XpoDefault.Session;
            var collStellen = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.Parse(string.Format("fk_mitarbeiter == {0}", persKey)),
                Sorting =
                {
                    new SortProperty("Stelle_Eintritt", SortingDirection.Descending)
                }
            };

            return collStellen.FirstOrDefault();
        }

        public static List<sal_xxmitarbeiterstelle> GetAlleStellen(int persKey)
        {
            return GetAlleStellen(XpoDefault.Session, persKey);
        }

        /// <summary>
        /// Ordered by StelleSortierung, the numbering SetSortingAndHaupStelle assigns, so the
        /// newest entry comes first after a renumbering.
        /// </summary>
        public static List<sal_xxmitarbeiterstelle> GetAlleStellen(Session session, int persKey)
        {
            var collStellen = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_mitarbeiter == {persKey}"),
                Sorting =
                {
                    new SortProperty("StelleSortierung", SortingDirection.Ascending)
                }
            };
            return collStellen.ToList();
        }

        /// <summary>
        /// The employee's main position (StelleSortierung 1), or null when there is none.
        /// </summary>
        public static sal_xxmitarbeiterstelle GetHauptstelle(int persKey)
        {
            // Takes the positions in StelleSortierung order and returns the first whose
            // hauptstelle flag equals 1.
            return GetAlleStellen(persKey).FirstOrDefault(x => x.hauptstelle == 1);
        }

        /// <summary>
        /// Returns the key of the first position in StelleSortierung order, or -1 when the employee
        /// has none.
        /// </summary>
        public int GetFirstStelle(int PersKey)
        {
            foreach (var key in GetMitarbeiterStellenDaten(PersKey))
                return key;
            return -1;
        }

        /// <summary>
        /// True when at least one position of the employee has Stelle_Aktiv set to 1; the count is
        /// taken from the shared default session.
        /// </summary>
        public static bool HatAktiveStelle(int PersKey)
        {
            var collStellen = new XPCollection<sal_xxmitarbeiterstelle>(XpoDefault.Session);
            collStellen.Criteria = CriteriaOperator.Parse(string.Format("fk_mitarbeiter == {0} && Stelle_Aktiv == 1", PersKey));

            return !collStellen.Count.Equals(0);
        }

        public List<int> GetMitarbeiterStellenDaten(int persKey, Session session = null)
        {
            session ??= XpoDefault.Session;
            var collStellen = new XPCollection<sal_xxmitarbeiterstelle>(session)
            {
                Criteria = CriteriaOperator.Parse(string.Format("fk_mitarbeiter == {0}", persKey)),
                Sorting =
                {
                    new SortProperty("StelleSortierung", SortingDirection.Ascending)
                }
            };

            return collStellen.Select(i => i.Key_MaStelle).ToList();
        }

        /// <summary>
        /// Asks DBHelper for a key first; only when it returns -1 does it fall back to the highest
        /// existing Key_MaStelle plus one, so with 41 as the highest key the result is 42.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            session ??= XpoDefault.Session;
            var iRet = -1;
            iRet = DBHelper.GetUNIQUEKey("sal_xxmitarbeiterstelle");
            if (iRet != -1) return iRet;
            iRet = new XPQuery<sal_xxmitarbeiterstelle>(session).Max(t => t.Key_MaStelle) + 1;
            return iRet;
        }

        /// <summary>
        /// Returns 1 when the position is still referenced and nothing was deleted, 0 after
        /// deletion.
        /// </summary>
        public int Delete(int stellenkey, bool bMitJahr = true, Session session = null)
        {
            session ??= XpoDefault.Session;
            // Reads the position as a model first because its employee key and entry/exit key are
            // needed after the row itself is gone.
            var stelle = DataStruct(stellenkey, session);
            var persKey = stelle.fk_mitarbeiter;

            var strSQL = string.Empty;
            // Without bMitJahr the position may only be deleted when no annual, annual ledger or
            // payroll error rows refer to it.
            if (!bMitJahr)
            {
                strSQL += $"SELECT sal_jahr.fk_persstelle FROM sal_jahr WHERE fk_persstelle = {stellenkey}";
                strSQL += " \n UNION ALL ";
                strSQL += $"SELECT sal_jahrfibu.fk_persstelle FROM sal_jahrfibu WHERE fk_persstelle = {stellenkey}";
                strSQL += " \n UNION ALL ";
                strSQL += $"SELECT sal_lohnlauferrors.fk_persstelle FROM sal_lohnlauferrors WHERE fk_persstelle = {stellenkey}";

                // The UNION ALL yields a single result set, so any row in it means a reference
                // exists and the method stops before touching anything.
                if (session.ExecuteQuery(strSQL).ResultSet[0].Rows.Length > 0)
                {
                    return 1;
                }

                strSQL = string.Empty;
            }
            else
            {
                // With bMitJahr those referencing rows are deleted as part of the same batch
                // instead of blocking the deletion.
                strSQL += $"DELETE FROM sal_jahr WHERE fk_persstelle = {stellenkey} \n ";
                strSQL += $"DELETE FROM sal_lohnlauferrors WHERE fk_persstelle = {stellenkey} \n ";
                strSQL += $"DELETE FROM sal_jahrfibu WHERE fk_persstelle = {stellenkey} \n ";
            }

            // These two deletions run directly in the session before the SQL batch below is
            // executed.
            BURStelle.Delete(stellenkey, session);
            _stelleStatisticDao.DeleteByStelle(stellenkey, session);

            // The sal_stellelse delete is wrapped in an existence check so the batch still runs on
            // databases that lack that table.
            strSQL += "if exists (select * from sysobjects where name='sal_stellelse' and xtype='U') \nBEGIN\n" +
$"    DELETE FROM sal_stellelse WHERE fk_Stelle_Key = {stellenkey} \n " +
"END \n";

            strSQL += $"DELETE FROM sal_mitarbeiterreslohncode WHERE fk_mastelle = {stellenkey} \n ";
            strSQL += $"DELETE FROM sal_mitarbeiterzusatzfelder WHERE fk_mastelle = {stellenkey} \n ";
            // Ledger pre-entries are removed through a subquery on sal_vorerfassung, so this
            // statement must come before the delete of sal_vorerfassung itself.
            strSQL += "DELETE FROM sal_fibuvorerfassung WHERE fk_vorerfassung IN (" +
                      $"SELECT key_vorerfassung FROM sal_vorerfassung WHERE fk_mastelle = {stellenkey} ) \n ";
            strSQL += $"DELETE FROM sal_vorerfassung WHERE fk_mastelle = {stellenkey} \n ";
            strSQL += $"DELETE FROM sal_kstverteilung WHERE fk_stelle = {stellenkey} \n ";
            strSQL += $"DELETE FROM sal_mitarbeitersalaer_h WHERE FK_MaStelle = {stellenkey} \n ";
            strSQL += $"DELETE FROM sal_mitarbeitersalaer WHERE fk_mastelle = {stellenkey} \n ";
            strSQL += $"DELETE FROM sal_fibuconfigstelle WHERE fk_stelle = {stellenkey} \n";
            strSQL += $"DELETE FROM sal_mitarbeiterorgcodes WHERE fk_mastelle = {stellenkey} \n ";
            strSQL += $"DELETE FROM sal_xxmitarbeiterstelle_h WHERE FK_MaStelle = {stellenkey} \n ";
            strSQL += $"DELETE FROM sal_ema WHERE FkEmploymentId = {stellenkey} \n ";
            // The position row follows all its dependent rows, and its entry/exit record is
            // removed last, using the key read before the batch.
            strSQL += $"DELETE FROM sal_xxmitarbeiterstelle WHERE key_mastelle = {stellenkey} \n ";
            strSQL += $"DELETE FROM sal_mitarbeitereinaustritt WHERE key_eintritt =  {stelle.FK_EinAustritt}\n ";
            session.ExecuteNonQuery(strSQL);

            // Renumbers the employee's remaining positions once the batch has run.
            SetSortingAndHaupStelle(session, persKey);
            return 0;
        }

        public static void SetSortingAndHaupStelle(int persKey)
        {
            SetSortingAndHaupStelle(XpoDefault.Session, persKey);
        }

        /// <summary>
        /// Numbers positions from 1 by descending entry date, so the newest entry gets 1; positions
        /// without an entry date keep their old number, and nothing is saved when none has an entry
        /// date.
        /// </summary>
        public static void SetSortingAndHaupStelle(Session session, int persKey)
        {
            var list = GetAlleStellen(session, persKey).Where(x => x.Stelle_Eintritt.HasValue).OrderByDescending(x => x.Stelle_Eintritt.Value).ToList();

            if (list.IsNullOrEmpty())
            {
                return;
            }

            var iPos = 1;
            foreach (var stelle in list)
            {
                stelle.StelleSortierung = iPos;
                iPos += 1;
            }

            session.Save(list);
        }

        /// <summary>
        /// True when any of the employee's positions has no exit date.
        /// </summary>
        public static bool HatOffeneAustritte(int persKey)
        {
            var listStellen = GetAlleStellen(persKey);
            return listStellen.Any(i => !i.Stelle_Austritt.HasValue);
        }

        /// <summary>
        /// Returns the key of the saved position, which for a new position is the freshly assigned
        /// key.
        /// </summary>
        public int Save(StelleStruct s, bool ohneBUR = false, Session session = null)
        {
            session ??= XpoDefault.Session;
            try
            {
                // A position without an entry date is rejected before anything is written.
                if (!s.Stelle_Eintritt.HasValue)
                {
                    throw new Exception(Resources.EintrittNichtErfasst);
                }

                var pers = DataClass(s.Key_MaStelle, session);

                // A key of -1 or a key not found in the session creates a new position with a
                // freshly assigned key, copied back into the model so the caller sees it.
                if (pers == null || s.Key_MaStelle == -1)
                {
                    pers = new sal_xxmitarbeiterstelle(session)
                    {
                        Key_MaStelle = GetUniqueKey()
                    };
                    s.Key_MaStelle = pers.Key_MaStelle;
                    pers.fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(s.fk_mitarbeiter);
                    pers.insertdate = pers.ErfasstAm = DateTime.Now;
                    pers.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                    pers.insertmachine = Environment.MachineName;
                    pers.ErfasstVon = SessionManager.Current.LoggedInUser.Loginname;
                    pers.FK_Stelle = session.GetObjectByKey<sal_Stellen>(s.FK_Stelle);

                    object a = MitarbeiterEinAustritt.Data(s.FK_EinAustritt, session);
                    // The new position gets its own entry/exit record built from the model's
                    // dates, and the position links to it.
                    a = _maeinausDao.Insert(pers.Key_MaStelle, s.Stelle_Eintritt, s.Stelle_Austritt, session);
                    pers.FK_EinAustritt = (sal_mitarbeitereinaustritt)a;

                    session.Save(pers);
                    // Inside a transaction the new row is flushed so queries issued later in the
                    // same transaction already find it.
                    if (session.InTransaction)
                        session.FlushChanges();
                }

                var mitarbeiter = new MitarbeiterResLohncode();
                mitarbeiter.CheckMitarbeiterResLohncodeData(pers, session);

                pers.FK_Stelle = Stelle.Data(s.FK_Stelle, session);
                pers.ModifiziertAm = DateTime.Now;
                pers.ModifiziertVon = SessionManager.Current.LoggedInUser.Loginname;
                pers.ArbeitsortZusatz = s.ArbeitsortZusatz.SecureTrim();
                pers.austrittaufheben = s.austrittaufheben;
                pers.bemerkungen = s.bemerkungen.SecureTrim();
                pers.WorkingType = (int)s.WorkingType;
                // The number of employment months is derived from the entry and exit dates
                // relative to the current billing date.
                pers.Beschaeftigungsmonate = Loer.GetMonthsBetween(s.Stelle_Eintritt, s.Stelle_Austritt, Lohnlauf.Abrechnungsdatum);
                pers.FK_Abteilung = session.GetObjectByKey<sal_abteilungen>(s.FK_Abteilung);
                pers.FK_Anstellungsstatus = s.FK_Anstellungsstatus;
                pers.FK_AnzLohnzahlungen = s.FK_AnzLohnzahlungen;
                pers.FK_Austrittsgrund = session.GetObjectByKey<sal_austrittsgruende>(s.FK_Austrittsgrund);
                pers.fk_einstufung = session.GetObjectByKey<sal_einstufungen>(s.fk_einstufung);
                pers.FK_FFunktion = session.GetObjectByKey<sal_fuehrungsfunktionen>(s.FK_FFunktion);
                pers.FK_Funktion = session.GetObjectByKey<sal_funktionen>(s.FK_Funktion);
                pers.fk_gesperrtgrund = s.fk_gesperrtgrund;
                pers.fk_lohnlaufvorgetragen = s.fk_lohnlaufvorgetragen;
                pers.FK_Lohnstatus = s.FK_Lohnstatus;
                pers.gesperrt = s.gesperrt;
                pers.gesperrtgrund = s.gesperrtgrund.SecureTrim();
                pers.Info1 = s.Info1.SecureTrim();
                pers.Info2 = s.Info2.SecureTrim();
                pers.Info3 = s.Info3.SecureTrim();
                pers.Info4 = s.Info4.SecureTrim();
                pers.Info5 = s.Info5.SecureTrim();
                pers.Info6 = s.Info6.SecureTrim();
                pers.Info7 = s.Info7.SecureTrim();
                pers.Info8 = s.Info8.SecureTrim();
                pers.Info9 = s.Info9.SecureTrim();
                pers.Info10 = s.Info10.SecureTrim();
                pers.nettoberechnung = s.nettoberechnung;
                pers.nettobetrag = s.nettobetrag;
                pers.nettoschluessel = s.nettoschluessel;
                pers.Stelle_Aktiv = s.Stelle_Aktiv;
                pers.Stelle_Austritt = s.Stelle_Austritt;
                pers.Stelle_Eintritt = s.Stelle_Eintritt;
                pers.Stelle_Pensum = s.Stelle_Pensum;
                pers.StelleSortierung = s.StelleSortierung;
                pers.VonNLAAusschliessen = s.VonNLAAusschliessen;
                pers.Vorgabe_Stelle = s.Vorgabe_Stelle;
                pers.VonStatistikAusschliessen = s.VonStatistikAusschliessen;
                pers.Wochenstunden = s.Wochenstunden;
                pers.AnzahlLektionen = s.AnzahlLektionen;
                pers.FibuFreeText = s.FibuFreeText;
                pers.AhvFreeAmountRenounced = s.AhvFreeAmountRenounced;
                pers.WorkingType = (int)s.WorkingType;

                session.Save(pers);
                // Commits a transaction the caller opened, so a caller cannot add further work to
                // it after Save returns.
                if (session.InTransaction) session.CommitTransaction();

                // After saving, the employee's entry/exit data is recomputed over the keys of all
                // positions.
                var stellen = GetMitarbeiterStellenDaten(s.fk_mitarbeiter);
                _maeinausDao.BerechneMitarbeiterEinAustritt(s.fk_mitarbeiter, stellen);

                if (ohneBUR == false)
                {
                    // BUR registration runs only after the data is committed and can be skipped
                    // with ohneBUR.
                    BURStelle.ErfasseBur(pers.Key_MaStelle);
                }

                return pers.Key_MaStelle;
            }
            catch (Exception)
            {
                // Any failure rolls back an open transaction and rethrows the original exception.
                if (session.InTransaction) session.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Returns an empty model, not null, when the key is unknown, so callers must check
        /// Key_MaStelle or other fields rather than test for null.
        /// </summary>
        public static StelleStruct DataStruct(int key, Session session = null)
        {
            session ??= XpoDefault.Session;
            var dbPers = session.GetObjectByKey<sal_xxmitarbeiterstelle>(key);
            var s = new StelleStruct();

            if (dbPers == null) return s;

            s.ArbeitsortZusatz = dbPers.ArbeitsortZusatz.SecureTrim();
            s.austrittaufheben = dbPers.austrittaufheben;
            s.bemerkungen = dbPers.bemerkungen.SecureTrim();
            s.Beschaeftigungsmonate = dbPers.Beschaeftigungsmonate;
            s.ErfasstAm = dbPers.ErfasstAm;
            s.ErfasstVon = dbPers.ErfasstVon.SecureTrim();
            s.FK_Abteilung = dbPers.FK_Abteilung?.key_abteilung;
            s.FK_Anstellungsstatus = dbPers.FK_Anstellungsstatus;
            s.FK_AnzLohnzahlungen = dbPers.FK_AnzLohnzahlungen;
            s.FK_Austrittsgrund = dbPers.FK_Austrittsgrund?.key_austrittsgrund;
            s.FK_EinAustritt = dbPers.FK_EinAustritt.key_eintritt;
            s.fk_einstufung = dbPers.fk_einstufung?.key_einstufung;
            s.FK_FFunktion = dbPers.FK_FFunktion?.Key_FFunktion;
            s.FK_Funktion = dbPers.FK_Funktion?.Key_Funktion;
            s.fk_gesperrtgrund = dbPers.fk_gesperrtgrund;
            s.fk_lohnlaufvorgetragen = dbPers.fk_lohnlaufvorgetragen;
            s.FK_Lohnstatus = dbPers.FK_Lohnstatus;
            s.fk_mitarbeiter = dbPers.fk_mitarbeiter.key_mitarbeiter;
            s.FK_Stelle = dbPers.FK_Stelle.Key_Stelle;
            s.fromdate = dbPers.fromdate;
            s.todate = dbPers.todate;
            s.gesperrt = dbPers.gesperrt;
            s.gesperrtgrund = dbPers.gesperrtgrund.SecureTrim();
            s.Info1 = dbPers.Info1.SecureTrim();
            s.Info2 = dbPers.Info2.SecureTrim();
            s.Info3 = dbPers.Info3.SecureTrim();
            s.Info4 = dbPers.Info4.SecureTrim();
            s.Info5 = dbPers.Info5.SecureTrim();
            s.Info6 = dbPers.Info6.SecureTrim();
            s.Info7 = dbPers.Info7.SecureTrim();
            s.Info8 = dbPers.Info8.SecureTrim();
            s.Info9 = dbPers.Info9.SecureTrim();
            s.Info10 = dbPers.Info10.SecureTrim();
            s.insertdate = dbPers.insertdate;
            s.insertmachine = dbPers.insertmachine.SecureTrim();
            s.insertuser = dbPers.insertuser.SecureTrim();
            s.Jahreslohn = dbPers.Jahreslohn;
            s.Key_MaStelle = dbPers.Key_MaStelle;
            s.ModifiziertAm = dbPers.ModifiziertAm;
            s.ModifiziertVon = dbPers.ModifiziertVon.SecureTrim();
            s.nettoberechnung = dbPers.nettoberechnung;
            s.nettobetrag = dbPers.nettobetrag;
            s.nettoschluessel = dbPers.nettoschluessel;
            s.Stelle_Aktiv = dbPers.Stelle_Aktiv;
            s.Stelle_Austritt = dbPers.Stelle_Austritt;
            s.Stelle_Eintritt = dbPers.Stelle_Eintritt;
            s.Stelle_Pensum = dbPers.Stelle_Pensum;
            s.AnzahlLektionen = dbPers.AnzahlLektionen;
            s.Wochenstunden = dbPers.Wochenstunden;
            s.StelleSortierung = dbPers.StelleSortierung;
            s.VonNLAAusschliessen = dbPers.VonNLAAusschliessen;
            s.VonStatistikAusschliessen = dbPers.VonStatistikAusschliessen;
            s.Vorgabe_Stelle = dbPers.Vorgabe_Stelle;
            s.Name = dbPers.fk_mitarbeiter.Name;
            s.Vorname = dbPers.fk_mitarbeiter.Vorname;
            s.PersNr = dbPers.fk_mitarbeiter.PersNr;
            s.FibuFreeText = dbPers.FibuFreeText;
            s.AhvFreeAmountRenounced = dbPers.AhvFreeAmountRenounced;
            // A stored WorkingType of 0 maps to Hourly and every other value to Monthly.
            s.WorkingType = dbPers.WorkingType == 0 ? Commons.WorkingType.Hourly : Commons.WorkingType.Monthly;
            return s;
        }

        /// <summary>
        /// Returns 1 January of the given year unless the linked entry/exit record has an entry in
        /// that year; an entry on 15 March of that year gives 15 March, while an entry in an
        /// earlier year gives 1 January.
        /// </summary>
        public static DateTime BeschEintritt(int stellKey, int ijahr)
        {
            var model = DataClass(stellKey);
            var dtReturn = new DateTime(ijahr, 1, 1);

            if (model is not null)
            {
                if (model.FK_EinAustritt?.eintritt != null)
                {
                    if (model.FK_EinAustritt.eintritt.Value.Year == ijahr)
                    {
                        dtReturn = model.FK_EinAustritt.eintritt.Value;
                    }
                }
            }

            return dtReturn;
        }

        /// <summary>
        /// Mirror of BeschEintritt: 31 December of the given year unless the linked record has an
        /// exit in that year, in which case that exit date is returned.
        /// </summary>
        public static DateTime BeschAustritt(int stellKey, int ijahr)
        {
            var model = DataClass(stellKey);
            var dtReturn = new DateTime(ijahr, 12, 31);

            if (model is not null)
            {
                if (model.FK_EinAustritt?.austritt != null)
                {
                    if (model.FK_EinAustritt.austritt.Value.Year == ijahr)
                    {
                        dtReturn = model.FK_EinAustritt.austritt.Value;
                    }
                }
            }

            return dtReturn;
        }
    }
}
