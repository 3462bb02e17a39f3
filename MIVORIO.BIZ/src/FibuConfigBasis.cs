/*
 * Reads and writes payroll-accounting configuration records (sal_fibuconfigbasis), each tied to
 * one payroll run (Lohnlauf), through DevExpress XPO sessions and hand-built SQL. Lookups go
 * either by config key or by payroll run key. Static helpers mostly open their own short-lived
 * Session, while instance methods fall back to XpoDefault.Session when no session is passed. Save
 * copies a FibuconfigbasisStruct onto a persistent object and Data copies one back; CopyFrom
 * builds an unsaved copy for another run with a fresh key from GetUniqueKey. The list methods join
 * configs to payroll runs, pick culture-indexed text columns, and turn result rows into
 * LLConfigStruct display rows, judging whether a config is booked by its rows in sal_jahrfibu.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using Payroll.DataAccess;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using NLog;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using Commons.API.i18n;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Derives from Basis and overrides its GetUniqueKey; the remaining members are lookups,
    /// mappings and list queries over sal_fibuconfigbasis.
    /// </summary>
    public class FibuConfigBasis : Basis
    {
        /// <summary>
        /// JahrFibu object supplied at construction; in this class it is used only by
        /// IstLLKontiert, to ask whether booking data exists for a config key.
        /// </summary>
        readonly JahrFibu _jahrFibuDao;

        public FibuConfigBasis(JahrFibu jahrFibuDao) : base()
        {
            _jahrFibuDao = jahrFibuDao;
        }
        
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Ermittelt den nächstmöglichen Key
        /// </summary>
        /// <param name="session">Session, mit der der Wert ermittelt werden soll</param>
        /// <returns>Den Key</returns>
        public override int GetUniqueKey(Session session = null)
        {
            // Callers may omit the session; the fallback query then runs on the shared default
            // session.
            if (session == null)
                session = XpoDefault.Session;

            int result = -1;

            // DBHelper is asked first; the code treats a result of -1 as "no key from there" and
            // falls back to its own calculation.
            result = DBHelper.GetUNIQUEKey("sal_fibuconfigbasis");
            if (result == -1)
            {
                // Fallback is the highest existing key_config plus one, e.g. existing keys 3, 7
                // and 12 give 13.
                var q = new XPQuery<sal_fibuconfigbasis>(session);
                result = q.Max(t => t.key_config) + 1;
            }

            return result;
        }

        /// <summary>
        /// Returns the account ids used on either the debit (FK_FibuSoll) or credit (FK_FibuHaben)
        /// side of sal_jahrfibu rows whose Fixiert flag is 0 or NULL. UNION ALL keeps duplicates,
        /// so distinctness comes from the Distinct call in C#: debit ids 4, 5 and credit ids 5, 9
        /// give 4, 5, 5, 9 and then 4, 5, 9.
        /// </summary>
        public List<int> GetNichtFixierteKontos()
        {
            var sqlQuery = @"select DISTINCT(FK_FibuSoll) as KontoId from sal_jahrfibu where  Fixiert = 0 OR Fixiert IS NULL 
                            union all
                            select DISTINCT(FK_FibuHaben) as KontoId from sal_jahrfibu where  Fixiert = 0 OR Fixiert IS NULL ";

            using (var session = new Session())
            {
                // With ExecuteQueryWithMetadata, result set 0 holds the column metadata and result
                // set 1 holds the data rows, so the name-to-index map is built from set 0 and the
                // values are read from set 1.
                var xpoData = session.ExecuteQueryWithMetadata(sqlQuery);
                var columnNames = xpoData.ResultSet[0].ColumnNames();
                return xpoData.ResultSet[1].Rows.Select(row => (int)row.Values[columnNames["KontoId"]]).ToList().Distinct().ToList();
            }
        }
        
        /// <summary>
        /// Maps payroll run Id to a FibuconfigbasisStruct. Configs without a run are dropped first;
        /// if several configs point to the same run, only the first one in the collection's order
        /// is kept.
        /// </summary>
        public Dictionary<int, FibuconfigbasisStruct> GetConfigByLL()
        {
            using (var session = new Session())
            {
                return
                new XPCollection<sal_fibuconfigbasis>(session).Where(x => x.fk_lohnlauf != null).GroupBy(x => x.fk_lohnlauf.Id).ToDictionary(g => g.Key, g => new FibuconfigbasisStruct(g.First()));
            }
        }
        
        /// <summary>
        /// Wraps the config of the current payroll run (Lohnlauf.AktuellerLL) in an LLConfigStruct;
        /// the lookup runs in a session that is disposed when the method returns.
        /// </summary>
        public LLConfigStruct GetActive()
        {
            using (var session = new Session())
            {
                return 
                    new LLConfigStruct(GetByLL(Lohnlauf.AktuellerLL, session));                
            }
        }
        
        /// <summary>
        /// Looks up the config attached to the payroll run with this key. Returns null when there
        /// is none and the first match when there are several.
        /// </summary>
        public sal_fibuconfigbasis GetByLL(int llKey, Session session = null)
        {
            if(session == null)
                session = XpoDefault.Session;
            
            XPCollection<sal_fibuconfigbasis> xpFibuConf = new XPCollection<sal_fibuconfigbasis>(session);
            xpFibuConf.Criteria = CriteriaOperator.Parse(string.Format("fk_lohnlauf.key_Lohnlauf == {0}", llKey));
            // Reload makes the collection fetch with the criteria just set before FirstOrDefault
            // reads it.
            xpFibuConf.Reload();
            return xpFibuConf.FirstOrDefault();
        }
        
        /// <summary>
        /// Forwards the run's key to the int overload, so ll must not be null.
        /// </summary>
        public sal_fibuconfigbasis GetByLL(sal_firmaLohnlaeufe ll, Session session = null)
        {
            return GetByLL(ll.key_Lohnlauf, session);
        }

        /// <summary>
        /// True only when a config exists for the run and JahrFibu reports booking data for that
        /// config's key. The &amp;&amp; stops before HatFibuDaten when no config is found, and both
        /// calls share one session.
        /// </summary>
        public bool IstLLKontiert(int lohnlaufKey)
        {
            using (var session = new Session())
            {
                var confFibu = GetByLL(lohnlaufKey, session);
                return confFibu != null && _jahrFibuDao.HatFibuDaten(confFibu.key_config, session);
            }
        }
        
        /// <summary>
        /// Writes belegKey into TopalBelegKey of every config attached to run LLKey and saves them
        /// in one session. The chained assignment sets rWert as well, so the result is belegKey
        /// when at least one config matched and -1 when none did.
        /// </summary>
        public static int Save(int LLKey , int belegKey)
        {
            int rWert = -1;
            using (Session session = new Session())
            {
                var sal_fibuConfigBasis = new XPCollection<sal_fibuconfigbasis>(session);
                sal_fibuConfigBasis.Criteria = CriteriaOperator.FromLambda<sal_fibuconfigbasis>(x => x.fk_lohnlauf.key_Lohnlauf == LLKey);
                sal_fibuConfigBasis.ToList().ForEach(x=>rWert = x.TopalBelegKey = belegKey);
                session.Save(sal_fibuConfigBasis);
            }
            return rWert;
        }
        /// <summary>
        /// Reads TopalBelegKey from the first config of the run, or -1 when the run has no config.
        /// </summary>
        public static int GetBelegNr(int LLKey)
        {
            using (Session session = new Session())
            {
                var sal_fibuConfigBasis = new XPCollection<sal_fibuconfigbasis>(session);
                sal_fibuConfigBasis.Criteria = CriteriaOperator.FromLambda<sal_fibuconfigbasis>(x => x.fk_lohnlauf.key_Lohnlauf == LLKey);
                return sal_fibuConfigBasis.FirstOrDefault()?.TopalBelegKey ?? -1;
            }
            
        }
        /// <summary>
        /// Returns the short code of the run's pass-through account as given by FibuKonto.Kuerzel
        /// for that run, or "???" when the run has no config.
        /// </summary>
        public static string GetDurchlaufsKonto(int LLKey)
        {
            using (Session session = new Session())
            {
                var sal_fibuConfigBasis = new XPCollection<sal_fibuconfigbasis>(session);
                sal_fibuConfigBasis.Criteria = CriteriaOperator.FromLambda<sal_fibuconfigbasis>(x => x.fk_lohnlauf.key_Lohnlauf == LLKey);
                var fibuConfig =  sal_fibuConfigBasis.FirstOrDefault();
                return fibuConfig != null ? FibuKonto.Kuerzel(Convert.ToInt32(fibuConfig.fk_lohndurchlaufkto), LLKey) : "???";
            }
        }
        
        /// <summary>
        /// Same lookup as GetDurchlaufsKonto, but returns the account key itself, or -1 when the
        /// run has no config.
        /// </summary>
        public static int GetDurchlaufsKontoKey(int LLKey)
        {
            using (Session session = new Session())
            {
                var sal_fibuConfigBasis = new XPCollection<sal_fibuconfigbasis>(session);
                sal_fibuConfigBasis.Criteria = CriteriaOperator.FromLambda<sal_fibuconfigbasis>(x => x.fk_lohnlauf.key_Lohnlauf == LLKey);
                var fibuConfig =  sal_fibuConfigBasis.FirstOrDefault();
                return fibuConfig != null ? Convert.ToInt32(fibuConfig.fk_lohndurchlaufkto) : -1;
            }
        }
        
        /// <summary>
        /// Finds the config whose run has the latest abrechnungsdatum within the given year. The
        /// year filter runs in the query; sorting happens in memory. Configs for runs in months 1,
        /// 6 and 12 of the year yield the month-12 one, and null comes back when the year has none.
        /// </summary>
        public sal_fibuconfigbasis GetLatestData(int year)
        {
            XPCollection<sal_fibuconfigbasis> fibuconfigs = new XPCollection<sal_fibuconfigbasis>(XpoDefault.Session);
            fibuconfigs.Criteria = CriteriaOperator.Parse(string.Format("GetYear(fk_lohnlauf.abrechnungsdatum) == {0}", year));
            fibuconfigs.Reload();
            return fibuconfigs.ToList().OrderBy(x => x.fk_lohnlauf.abrechnungsdatum).LastOrDefault();
        }

        /// <summary>
        /// Builds a new config for run ll from the config with key configKey, loaded from the
        /// default session. The copy gets a fresh key from GetUniqueKey and the trimmed
        /// sicht3/sicht4 formulas. Bezeichnung0..3, buchungskreis, the export and fixed state and
        /// TopalBelegKey are not copied. The object is returned unsaved; a configKey that does not
        /// exist leaves source null and the first source access throws.
        /// </summary>
        public sal_fibuconfigbasis CopyFrom(int configKey, sal_firmaLohnlaeufe ll)
        {
            sal_fibuconfigbasis source = DataClass(configKey);
            sal_fibuconfigbasis target = new sal_fibuconfigbasis()
                                         {
                                             key_config = this.GetUniqueKey(),  
                                             fk_lohnlauf = ll,  
                                             Bis = source.Bis,  
                                             fk_firma = source.fk_firma,  
                                             lohncode_org = source.lohncode_org,  
                                             Von = source.Von,  
                                             organisationdef_visible = source.organisationdef_visible,  
                                             stellendef_visible = source.stellendef_visible,  
                                             fk_lohndurchlaufkto = source.fk_lohndurchlaufkto,  
                                             fk_minusnettokto = source.fk_minusnettokto,  
                                             stammkst_zwingend = source.stammkst_zwingend,  
                                             techverteilschluessel = source.techverteilschluessel,  
                                             sicht3_aktiv = source.sicht3_aktiv,  
                                             sicht3_wahl = source.sicht3_wahl,  
                                             sicht3_formel = source.sicht3_formel.SecureTrim(),  
                                             sicht4_aktiv = source.sicht4_aktiv,  
                                             sicht4_wahl = source.sicht4_wahl,  
                                             sicht4_formel = source.sicht4_formel.SecureTrim(),      
                                             kstverteilung_100 = source.kstverteilung_100,      
                                             RundungGenauigkeit = source.RundungGenauigkeit  
                                         };
            // The description is set from the resource text rather than taken from the source
            // config.
            target.SetBezeichnung(Resources.FibuConfigBasis_CopyFrom_Jahresabschluss_Kontenplan);
            return target;
        }
        
        /// <summary>
        /// Upserts from the struct. If the key is -1 or no object with it exists in the session, a
        /// new object with a fresh key from GetUniqueKey is created; otherwise the loaded object is
        /// overwritten. The returned key lets callers learn the key assigned to a new record, e.g.
        /// key -1 in gives the newly generated key out.
        /// </summary>
        public int Save(FibuconfigbasisStruct sm, Session session)
        {
            if (session == null)
                session = XpoDefault.Session;

            sal_fibuconfigbasis xpFibuConfigBasis = session.GetObjectByKey<sal_fibuconfigbasis>(sm.key_config);
            if (xpFibuConfigBasis == null || sm.key_config == -1)
                xpFibuConfigBasis = new sal_fibuconfigbasis(session) { key_config = this.GetUniqueKey() };

            // Descriptions are trimmed on the way in; the sicht3/sicht4 formulas below are stored
            // as given.
            xpFibuConfigBasis.Bezeichnung0 = sm.Bezeichnung0.SecureTrim();
            xpFibuConfigBasis.Bezeichnung1 = sm.Bezeichnung1.SecureTrim();
            xpFibuConfigBasis.Bezeichnung2 = sm.Bezeichnung2.SecureTrim();
            xpFibuConfigBasis.Bezeichnung3 = sm.Bezeichnung3.SecureTrim();
            xpFibuConfigBasis.Bis = sm.Bis;
            xpFibuConfigBasis.buchungskreis = sm.buchungskreis;
            xpFibuConfigBasis.exportdatum = sm.exportdatum;
            xpFibuConfigBasis.exportiert = sm.exportiert;
            xpFibuConfigBasis.fixiert = sm.fixiert;
            // The firm is always set to the session's standard firm; sm.fk_firma is not read here.
            xpFibuConfigBasis.fk_firma = Firma.StandardFirmaData(session);
            xpFibuConfigBasis.fk_lohndurchlaufkto = sm.fk_lohndurchlaufkto;
            // The run reference is resolved in the same session as the config, so both objects
            // belong to one session when saved.
            xpFibuConfigBasis.fk_lohnlauf = Lohnlauf.DataClass(sm.fk_lohnlauf, session);
            xpFibuConfigBasis.kstverteilung_100 = sm.kstverteilung_100;
            xpFibuConfigBasis.lohncode_org = sm.lohncode_org;
            xpFibuConfigBasis.organisationdef_visible = sm.organisationdef_visible;
            xpFibuConfigBasis.RundungGenauigkeit = sm.RundungGenauigkeit;
            xpFibuConfigBasis.sicht3_aktiv = sm.sicht3_aktiv;
            xpFibuConfigBasis.sicht3_formel = sm.sicht3_formel;
            xpFibuConfigBasis.sicht3_wahl = sm.sicht3_wahl;
            xpFibuConfigBasis.sicht4_aktiv = sm.sicht4_aktiv;
            xpFibuConfigBasis.sicht4_formel = sm.sicht4_formel;
            xpFibuConfigBasis.sicht4_wahl = sm.sicht4_wahl;
            xpFibuConfigBasis.stammkst_zwingend = sm.stammkst_zwingend;
            xpFibuConfigBasis.stellendef_visible = sm.stellendef_visible;
            xpFibuConfigBasis.techverteilschluessel = sm.techverteilschluessel;

            // Persists through the object's session, which is the passed session or the default
            // one.
            xpFibuConfigBasis.Save();
            return xpFibuConfigBasis.key_config;
        }

        /// <summary>
        /// Returns the config with this key, or null when it does not exist in the session.
        /// </summary>
        public static sal_fibuconfigbasis DataClass(int configKey, Session session = null)
        {
            if(session == null)
                session = XpoDefault.Session;
            
            return session.GetObjectByKey<sal_fibuconfigbasis>(configKey);
        }
        /// <summary>
        /// Maps a config key to its run key; -1 when the config is missing or has no run.
        /// </summary>
        public static int GetLLfromConfig(int configKey)
        {
            using (var session = new Session())
            {
                var d = session.GetObjectByKey<sal_fibuconfigbasis>(configKey);
                return d?.fk_lohnlauf?.key_Lohnlauf ?? -1;
            }
        }
        /// <summary>
        /// Inverse of GetLLfromConfig: returns the key of the first config attached to run LL, or
        /// -1 when the run has none.
        /// </summary>
        public static int GetConfigfromLL(int LL)
        {
            
            using (var session = new Session())
            {
                var query = new XPQuery<sal_fibuconfigbasis>(session);
                var d = query.Where(t => t.fk_lohnlauf.key_Lohnlauf == LL).ToList().FirstOrDefault();
                if(d != null)
                    return d.key_config;
                else return -1;

            }
            
        }
        
        /// <summary>
        /// Grid data is the same list that GetAllConfigData builds.
        /// </summary>
        public List<LLConfigStruct> DataGrid()
        {
            return GetAllConfigData();
        }

        /// <summary>
        /// Each flag works the same way: 0 means no filter, 1 keeps only rows in that state
        /// (checked while reading rows), and 2 keeps only rows not in that state (added to the
        /// SQL). Example: lKontiert = 1 together with lExportiert = 2 lists booked configs that are
        /// not exported.
        /// </summary>
        public List<LLConfigStruct> GetFibuRelevanteLohnlaeufe(int lKontiert = 0, int lFixiert = 0, int lExportiert = 0)
        {
            var llconfigs = new List<LLConfigStruct>();
            // Used as a set of config keys that have rows in sal_jahrfibu; the int values are
            // placeholders and are never read.
            var sq = new Dictionary<int, int>();

            // The booked-config keys are needed only for the lKontiert == 1 check in the row loop,
            // so they are fetched only then.
            if (lKontiert == 1)
            {
                var sqlKontierte =
                    @"SELECT DISTINCT sal_jahrfibu.FK_KonfigFibu FROM sal_jahrfibu";

                var xpKontierte = XpoDefault.Session.ExecuteQuery(sqlKontierte);

                if (xpKontierte?.ResultSet != null && xpKontierte.ResultSet[0].Rows.Any())
                {
                    for (int i = 0; i < xpKontierte.ResultSet[0].Rows.Count(); i++)
                    {
                        sq.Add(Convert.ToInt32(xpKontierte.ResultSet[0].Rows[i].Values[0]), 0);
                    } 
                }
            }

            // Positions matter, because the loop reads by index: 0 key_config, 2 run key, 3 short
            // code, 4 run name, 5 abrechnungsdatum, 6 fibudatum, 7 aktiv, 10 fixiert, 11
            // exportiert, 12 Art (always 1), 13 sortkey. The text columns take the culture index
            // as suffix, e.g. index 2 selects kuerzel2 and Bezeichnung2. Through the LEFT OUTER
            // JOIN to sal_jahrfibu, fixiert and exportiert come from the booking rows, and
            // DISTINCT folds identical combinations into one row.
            string sql =
                "SELECT DISTINCT sal_fibuconfigbasis.key_config, rtrim(sal_fibuconfigbasis.bezeichnung) AS BezConfig, " +
                "sal_firmaLohnlaeufe.key_lohnlauf, " +
                $"rtrim(sal_firmaLohnlaeufe.kuerzel{CultureInfoProvider.GetCurrent().Index}) AS KzLohnlauf, " +
                $"rtrim(sal_firmaLohnlaeufe.Bezeichnung{CultureInfoProvider.GetCurrent().Index}) AS BezLohnlauf, " +
                "sal_firmaLohnlaeufe.abrechnungsdatum, sal_firmaLohnlaeufe.fibudatum, sal_firmaLohnlaeufe.aktiv, sal_firmaLohnlaeufe.gesperrt, " +
                "(SELECT COUNT(sal_jahrfibu.fk_konfigfibu) " +
                "FROM sal_jahrfibu " +
                "WHERE sal_jahrfibu.fk_konfigfibu = sal_fibuconfigbasis.key_config) as kontiert, " +
                "sal_jahrfibu.fixiert, " +
                "sal_jahrfibu.exportiert, " +
                "1 AS Art, " +
                "sal_firmaLohnlaeufe.sortkey , " +
                "(SELECT  count (sal_basis.key_config)  " 
                + " FROM sal_jahr LEFT JOIN sal_fibuconfigbasis sal_basis ON sal_jahr.fk_lohnlauf = sal_basis.fk_lohnlauf " 
                + " LEFT JOIN sal_fibuconfigloa "
                + " ON sal_jahr.fk_lohnart = sal_fibuconfigloa.fk_loa AND  sal_fibuconfigloa.fk_config = sal_basis.key_config AND sal_fibuconfigloa.kontierung = 1 " 
                + " LEFT JOIN sal_jahrfibu ON sal_jahr.key_jahr = sal_jahrfibu.fk_jahr "
                + " WHERE  NOT sal_fibuconfigloa.fk_loa IS NULL  AND sal_jahrfibu.fk_lohnart IS NULL AND ABS(sal_jahr.betrag) > 0.01  AND sal_basis.key_config =  sal_fibuconfigbasis.key_config) \n"
                + " AS AnzNichtKontierte " +
                "FROM sal_fibuconfigbasis " +
                "INNER JOIN sal_firmaLohnlaeufe " +
                "ON sal_fibuconfigbasis.fk_lohnlauf = sal_firmaLohnlaeufe.key_Lohnlauf " +
                $"LEFT OUTER JOIN sal_jahrfibu ON sal_fibuconfigbasis.key_config = sal_jahrfibu.FK_KonfigFibu WHERE (sal_fibuconfigbasis.fk_firma = {SessionManager.Current.Firma}";

                    // Closes the parenthesis opened after WHERE, so the optional conditions below
                    // are ANDed onto the firm filter.
                    sql += ") ";

                    // lKontiert == 2 keeps only configs that have no sal_jahrfibu row at all.
                    if (lKontiert == 2)
                    {
                        sql +=
                            "AND sal_fibuconfigbasis.key_config NOT IN (SELECT DISTINCT sal_jahrfibu.FK_KonfigFibu FROM sal_jahrfibu)";
                    }
                    // A config with no booking rows has NULL here from the outer join and
                    // therefore passes this filter.
                    if (lFixiert == 2)
                    {
                        sql += " AND (sal_jahrfibu.fixiert = 0 OR sal_jahrfibu.fixiert IS NULL) ";
                    }
                    if (lExportiert == 2)
                    {
                        sql += " AND (sal_jahrfibu.exportiert = 0 OR sal_jahrfibu.exportiert IS NULL) ";
                    }

                    // Only normal payroll runs are listed.
                    sql += $" AND sal_firmaLohnlaeufe.lohnlauftyp = {(int) LLArt.NormalerLohnlauf}";

                    // Highest sortkey first; Art is constant 1 in this query, so the second key
                    // has no effect.
                    sql += " ORDER BY sal_firmaLohnlaeufe.sortkey DESC, Art";

                    SelectedData xpData = null;

                    // Runs on the shared default session, not on a session of its own.
                    xpData = XpoDefault.Session.ExecuteQuery(sql);

            if (xpData?.ResultSet != null && xpData.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < xpData.ResultSet[0].Rows.Count(); i++)
                {
                    // A row that throws while being read is left out and the loop moves on to the
                    // next row.
                    try
                    {
                        LLConfigStruct newObject = new LLConfigStruct();
                        var rField = xpData.ResultSet[0].Rows[i].Values[0];
                        // A NULL key leaves key_config at 0.
                        if (rField != null)
                            newObject.key_config = (int)rField;

                        // lKontiert == 1 drops configs whose key was not found in sal_jahrfibu
                        // above.
                        if (lKontiert == 1 && !sq.ContainsKey(newObject.key_config))
                            continue;

                        rField = xpData.ResultSet[0].Rows[i].Values[2];
                        if (rField != null)
                            newObject.LohnlaufId = (int)rField;

                        rField = xpData.ResultSet[0].Rows[i].Values[3];
                        newObject.LLKuerzel = string.Empty;
                        if (rField != null)
                            newObject.LLKuerzel = (string)rField;
                        
                        rField = xpData.ResultSet[0].Rows[i].Values[4];
                        newObject.LLBez = string.Empty;
                        if (rField != null)
                            newObject.LLBez = Convert.ToString(rField);      

                        rField = xpData.ResultSet[0].Rows[i].Values[5];
                        // A missing date falls back to today, so FCBez below still gets a year and
                        // month.
                        newObject.abrechnungsdatum = DateTime.Today;
                        if (rField != null)
                            newObject.abrechnungsdatum = Convert.ToDateTime(rField);

                        rField = xpData.ResultSet[0].Rows[i].Values[6];
                        newObject.fibudatum = DateTime.Today;
                        if (rField != null)
                            newObject.fibudatum = Convert.ToDateTime(rField);

                        // fixiert comes from the joined sal_jahrfibu row; NULL, as for a config
                        // with no booking rows, counts as 0.
                        rField = xpData.ResultSet[0].Rows[i].Values[10];
                        newObject.fixiert = 0;
                        if (rField != null)
                            newObject.fixiert = Convert.ToInt32(rField);

                        // With lFixiert == 1, rows that are not fixed are skipped before the
                        // remaining columns are read.
                        if (lFixiert == 1 && newObject.fixiert == 0)
                            continue;


                        rField = xpData.ResultSet[0].Rows[i].Values[11];
                        newObject.exportiert = 0;
                        if (rField != null)
                            newObject.exportiert = Convert.ToInt32(rField);

                        // With lExportiert == 1, rows that are not exported are skipped in the
                        // same way.
                        if (lExportiert == 1 && newObject.exportiert == 0)
                            continue;

                        rField = xpData.ResultSet[0].Rows[i].Values[7];
                        // Missing aktiv, sortkey and Art values default to 1.
                        newObject.aktiv = 1;
                        if (rField != null)
                            newObject.aktiv = Convert.ToInt32(rField);

                        rField = xpData.ResultSet[0].Rows[i].Values[13];
                        newObject.sortkey = 1;
                        if (rField != null)
                            newObject.sortkey = Convert.ToInt32(rField);

                        rField = xpData.ResultSet[0].Rows[i].Values[12];
                        newObject.Art = 1;
                        if (rField != null)
                            newObject.Art = Convert.ToInt32(rField);

                        // Display text "year - month name (code)", with the month not zero-padded:
                        // a run in month 3 named "Lohn" with code "L1" gives "<year> - 3 Lohn
                        // (L1)".
                        newObject.FCBez =
                            $"{newObject.abrechnungsdatum.Year} - {newObject.abrechnungsdatum.Month} {newObject.LLBez} ({newObject.LLKuerzel})";

                        llconfigs.Add(newObject);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return llconfigs;
        }

        public FibuconfigbasisStruct Data(int key, Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;

            sal_fibuconfigbasis c = session.GetObjectByKey<sal_fibuconfigbasis>(key);

            if (c == null)
                return null;

            return new FibuconfigbasisStruct()
                   {
                       Bezeichnung0 = c.Bezeichnung0.SecureTrim(),
                       Bezeichnung1 = c.Bezeichnung1.SecureTrim(),
                       Bezeichnung2 = c.Bezeichnung2.SecureTrim(),
                       Bezeichnung3 = c.Bezeichnung3.SecureTrim(),
                       Bis = c.Bis,
                       buchungskreis = c.buchungskreis,
                       exportdatum = c.exportdatum,
                       exportiert = c.exportiert,
                       fixiert = c.fixiert,
                       fk_firma = c.fk_firma.key_firma,
                       fk_lohndurchlaufkto = c.fk_lohndurchlaufkto,
                       fk_lohnlauf = c.fk_lohnlauf?.key_Lohnlauf,
                       key_config = c.key_config,
                       kstverteilung_100 = c.kstverteilung_100,
                       lohncode_org = c.lohncode_org,
                       organisationdef_visible = c.organisationdef_visible,
                       RundungGenauigkeit = c.RundungGenauigkeit,
                       sicht3_aktiv = c.sicht3_aktiv,
                       sicht3_formel = c.sicht3_formel,
                       sicht3_wahl = c.sicht3_wahl,
                       sicht4_aktiv = c.sicht4_aktiv,
                       sicht4_formel = c.sicht4_formel,
                       sicht4_wahl = c.sicht4_wahl,
                       stammkst_zwingend = c.stammkst_zwingend,
                       stellendef_visible = c.stellendef_visible,
                       techverteilschluessel = c.techverteilschluessel,
                       Von = c.Von,
                   };
        }
        
        /// <summary>
        /// Lists configs with their run data; maxItems &gt; 0 limits the result with TOP(n), and
        /// any other value returns all rows. Art is computed in SQL by comparing the run's
        /// abrechnungsdatum with that of the active normal run: 0 for equal, 1 for later, 2 for
        /// earlier. If that subquery finds no run, the CASE yields NULL and Art becomes 0 when
        /// read.
        /// </summary>
        public List<LLConfigStruct> GetData(int maxItems = -1)
        {
            // Example: maxItems = 5 starts the statement with "SELECT TOP(5) ".
            string sql = (maxItems > 0) ? $"SELECT TOP({maxItems}) " : "SELECT ";
            // All four language variants of the run code and name are selected; the current
            // culture's pair is picked when the rows are read.
            sql +=
                $@"   sal_fibuconfigbasis.key_config,
    Rtrim(sal_fibuconfigbasis.bezeichnung)  AS fcbez,
    rtrim(sal_firmalohnlaeufe.kuerzel0)     AS llkuerzel0,
    rtrim(sal_firmalohnlaeufe.bezeichnung0) AS llbez0,
    rtrim(sal_firmalohnlaeufe.kuerzel1)     AS llkuerzel1,
    rtrim(sal_firmalohnlaeufe.bezeichnung1) AS llbez1,
    rtrim(sal_firmalohnlaeufe.kuerzel2)     AS llkuerzel2,
    rtrim(sal_firmalohnlaeufe.bezeichnung2) AS llbez2,
    rtrim(sal_firmalohnlaeufe.kuerzel3)     AS llkuerzel3,
    rtrim(sal_firmalohnlaeufe.bezeichnung3) AS llbez3,
    sal_firmalohnlaeufe.key_Lohnlauf,
    sal_firmalohnlaeufe.abrechnungsdatum,
    sal_firmalohnlaeufe.fibudatum,
    sal_fibuconfigbasis.fixiert,
    sal_fibuconfigbasis.exportiert,
    sal_firmalohnlaeufe.aktiv,
    sal_firmalohnlaeufe.sortkey,
    CASE
     WHEN sal_firmalohnlaeufe.abrechnungsdatum = (
       SELECT     ll.abrechnungsdatum
       FROM       sal_firmalohnlaeufe ll
       WHERE      ll.lohnlauftyp = {(int) LLArt.NormalerLohnlauf}
       AND        ll.aktiv = 1) THEN 0
   WHEN sal_firmalohnlaeufe.abrechnungsdatum > (
       SELECT     ll.abrechnungsdatum 
       FROM        sal_firmalohnlaeufe ll
       WHERE      ll.lohnlauftyp = {(int) LLArt.NormalerLohnlauf}
       AND        ll.aktiv = 1) THEN 1
   WHEN sal_firmalohnlaeufe.abrechnungsdatum < (
       SELECT     ll.abrechnungsdatum 
       FROM       sal_firmalohnlaeufe ll
       WHERE      ll.lohnlauftyp = {(int) LLArt.NormalerLohnlauf}
       AND        ll.aktiv = 1) THEN 2
    END AS art
  FROM       sal_fibuconfigbasis
  INNER JOIN sal_firmalohnlaeufe
    ON sal_fibuconfigbasis.fk_lohnlauf = sal_firmalohnlaeufe.key_lohnlauf
  WHERE      sal_fibuconfigbasis.fk_firma = 1
  ORDER BY Art, sal_firmalohnlaeufe.abrechnungsdatum, sal_firmalohnlaeufe.valutadatum, sal_firmalohnlaeufe.unterschriftsdatum";

            using (var session = new Session())
            {
                // Result set 0 carries the column metadata and result set 1 the data rows, so
                // names are resolved from set 0 and values read from set 1.
                var xpoData = session.ExecuteQueryWithMetadata(sql);

                var columnNames = xpoData.ResultSet[0].ColumnNames();
                var res = new List<LLConfigStruct>(xpoData.ResultSet.Length);
                foreach (var row in xpoData.ResultSet[1].Rows)
                {
                    // NULL dates become DateTime.MinValue and NULL int columns become 0;
                    // key_config and key_Lohnlauf are cast directly and must be present.
                    res.Add(new LLConfigStruct
                            {
                                key_config = (int)row.Values[columnNames["key_config"]],
                                LohnlaufId = (int)row.Values[columnNames["key_Lohnlauf"]],
                                FCBez = (string)row.Values[columnNames["fcbez"]],
                                LLKuerzel = (string)row.Values[columnNames[$"llkuerzel{CultureInfoProvider.GetCurrent().Index}"]],
                                LLBez = (string)row.Values[columnNames[$"llbez{CultureInfoProvider.GetCurrent().Index}"]],
                                abrechnungsdatum = (DateTime?)row.Values[columnNames["abrechnungsdatum"]] ?? DateTime.MinValue,
                                fibudatum = (DateTime?)row.Values[columnNames["fibudatum"]] ?? DateTime.MinValue,
                                fixiert = (int?)row.Values[columnNames["fixiert"]] ?? default,
                                exportiert = (int?)row.Values[columnNames["exportiert"]] ?? default,
                                aktiv = (int?)row.Values[columnNames["aktiv"]] ?? default,
                                sortkey = (int?)row.Values[columnNames["sortkey"]] ?? default,
                                Art = (int?)row.Values[columnNames["art"]] ?? default
                            });
                }

                return res;
            }
        }
        
        /// <summary>
        /// Builds the same list shape as GetData from three SELECTs joined by UNION ALL: the
        /// current firm's configs for the active normal run, for runs with a higher sortkey, and
        /// for runs with a lower one. The result is ordered by Art and then by the run's dates.
        /// </summary>
        private List<LLConfigStruct> GetAllConfigData()
        {
            string sql = "";
            List<LLConfigStruct> configStructs = new List<LLConfigStruct>();

            //Art: 0 = Aktueller LL, 1 = Künftige, 2 = Frühere
            
            sql =
                "SELECT sal_fibuconfigbasis.key_config, sal_fibuconfigbasis.fk_lohnlauf, " +
                $"rtrim(sal_firmalohnlaeufe.kuerzel{CultureInfoProvider.GetCurrent().Index}) AS LLKuerzel, " +
                $"rtrim(sal_firmalohnlaeufe.Bezeichnung{CultureInfoProvider.GetCurrent().Index}) AS LLBez, " +
                "sal_firmalohnlaeufe.abrechnungsdatum, sal_firmalohnlaeufe.fibudatum, sal_fibuconfigbasis.fixiert, " +
                "sal_fibuconfigbasis.exportiert, sal_firmalohnlaeufe.aktiv, sal_firmalohnlaeufe.sortkey," +
                "0 AS Art, " +
                "(SELECT DISTINCT sal_jahrfibu.fk_konfigfibu FROM sal_jahrfibu where sal_jahrfibu.fk_konfigfibu = sal_fibuconfigbasis.key_config) as Kontiert, " +
                "sal_firmalohnlaeufe.key_lohnlauf, " +
                $"rtrim(lohnlauf.kuerzel{CultureInfoProvider.GetCurrent().Index}) AS LLKuerzel, " +
                $"rtrim(lohnlauf.Bezeichnung{CultureInfoProvider.GetCurrent().Index}) AS LLBez, " +
                "lohnlauf.key_lohnlauf, lohnlauf.abrechnungsdatum, jahr.jahr, lohnlauf.valutadatum, lohnlauf.unterschriftsdatum " +
                " FROM sal_fibuconfigbasis " +
                "INNER JOIN sal_firmalohnlaeufe ON sal_fibuconfigbasis.fk_lohnlauf = sal_firmalohnlaeufe.key_lohnlauf " +
                " LEFT JOIN sal_firmalohnlaeufe lohnlauf ON sal_fibuconfigbasis.fk_lohnlauf = lohnlauf.key_lohnlauf " +
                " LEFT JOIN sal_firmalohnlaufjahr jahr ON lohnlauf.fk_jahr = jahr.key_jahr " + 
                $" WHERE sal_fibuconfigbasis.fk_firma = {SessionManager.Current.Firma}";                

            // Limits the first SELECT to the config of the current firm's active normal payroll
            // run.
            sql += " AND sal_fibuconfigbasis.fk_lohnlauf = (SELECT sal_firmalohnlaeufe.key_lohnlauf " +
                   " FROM sal_firmaLohnlaufjahr " +
                   "INNER JOIN sal_firmaLohnlaeufe ON sal_firmaLohnlaufjahr.key_jahr = sal_firmaLohnlaeufe.fk_jahr " +
                   $" WHERE sal_firmaLohnlaufjahr.fk_firma = {SessionManager.Current.Firma}" +
                   $" AND sal_firmaLohnlaeufe.lohnlauftyp = {(int) LLArt.NormalerLohnlauf}" +
                   " AND sal_firmalohnlaeufe.aktiv = 1)";
            sql += " UNION ALL ";
            sql +=
                "SELECT sal_fibuconfigbasis.key_config, sal_fibuconfigbasis.fk_lohnlauf, " +
                $"rtrim(sal_firmalohnlaeufe.kuerzel{CultureInfoProvider.GetCurrent().Index}) AS LLKuerzel, " +
                $"rtrim(sal_firmalohnlaeufe.Bezeichnung{CultureInfoProvider.GetCurrent().Index}) AS LLBez, " +
                "sal_firmalohnlaeufe.abrechnungsdatum, sal_firmalohnlaeufe.fibudatum, " +
                "sal_fibuconfigbasis.fixiert, sal_fibuconfigbasis.exportiert, sal_firmalohnlaeufe.aktiv, sal_firmalohnlaeufe.sortkey," +
                "1 AS Art, " +
                "(SELECT DISTINCT sal_jahrfibu.fk_konfigfibu FROM sal_jahrfibu where sal_jahrfibu.fk_konfigfibu = sal_fibuconfigbasis.key_config) as Kontiert, " +
                "sal_firmalohnlaeufe.key_lohnlauf, " +
                $"rtrim(lohnlauf.kuerzel{CultureInfoProvider.GetCurrent().Index}) AS LLKuerzel, " +
                $"rtrim(lohnlauf.Bezeichnung{CultureInfoProvider.GetCurrent().Index}) AS LLBez, " +
                "lohnlauf.key_lohnlauf, lohnlauf.abrechnungsdatum, jahr.jahr, lohnlauf.valutadatum, lohnlauf.unterschriftsdatum " +
                "FROM sal_fibuconfigbasis INNER JOIN sal_firmalohnlaeufe ON sal_fibuconfigbasis.fk_lohnlauf = sal_firmalohnlaeufe.key_lohnlauf " +
                " LEFT JOIN sal_firmalohnlaeufe lohnlauf ON sal_fibuconfigbasis.fk_lohnlauf = lohnlauf.key_lohnlauf " +
                " LEFT JOIN sal_firmalohnlaufjahr jahr ON lohnlauf.fk_jahr = jahr.key_jahr " +
                $"WHERE sal_fibuconfigbasis.fk_firma = {SessionManager.Current.Firma}";
            // Second SELECT: runs whose sortkey is greater than that of the active normal run.
            sql += " AND lohnlauf.sortkey > (SELECT sal_firmalohnlaeufe.sortkey " +
                   " FROM sal_firmaLohnlaufjahr " +
                   "INNER JOIN sal_firmaLohnlaeufe ON sal_firmaLohnlaufjahr.key_jahr = sal_firmaLohnlaeufe.fk_jahr " +
                   $"WHERE sal_firmaLohnlaufjahr.fk_firma = {SessionManager.Current.Firma}" +
                   $" AND sal_firmaLohnlaeufe.lohnlauftyp = {(int) LLArt.NormalerLohnlauf}" +
                   " AND sal_firmalohnlaeufe.aktiv = 1)";
            sql += " UNION ALL ";
            sql +=
                "SELECT sal_fibuconfigbasis.key_config, sal_fibuconfigbasis.fk_lohnlauf, " +
                $"rtrim(sal_firmalohnlaeufe.kuerzel{CultureInfoProvider.GetCurrent().Index}) AS LLKuerzel, " +
                $"rtrim(sal_firmalohnlaeufe.Bezeichnung{CultureInfoProvider.GetCurrent().Index}) AS LLBez, " +
                "sal_firmalohnlaeufe.abrechnungsdatum, sal_firmalohnlaeufe.fibudatum, sal_fibuconfigbasis.fixiert, " +
                "sal_fibuconfigbasis.exportiert, sal_firmalohnlaeufe.aktiv, sal_firmalohnlaeufe.sortkey," +
                "2 AS Art, " +
                "(SELECT DISTINCT sal_jahrfibu.fk_konfigfibu FROM sal_jahrfibu where sal_jahrfibu.fk_konfigfibu = sal_fibuconfigbasis.key_config) as Kontiert, " +
                "sal_firmalohnlaeufe.key_lohnlauf, " +
                $"rtrim(lohnlauf.kuerzel{CultureInfoProvider.GetCurrent().Index}) AS LLKuerzel, " +
                $"rtrim(lohnlauf.Bezeichnung{CultureInfoProvider.GetCurrent().Index}) AS LLBez, " +
                "lohnlauf.key_lohnlauf, lohnlauf.abrechnungsdatum, jahr.jahr, lohnlauf.valutadatum, lohnlauf.unterschriftsdatum " +
                "FROM sal_fibuconfigbasis INNER JOIN sal_firmalohnlaeufe ON sal_fibuconfigbasis.fk_lohnlauf = sal_firmalohnlaeufe.key_lohnlauf " +
                " LEFT JOIN sal_firmalohnlaeufe lohnlauf ON sal_fibuconfigbasis.fk_lohnlauf = lohnlauf.key_lohnlauf " +
                " LEFT JOIN sal_firmalohnlaufjahr jahr ON lohnlauf.fk_jahr = jahr.key_jahr " +
                $"WHERE sal_fibuconfigbasis.fk_firma = {SessionManager.Current.Firma}";
            // Third SELECT: runs whose sortkey is smaller than that of the active normal run.
            sql += " AND lohnlauf.sortkey < (SELECT sal_firmalohnlaeufe.sortkey " +
                   "FROM sal_firmaLohnlaufjahr " +
                   "INNER JOIN sal_firmaLohnlaeufe ON sal_firmaLohnlaufjahr.key_jahr = sal_firmaLohnlaeufe.fk_jahr " +
                   $"WHERE sal_firmaLohnlaufjahr.fk_firma = {SessionManager.Current.Firma}" +
                   $" AND sal_firmaLohnlaeufe.lohnlauftyp = {(int) LLArt.NormalerLohnlauf}" +
                   " AND sal_firmalohnlaeufe.aktiv = 1)";

            // Within each Art group, rows follow the run's abrechnungsdatum, then valutadatum,
            // then unterschriftsdatum.
            sql += " ORDER BY Art, lohnlauf.abrechnungsdatum, lohnlauf.valutadatum, lohnlauf.unterschriftsdatum ";

            using (Session session = new Session())
            {
                // Unlike GetFibuRelevanteLohnlaeufe, there is no per-row try here, so a failing
                // cast ends the method with the exception. The session is disposed after the rows
                // have been read.
                SelectedData xpData = session.ExecuteQuery(sql);
                if (xpData?.ResultSet != null && xpData.ResultSet[0].Rows.Any())
                {
                    for (int i = 0; i < xpData.ResultSet[0].Rows.Count(); i++)
                    {
                        LLConfigStruct newObject = new LLConfigStruct();
                        var rField = xpData.ResultSet[0].Rows[i].Values[0];
                        // Rows are read by position 0 to 10, matching the first eleven selected
                        // columns; a NULL value leaves that field at the struct's default.
                        if (rField != null)
                            newObject.key_config = (int)rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[1];
                        if (rField != null)
                            newObject.LohnlaufId = (int) rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[2];
                        if (rField != null)
                            newObject.LLKuerzel = (string)rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[3];
                        if (rField != null)
                            newObject.LLBez = (string)rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[4];
                        if (rField != null)
                            newObject.abrechnungsdatum = (DateTime) rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[5];
                        if (rField != null)
                            newObject.fibudatum = (DateTime) rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[6];
                        if (rField != null)
                            newObject.fixiert = (int)rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[7];
                        if (rField != null)
                            newObject.exportiert = (int)rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[8];
                        if (rField != null)
                            newObject.aktiv = (int)rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[9];
                        if (rField != null)
                            newObject.sortkey = (int)rField;
                        rField = xpData.ResultSet[0].Rows[i].Values[10];
                        if (rField != null)
                            newObject.Art = (int) rField;
                        // Same display format as in GetFibuRelevanteLohnlaeufe: "<year> - month
                        // name (code)".
                        newObject.FCBez =
                            $"{newObject.abrechnungsdatum.Year} - {newObject.abrechnungsdatum.Month} {newObject.LLBez} ({newObject.LLKuerzel})";
                        configStructs.Add(newObject);
                    }
                }
                return configStructs;
            }
        }

        /// <summary>
        /// Describes the pass-through account of the run's config: art 0 gives the short code, 1
        /// the name, 2 both, each looked up through FibuKonto for run Lohnlauf. For any other art
        /// the loop goes on to the next config, so an art of 5 ends with String.Empty.
        /// </summary>
        public static string Durchlaufskonto(int Lohnlauf, int art = 0)
        {
            foreach (sal_fibuconfigbasis fc in  new XPQuery<sal_fibuconfigbasis>(XpoDefault.Session).Where(t => t.fk_lohnlauf.key_Lohnlauf == Lohnlauf))
            {
                // The first config without a pass-through account ends the search, and
                // String.Empty is returned.
                if (fc.fk_lohndurchlaufkto == null)
                    break;

                switch (art)
                {
                    case 0:
                        return FibuKonto.Kuerzel(Convert.ToInt32(fc.fk_lohndurchlaufkto), Lohnlauf);
                    case 1:
                        return FibuKonto.Bezeichnung(Convert.ToInt32(fc.fk_lohndurchlaufkto), Lohnlauf);
                    case 2:
                        return FibuKonto.KuerzelBezeichnung(Convert.ToInt32(fc.fk_lohndurchlaufkto), Lohnlauf);
                }
            }

            return String.Empty;
        }
    }
}
