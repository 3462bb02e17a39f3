/*
 * Reads, checks and deletes employee records (sal_mitarbeiter) for payroll. Lookups either run raw
 * SQL through an XPO session and read keys or columns by position from the result rows, or query
 * the persistent objects through XPQuery or XPCollection. Several of them collect employee keys
 * first and then load the full objects through ByPKs. DataBrowser2 is the shared source of browser
 * rows, narrowed by _activeStellenFilter when only active employees are wanted. Methods with an
 * optional session fall back to XpoDefault.Session, while some helpers open and dispose their own
 * Session. Delete refuses employees with calculations and otherwise removes dependent rows table
 * by table before the employee row itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Commons;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using static MIVORIO.BIZ.Dao.PersonalExportDataDao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Service;
using NLog;
using StructureMap;

namespace MIVORIO.BIZ
{
    [AlwaysUnique]
    public partial class Mitarbeiter : MitarbeiterDaoBase
    {
        /// <summary>
        /// Only the second constructor sets these fields. An instance made with the parameterless
        /// constructor has them null, so Delete and GetEmployeeProxies need the injected form.
        /// </summary>
        private readonly MitarbeiterStelle _mitarbeiterStelleDao;
        private readonly LohncodeHistory _lohncodeHistoryDao;
        private readonly Jahr _jahrDao;
        private readonly LicenseService _licenseService;
        private readonly NebenbeschService _nebenbeschService;
        private readonly Lohnlauf _lohnlaufDao;

        public Mitarbeiter() { }
        public Mitarbeiter(MitarbeiterStelle mitarbeiterStelleDao,
            Jahr jahrDao,
            LohncodeHistory lohncodeHistoryDao,
            LicenseService licenseService,
            NebenbeschService nebenbeschService,
            Lohnlauf lohnlaufDao)
        {
            _jahrDao = jahrDao;
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
            _lohncodeHistoryDao = lohncodeHistoryDao;
            _licenseService = licenseService;
            _nebenbeschService = nebenbeschService;
            _lohnlaufDao = lohnlaufDao;
        }

        public Dictionary<int, int> GetNeueAHVPflichtigeMitarbeiter(DateTime date, int minAhvDate)
        {
            // Only a January date yields results; any other month returns an empty map, so callers
            // get new entries once per year.
            if (date.Month != 1)
            {
                return new Dictionary<int, int>();
            }

            using (new DevExpress.Xpo.Session())
            {
                var data = DataBrowser2(_activeStellenFilter);
                // Age is the difference of two year numbers, not exact days. Example: date in 2024,
                // birth in 2006 gives 18; with minAhvDate 18 the employee is included. Without a
                // birth date an employee is left out.
                var selection = data
                    .Where(p => date.Year - p.GebDatum?.Year >= minAhvDate);

                // Maps each employee key to the computed age in years. GebDatum.Value is safe here
                // because the filter above dropped rows without a birth date.
                return selection.ToDictionary(p => p.key_mitarbeiter, p => date.Year - p.GebDatum.Value.Year);
            }
        }

        public List<sal_mitarbeiter> GetMitarbeiterMitAuszahlungByYear(Session session, int year)
        {
            // Loads every sal_jahr row into memory and keeps those whose payroll run's year,
            // trimmed, equals the year as text (2024 gives "2024"). A row without a run or year
            // record yields null through the ?. chain and does not match.
            var jahre = new XPCollection<sal_jahr>(session).ToList().Where(x => x.FK_LohnLauf?.fk_jahr?.jahr.SecureTrim() == year.ToString());

            // Distinct ensures that an employee with several sal_jahr rows in that year is loaded
            // only once.
            var mitarbeiterIds = jahre
                .Select(x => x.FK_Pers.key_mitarbeiter)
                .Distinct().ToList();

            return this.ByPKs(session, mitarbeiterIds.ToList());
        }

        public List<sal_mitarbeiter> GetMitarbeiterMitAuszahlungByLL(Session session, int lohnlaufId)
        {
            // Same pattern as the year variant, but it keeps rows of one payroll run key and reads
            // FK_LohnLauf directly, so each sal_jahr row is expected to have a run.
            var jahre = new XPCollection<sal_jahr>(session).ToList().Where(x => x.FK_LohnLauf.key_Lohnlauf == lohnlaufId);

            var mitarbeiterIds = jahre
                .Select(x => x.FK_Pers.key_mitarbeiter)
                .Distinct().ToList();

            return this.ByPKs(session, mitarbeiterIds.ToList());
        }
        public List<sal_mitarbeiter> GetMitarbeiterAtLL(Session session, int lohnlaufId)
        {
          
            // Same query and result as GetMitarbeiterMitAuszahlungByLL for the same arguments.
            var jahre = new XPCollection<sal_jahr>(session).ToList().Where(x => x.FK_LohnLauf.key_Lohnlauf == lohnlaufId);
         
            var mitarbeiterIds = jahre
                .Select(x => x.FK_Pers.key_mitarbeiter)
                .Distinct().ToList();

            return this.ByPKs(session, mitarbeiterIds.ToList());
        }

        public List<int> GetAllAktiveMitarbeiterAt(IRange<DateTime> range, bool withBackPayments = false)
        {
            using (var s = MIVORIO.BIZ.Connection.ConnectionFactory.GetSession())
            {
                // Keeps non-template employees with an active position that overlaps the range at
                // month granularity. The entry must be no later than the end month, and the exit
                // either missing or no earlier than the start month. Example: for March to May
                // 2024, an entry in June 2024 fails because the year is equal and 6 > 5. An exit
                // in February 2024 fails, while an exit in March 2024 passes.
                var sql = " SELECT DISTINCT( sal_mitarbeiter.key_mitarbeiter )  FROM   sal_mitarbeiter " +
                                 "       INNER JOIN sal_xxmitarbeiterstelle " +
                                 "               ON sal_xxmitarbeiterstelle.fk_mitarbeiter = " +
                                 "                  sal_mitarbeiter.key_mitarbeiter " +
                                 $" WHERE  sal_mitarbeiter.template = 0 " +
                                 $"       AND ( Year(sal_xxmitarbeiterstelle.stelle_eintritt) < {range.End.Year} " +
                                 $"              OR ( Month(sal_xxmitarbeiterstelle.stelle_eintritt) <= {range.End.Month} " +
                                 $"                   AND Year(sal_xxmitarbeiterstelle.stelle_eintritt) = {range.End.Year} ) ) " +
                                 "       AND ( ( sal_xxmitarbeiterstelle.stelle_austritt IS NULL ";
                if (withBackPayments)
                {
                    // With back payments, a position whose exit is marked austrittaufheben = 1
                    // counts as open, like one without an exit date.
                    sql += "                OR sal_xxmitarbeiterstelle.austrittaufheben = 1 ";
                }

                sql +=
                                 "           ) " +
                                 $"              OR Year(sal_xxmitarbeiterstelle.stelle_austritt) > {range.Start.Year} " +
                                 $"              OR ( Month(sal_xxmitarbeiterstelle.stelle_austritt) >= {range.Start.Month} " +
                                 $"                   AND Year(sal_xxmitarbeiterstelle.stelle_austritt) = {range.Start.Year} ) ) " +
                                 "       AND ( sal_xxmitarbeiterstelle.stelle_aktiv = 1 ) ";

                // ExecuteQueryWithMetadata returns the column metadata as ResultSet[0] and the
                // data rows as ResultSet[1].
                var resultSet = s.ExecuteQueryWithMetadata(sql);
                var columns = resultSet.ResultSet[0].ColumnNames();

                // When there are no rows, or only null keys, the method returns an empty list, so
                // callers never receive null.
                if (resultSet.ResultSet[1].Rows.All(row => row.Values[0] == null))
                {
                    return new List<int>();
                }

                var perSnrs = resultSet.ResultSet[1].Rows
                    .Where(row => row.Values[0] != null)
                    .Select(row => Convert.ToInt32(row.Values[0]))
                    .ToList();
                return perSnrs;
            }
        }

        public virtual List<sal_mitarbeiter> GetAllAkiveMitarbeiter(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var s = session;

            // Same key query as GetAllAktiveMitarbeiterAt, but with _activeStellenFilter in place
            // of a date range; the keys are then loaded as objects in the same session.
            var sql = " select distinct(sal_mitarbeiter.key_mitarbeiter) from sal_mitarbeiter " +
                      "inner join sal_xxmitarbeiterstelle " +
                      " on sal_xxmitarbeiterstelle.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter " +
                      " where sal_mitarbeiter.template = 0 AND " + _activeStellenFilter;

            var resultSet = s.ExecuteQueryWithMetadata(sql);
            var columns = resultSet.ResultSet[0].ColumnNames();

            if (resultSet.ResultSet[1].Rows.All(row => row.Values[0] == null))
            {
                return new List<sal_mitarbeiter>();
            }

            var perSnrs = resultSet.ResultSet[1].Rows
                .Where(row => row.Values[0] != null)
                .Select(row => Convert.ToInt32(row.Values[0]))
                .ToList();
            return ByPKs(s, perSnrs);
        }

        public sal_mitarbeiter ByPK(int mitId, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var xpq = new XPQuery<sal_mitarbeiter>(session);
            // Returns null when no employee has the key; SingleOrDefault would throw if more than
            // one matched.
            return xpq.SingleOrDefault(p => p.key_mitarbeiter == mitId);
        }

        public List<PersStruct> GetModelByPks(List<int> mitIds)
        {
            using (var session = new Session())
            {
                // The conversion to PersStruct happens inside the using block, before the private
                // session is disposed.
                return ByPKs(session, mitIds).ConvertAll<PersStruct>(m => new PersStruct(m));
            }
        }

        public List<sal_mitarbeiter> ByPKs(List<int> mitIds) => ByPKs(XpoDefault.Session, mitIds);

        /// <summary>
        /// The employees of the export rows (each row's makey_org).
        /// </summary>
        public List<sal_mitarbeiter> BySelectionKeys(List<sal_mitarbeiterExport> selection) => ByPKs(selection.Select(x => x.makey_org).ToList());
        /// <summary>
        /// A null session falls back to XpoDefault.Session. The Contains call is translated by the
        /// XPO LINQ provider into a key-list condition, so the rows are filtered by the database.
        /// </summary>
        public List<sal_mitarbeiter> ByPKs(Session session, List<int> mitIds)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            return new XPQuery<sal_mitarbeiter>(session).Where(p =>
                mitIds.Contains(p.key_mitarbeiter)).ToList();
        }

        public List<PersonProxy> GetEmployeeProxies(int lohnlaufId)
        {
            // Builds one proxy row per employee of the current firm, or of firm 1 when no current
            // firm is set, joined to the position with the latest entry date. Two positions
            // sharing that entry date give two rows. Department, place and wage-code names come
            // through left joins, so they may be null. The burstelle condition keeps only the most
            // recent entry by Von, or rows without any.
            var sql = "select key_mitarbeiter,RTRIM(sal_mitarbeiter.PersNr) as PersNr,RTRIM(sal_mitarbeiter.Name) as Name,RTRIM(sal_mitarbeiter.Vorname) as Vorname,RTRIM(sal_mitarbeiter.Kuerzel) as Kuerzel,"
                + "sal_xxmitarbeiterstelle.Key_MaStelle, sal_xxmitarbeiterstelle.FK_Lohnstatus, sal_xxmitarbeiterstelle.austrittaufheben as NachzahlungNachAustritt, "
                + "sal_abteilungen.bezeichnung0 as AbteilungDE,sal_abteilungen.bezeichnung1 as AbteilungFR,sal_abteilungen.bezeichnung2 as AbteilungIT,sal_abteilungen.bezeichnung3 as AbteilungEN,"
                + "sal_ortschaften.ort,sal_ortschaften.plz,"
                + "sal_lohncodes.bezeichnung0 as LohncodeDE,sal_lohncodes.bezeichnung1 as LohncodeFR,sal_lohncodes.bezeichnung2 as LohncodeIT,sal_lohncodes.bezeichnung3 as LohncodeEN, "
                + "sal_anreden.geschlecht, "
                + "sal_mitarbeiter.GebDatum "
                + "FROM sal_mitarbeiter "
                + "INNER join sal_anreden on sal_anreden.key_anrede = sal_mitarbeiter.FK_Anrede "
                + "LEFT JOIN sal_xxmitarbeiterstelle "
                + "   ON sal_mitarbeiter.key_mitarbeiter = sal_xxmitarbeiterstelle.fk_mitarbeiter "
                + "   INNER JOIN ( "
                + "       SELECT MAX(Stelle_Eintritt) as Stelle_Eintritt, "
                + "       fk_mitarbeiter FROM sal_xxmitarbeiterstelle t2 "
                + "       GROUP BY fk_mitarbeiter) t2 "
                + "   ON sal_xxmitarbeiterstelle.Stelle_Eintritt = t2.Stelle_Eintritt "
                + "   AND sal_xxmitarbeiterstelle.fk_mitarbeiter = t2.fk_mitarbeiter"
                + " LEFT JOIN sal_abteilungen "
                + "   ON sal_abteilungen.key_abteilung = sal_xxmitarbeiterstelle.FK_Abteilung"
                + " LEFT JOIN sal_burstelle "
                + "   ON sal_burstelle.fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle"
                + " LEFT JOIN sal_bur "
                + "   ON sal_bur.BUR_ID = sal_burstelle.fk_bur"
                + " LEFT JOIN sal_ortschaften "
                + "   ON sal_ortschaften.key_plzortnr = sal_bur.PLZOrt_ID"
                + " LEFT JOIN sal_lohncodes "
                + "   ON sal_xxmitarbeiterstelle.FK_Lohnstatus = sal_lohncodes.lohncodenr "
                + $"\tAND sal_lohncodes.fk_lohncode = {7001} "
                + $"WHERE sal_mitarbeiter.FK_Firma = {SessionManager.Current?.Firma ?? 1} "
                + $" AND sal_mitarbeiter.template = 0 AND ( sal_burstelle.BURStell_ID is null OR" +
                $"        sal_burstelle.BURStell_ID =  ( \tselect top 1 BURStell_ID from sal_burstelle \tWHERE fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle \tORDER BY sal_burstelle.Von DESC  ))";

            // For a run that is not in the past, only active positions are listed; a past run also
            // shows employees who have since left.
            if (!_lohnlaufDao.IsInThePast(lohnlaufId))
            {
                sql += $" AND {_activeStellenFilter}";
            }

            using (var s = new Session())
            {
                var resultSet = s.ExecuteQueryWithMetadata(sql);
                var columns = resultSet.ResultSet[0].ColumnNames();

                // CreateProxy receives the column names from the metadata, so the SQL aliases such
                // as AbteilungDE or NachzahlungNachAustritt are what it reads values by.
                return resultSet.ResultSet[1].Rows.Select(row => PersonProxy.CreateProxy(row.Values, columns)).ToList();
            }
        }

        public List<MIVORIO.BIZ.Model.PersBrowserStruct> AllePersonenData(bool nurAktive, Session session = null)
        {
            if (!nurAktive)
            {
                // Without the active filter, employees with no position or only ended positions
                // are included too.
                return DataBrowser2(null, false, session);
            }
            return DataBrowser2(_activeStellenFilter, false, session);
        }

        public List<MIVORIO.BIZ.Model.PersBrowserStruct> SearchList(bool nurAktive)
        {
            if (!nurAktive)
            {
                // Same as AllePersonenData, but it always uses XpoDefault.Session.
                return DataBrowser2();
            }

            return DataBrowser2(_activeStellenFilter);
        }

        public List<MIVORIO.BIZ.Model.PersBrowserStruct> OnlyTemplates()
        {
            // Template records are returned regardless of whether they have an active position.
            return DataBrowser2(null, true);
        }

        public List<sal_mitarbeiter> Data(bool nurAktive = true)
        {
            string sqlAddition = null;
            if (nurAktive)
            {
                sqlAddition = _activeStellenFilter;
            }
            // The browser query selects the keys; ByPKs then loads the full objects through
            // XpoDefault.Session.
            var mitarbeiter = DataBrowser2(sqlAddition, false);
            var mitIds = mitarbeiter.Select(p => p.key_mitarbeiter).ToList();
            return ByPKs(mitIds);
        }

        /// <summary>
        /// The browser rows of the session firm's employees, or with no session of every firm's (or,
        /// with templates, the templates): one row
        /// per employee with the position of the latest entry, if any. sqlAddition is a further
        /// condition on sal_mitarbeiter and sal_xxmitarbeiterstelle, such as the active-position
        /// filter.
        /// </summary>
        private List<MIVORIO.BIZ.Model.PersBrowserStruct> DataBrowser2(string sqlAddition = null, bool templates = false, Session session = null)
        {
            // The reader below takes values by index, so the column order here must stay in step
            // with it. The correlated subquery picks the position with the latest Stelle_Eintritt,
            // and the LEFT JOIN keeps employees without any position with null position values.
            var sql = "SELECT sal_mitarbeiter.key_mitarbeiter, RTRIM(sal_mitarbeiter.PersNr), RTRIM(sal_mitarbeiter.Name), RTRIM(sal_mitarbeiter.Vorname), "
                + "sal_mitarbeiter.GebDatum, RTRIM(sal_mitarbeiter.Kuerzel), sal_xxmitarbeiterstelle.Key_MaStelle, sal_mitarbeiter.FK_FAK "
                + "FROM sal_mitarbeiter "
                + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_xxmitarbeiterstelle.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter "
                + "AND sal_xxmitarbeiterstelle.Stelle_Eintritt = (SELECT MAX(t2.Stelle_Eintritt) FROM sal_xxmitarbeiterstelle t2 WHERE t2.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter) "
                + "WHERE (@firma IS NULL OR sal_mitarbeiter.FK_Firma = @firma) AND sal_mitarbeiter.template = @template"
                + (string.IsNullOrEmpty(sqlAddition) ? "" : " AND " + sqlAddition)
                + " ORDER BY sal_mitarbeiter.PersNr";
            // A null firma matches every firm through the "@firma IS NULL" test; template is sent
            // as 1 or 0 to match the template column.
            var data = (session ?? XpoDefault.Session).ExecuteQuery(sql, new[] { "firma", "template" },
                new object[] { SessionManager.Current?.Firma, templates ? 1 : 0 });
            // Nullable position and family-allowance keys stay null instead of being converted,
            // because Convert.ToInt32 would turn null into 0.
            return data.ResultSet[0].Rows.Select(r => new MIVORIO.BIZ.Model.PersBrowserStruct
            {
                key_mitarbeiter = Convert.ToInt32(r.Values[0]),
                PersNr = r.Values[1] as string,
                Name = r.Values[2] as string,
                Vorname = r.Values[3] as string,
                GebDatum = r.Values[4] as DateTime?,
                Kuerzel = r.Values[5] as string,
                FK_Stelle_Key = r.Values[6] == null ? (int?)null : Convert.ToInt32(r.Values[6]),
                Fk_Fak = r.Values[7] == null ? (int?)null : Convert.ToInt32(r.Values[7]),
            }).ToList();
        }

        /// <summary>
        /// gibt true wenn es enen PersNr bereits gibt
        /// </summary>
        /// <param name="persNr"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool CheckHatDuplicatePersNr(string persNr, int key)
        {
            // When no record carries the number at all, it is free. Example: "100" is held only by
            // key 5; a call with key 5 gives false, while a call with key 6 gives true.
            if (new XPQuery<sal_mitarbeiter>(XpoDefault.Session).Count(p => p.PersNr == persNr) == 0)
            {
                return false;
            }

            // Otherwise the number counts as duplicate when a record with another key carries it.
            return new XPQuery<sal_mitarbeiter>(XpoDefault.Session).Count(p => p.PersNr == persNr && p.key_mitarbeiter != key) != 0;
        }

        public static bool CheckHatDuplicateKuerzel(string Kuerzel, int key)
        {
            // The check is off unless the option requires unique abbreviations, and a blank
            // abbreviation never counts as a duplicate.
            if (!Optionen.Data().KuerzelEindeutig ||
                string.IsNullOrWhiteSpace(Kuerzel))
            {
                return false;
            }

            if (!Optionen.Data().KuerzelGrossKlein)
            {
                // With case-insensitive comparison, the input is upper-cased once so the loops
                // below can compare against upper-cased stored values.
                Kuerzel = Kuerzel.ToUpper();
            }

            int count = 0;
            var x = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_mitarbeiter)));
            // The database filter compares the trimmed stored value, and the loop recounts matches
            // in memory with SecureTrim and the same case rule.
            x.Criteria = CriteriaOperator.Parse("Trim(Kuerzel)==?", Kuerzel);
            foreach (sal_mitarbeiter item in x)
            {
                if (!Optionen.Data().KuerzelGrossKlein)
                {
                    if (item.Kuerzel.SecureTrim().ToUpper() == Kuerzel)
                    {
                        count++;
                    }
                }
                else
                {
                    if (item.Kuerzel.SecureTrim() == Kuerzel)
                    {
                        count++;
                    }
                }
            }

            if (count == 0)
            {
                return false;
            }

            if (key != -1)
            {
                // For an existing record, the abbreviation is free when the database returned
                // exactly one match and that match is the record itself. x.Count is the database
                // result size, not the in-memory count.
                count = new XPQuery<sal_mitarbeiter>(XpoDefault.Session).Count(p => p.Kuerzel == Kuerzel && p.key_mitarbeiter == key);
                if (x.Count == 1 && count == 1)
                {
                    return false;
                }
            }

            x = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_mitarbeiter)));
            // Only another employee holding the abbreviation, compared untrimmed in the database,
            // with an active position counts as a duplicate. A former employee without an active
            // position does not block it.
            x.Criteria = CriteriaOperator.Parse("Kuerzel==? && key_mitarbeiter!=?", Kuerzel, key);
            foreach (sal_mitarbeiter item in x)
            {
                if (!Optionen.Data().KuerzelGrossKlein)
                {
                    if (item.Kuerzel.SecureTrim().ToUpper() == Kuerzel && MitarbeiterStelle.HatAktiveStelle(item.key_mitarbeiter))
                    {
                        return true;
                    }
                }
                else
                {
                    if (item.Kuerzel.SecureTrim() == Kuerzel && MitarbeiterStelle.HatAktiveStelle(item.key_mitarbeiter))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static sal_mitarbeiter DataClass(int key, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // GetObjectByKey returns null for an unknown key, which the name helpers below turn
            // into an empty string.
            return session.GetObjectByKey<sal_mitarbeiter>(key);
        }

        public static string PersNr(int maKey)
        {
            using (var s = new Session())
            {
                sal_mitarbeiter m = DataClass(maKey, s);
                // Trims the stored value; an unknown key gives an empty string instead of an
                // exception.
                return m != null ? m.PersNr.SecureTrim() : string.Empty;
            }
        }

        public static string PersName(int maKey)
        {
            using (var s = new Session())
            {
                sal_mitarbeiter m = DataClass(maKey, s);
                return m != null ? m.Name.SecureTrim() : string.Empty;
            }
        }

        public static bool FindPersNr(string PersNr)
        {
            using (var s = new Session())
            {
                // Compares the number exactly as given, with no trimming.
                var result = new XPQuery<sal_mitarbeiter>(s).Count(p =>
                    p.PersNr == PersNr);
                return result != 0;
            }
        }

        public static sal_mitarbeiter FindByPersNr(string PersNr)
        {
            var oo = XpoDefault.Session;
            // Returns the first match or null; it uses the shared default session, so the object
            // stays bound to that session.
            var result = new XPQuery<sal_mitarbeiter>(oo).Where(p =>
                p.PersNr == PersNr).FirstOrDefault();
            return result;
        }

        public static string PersNrNameVorname(int maKey)
        {
            using (var s = new Session())
            {
                sal_mitarbeiter m = DataClass(maKey, s);
                // Formats as "PersNr, Name Vorname" with each part trimmed, for example "A1, Name
                // Vorname".
                return (m != null ? m.PersNr.SecureTrim() + ", " + m.Name.SecureTrim() + " " + m.Vorname.SecureTrim() : string.Empty);
            }
        }

        public void Delete(int key, Session session = null)
        {
            // An employee with payroll calculations is never deleted; the exception stops the
            // method before any row is removed.
            if (_jahrDao.HatBerechnungen(key))
            {
                throw new ManagedException(Resources.Mitarbeiter_Delete_MitarbeiterHatBerechnungenUndDarfNichtGelöschtWerden);
            }

            if (session == null)
            {
                session = XpoDefault.Session;
            }


            // Runs as one batch of newline-separated statements. Child tables such as sal_jahrfibu
            // and sal_jahrberkoord are cleared before sal_jahr, whose keys they reference through
            // the subqueries.
            var sql = "DELETE FROM sal_jahrfibu WHERE fk_jahr IN " +
                      $"(SELECT key_jahr FROM sal_jahr WHERE fk_pers = {key} )\n ";
            sql += $"delete from sal_jahrberkoord where fk_jahr IN ( SELECT Key_Jahr FROM sal_jahr WHERE fk_pers = {key})\n ";
            sql += $"DELETE FROM sal_jahr WHERE fk_pers = {key}\n ";
            sql += $"DELETE FROM sal_jahrauszahlung WHERE fk_mitarbeiter = {key}\n ";
            sql += $"DELETE FROM sal_lohnlauferrors WHERE fk_pers = {key}\n ";
            session.ExecuteNonQuery(sql);

            // Each position is removed through its DAO, followed by tax, wage-code history,
            // correction and secondary-employment data, all in the same session.
            var mitStellen = _mitarbeiterStelleDao.GetMitarbeiterStellenDaten(key, session);
            foreach (var stelleId in mitStellen)
            {
                _mitarbeiterStelleDao.Delete(stelleId, true, session);
            }

            MitarbQstDao.DeleteByPersKey(key, session);
            MitarbQstCodeHistDao.DeleteByMitarbeiterKey(key, session);
            _lohncodeHistoryDao.DeleteAllHistory(key, session);
            MitarbQSTKorrektur.DeleteAll(key, session);
            _nebenbeschService.DeleteByMitarbeiterId(key, session);

            // The string still holds the first batch, so the second execution runs those
            // statements again before these. The order removes sal_bvgdataitem before sal_bvgdata
            // and the employee history before the sal_mitarbeiter row, which comes last.
            sql += $"DELETE FROM sal_mitarbeiteradressen_h WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiteradressen WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiterausbildung WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiterauszahlung WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiterfamilienak WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiterkinder_h WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiterkinder WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiterreslohncodepers WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiterzusatzfelderpers WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_fibuconfigstelle WHERE fk_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_ema WHERE FK_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_bvgdataitem WHERE FK_bvgdata_id IN( SELECT sal_bvgdata_id FROM sal_bvgdata WHERE FK_mitarbeiter_id = {key}) \n ";
            sql += $"DELETE FROM sal_bvgdata WHERE FK_mitarbeiter_id = {key} \n ";
            sql += $"DELETE FROM sal_rectificate WHERE FK_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiter_h WHERE FK_mitarbeiter = {key} \n ";
            sql += $"DELETE FROM sal_mitarbeiter WHERE key_mitarbeiter = {key} \n ";

            session.ExecuteNonQuery(sql);
        }

        private void CheckAllNotwendigenDaten(PersStruct ps)
        {
            //Mitarbeiter Auszahlung
            var ma = new MitarbeiterAuszahlung();
            // When the employee has no payout entry, one is created with the firm's first account
            // number and saved, so at least one payout record exists.
            var auszahlungenList = ma.Data(ps.Key_mitarbeiter, null);
            if (auszahlungenList.Count == 0)
            {
                var mitAuszahlung = new MitarbeiterAuszahlungStruct
                {
                    fk_mitarbeiter = ps.Key_mitarbeiter,
                    fk_firmakontonr = FirmaKonto.FirstKontoNr
                };
                auszahlungenList.Add(mitAuszahlung);
                ma.Save(auszahlungenList, null);
            }

            // reservirte Lohncodes zuteilen
            var mitRes = new MitarbeiterResLohncodePers();
            // Hands the employee key to CheckMitarbeiterResLohncodeData to assign the reserved
            // wage codes, after the payout entry is ensured.
            mitRes.CheckMitarbeiterResLohncodeData(ps.Key_mitarbeiter, null);
        }
    }
}
