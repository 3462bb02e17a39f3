/*
 * Handles the per-position booking configuration rows (sal_fibuconfigstelle) of a configuration
 * key for the current company. Data, HatDaten and Delete work on one filtered XPO collection.
 * StellenEinlesen asks GetFibuStellenEinlesen for employee positions that are not yet in the
 * configuration and saves a row for each. Every one of those rows uses the wage type that the
 * injected Lohnart object returns. CopyFrom translates account keys for a target configuration and
 * returns the rows without saving them here.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

using Payroll.Model;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using Commons;

using MIVORIO.BIZ.Model;

using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ {
    public class FibuConfigStelle {
        /// <summary>
        /// Used only by StellenEinlesen, to fetch the single wage type that every new position row
        /// is given.
        /// </summary>
        private readonly Lohnart _lohnartDao;

        public FibuConfigStelle(Lohnart lohnartDao)
        {
            _lohnartDao = lohnartDao;
        }

        public XPCollection<sal_fibuconfigstelle> Data(int configKey) {
            XPCollection<sal_fibuconfigstelle> coll = new XPCollection<sal_fibuconfigstelle>(XpoDefault.Session);
            coll.Criteria = CriteriaOperator.Parse(String.Format("key.fk_config == {0} && key.fk_loafirma == {1}", configKey, SessionManager.Current.Firma));
            // With DeleteObjectOnRemove set, removing an item from this collection deletes the
            // row.
            coll.DeleteObjectOnRemove = true;
            coll.Reload();
            return coll;
        }

        public bool HatDaten(int configKey) {
            XPCollection<sal_fibuconfigstelle> coll = Data(configKey);
            // A null collection makes the comparison false, so HatDaten returns false.
            if(coll?.Count > 0) return true;

            return false;
        }

        public void Delete(int configKey) {
            XPCollection<sal_fibuconfigstelle> coll = Data(configKey);
            XpoDefault.Session.Delete(coll);
        }

        public void StellenEinlesen(int ConfigKey) {
            // get all employee positions that are not yet configured
            List<StelleStruct> stellen = GetFibuStellenEinlesen(ConfigKey);
            // The configuration object and the wage type are loaded once, before the loop, and are
            // shared by every new row.
            sal_fibuconfigbasis fibuconfig = FibuConfigBasis.DataClass(ConfigKey);
            var generischesLoa = _lohnartDao.GetSimilarLoa(10000);
            // foreach of them persist a new config entry
            foreach(StelleStruct item in stellen) {
                sal_fibuconfigstelle configstelle = new sal_fibuconfigstelle();
                configstelle.key.fk_config = fibuconfig;
                configstelle.key.fk_loafirma = SessionManager.Current.Firma;
                // Each position and employee is loaded by key for every row, and the row's company
                // is the current one.
                configstelle.key.fk_stelle = MitarbeiterStelle.DataClass(item.Key_MaStelle);
                configstelle.key.fk_loa = generischesLoa;
                configstelle.fk_mitarbeiter = Mitarbeiter.DataClass(item.fk_mitarbeiter);
                configstelle.Save();
            }
        }

        private List<StelleStruct> GetFibuStellenEinlesen(int lConfigKey) {
            List<StelleStruct> stellen = new List<StelleStruct>();
            // The configuration key is converted to its payroll run. If no run is found, an
            // exception is thrown before any query runs.
            LohnLaufStruct lll = Lohnlauf.Data(FibuConfigBasis.GetLLfromConfig(lConfigKey));
            if(lll == null)
                throw new Exception(Resources.FatalerFehlerKeyNichtGefunden);
            string strSql = "SELECT sal_mitarbeiter.key_mitarbeiter, ";
            strSql += "rtrim(ISNULL(sal_mitarbeiter.PersNr,'')) as pnr, ";
            strSql += "rtrim(ISNULL(sal_mitarbeiter.Name,'')) as namen, ";
            strSql += "sal_xxmitarbeiterstelle.Key_MaStelle, ";
            strSql += "rtrim(ISNULL(sal_Stellen.bezeichnung0,'')) as stelle ";
            strSql += "FROM sal_xxmitarbeiterstelle INNER JOIN ";
            strSql += "sal_mitarbeiter ON sal_xxmitarbeiterstelle.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter INNER JOIN ";
            strSql += "sal_Stellen ON sal_xxmitarbeiterstelle.FK_Stelle = sal_Stellen.Key_Stelle ";
            // The employees are limited to the current company, and template employees are left
            // out.
            strSql += String.Format("WHERE sal_mitarbeiter.FK_Firma = {0}", SessionManager.Current.Firma);
            strSql += " AND sal_mitarbeiter.template = 0 "; // sortierung der stellen umfasst auch vorlagen, deshalb wird hier gefiltert
            // The exclusion subquery checks only the configuration key, so a position already
            // present in this configuration is skipped whatever its company.
            strSql += " AND sal_xxmitarbeiterstelle.Key_MaStelle NOT IN ";
            strSql += String.Format("(SELECT DISTINCT sal_fibuconfigstelle.fk_stelle FROM sal_fibuconfigstelle WHERE sal_fibuconfigstelle.fk_config = {0})", lConfigKey);

            // The rows are ordered by employee name, then by the position's sort order. The order
            // of the result decides the order in which rows are saved.
            strSql += " ORDER BY sal_mitarbeiter.Name, sal_xxmitarbeiterstelle.StelleSortierung";
            SelectedData lResult = null;
            lResult = XpoDefault.Session.ExecuteQuery(strSql);
            if((lResult?.ResultSet != null) && (lResult.ResultSet[0].Rows.Any())) {
                for(int c = 0; c < lResult.ResultSet[0].Rows.Count(); c++) {
                    object src = lResult.ResultSet[0].Rows[c].Values[0];
                    StelleStruct ss = new StelleStruct();
                    // Convert.ToInt32 turns a null key into 0, and Convert.ToString turns a null
                    // into an empty string.
                    ss.fk_mitarbeiter = Convert.ToInt32(src);
                    src = lResult.ResultSet[0].Rows[c].Values[1];
                    ss.PersNr = Convert.ToString(src);
                    src = lResult.ResultSet[0].Rows[c].Values[2];
                    ss.Name = Convert.ToString(src);
                    src = lResult.ResultSet[0].Rows[c].Values[3];
                    ss.Key_MaStelle = Convert.ToInt32(src);
                    stellen.Add(ss);
                }
            }

            return stellen;
        }

        /// <summary>
        /// Source rows come from Data and are therefore limited to the current company. The wage
        /// type, company, position and employee are copied unchanged, while fk_config becomes
        /// target and the account keys pass through the mapping.
        /// </summary>
        public List<sal_fibuconfigstelle> CopyFrom(sal_fibuconfigbasis source, sal_fibuconfigbasis target, Dictionary<sal_fibukonto, sal_fibukonto> mappings) {
            DateTime timestamp = DateTime.Now;

            List<sal_fibuconfigstelle> sourceConfig = Data(source.key_config).ToList();
            List<sal_fibuconfigstelle> targetConfig = new List<sal_fibuconfigstelle>(sourceConfig.Count);

            foreach(sal_fibuconfigstelle item in sourceConfig) {
                int? konto_haben = GetMappedKontoKey(mappings, item.fk_fibuhaben);
                int? konto_soll = GetMappedKontoKey(mappings, item.fk_fibusoll);

                targetConfig.Add(new sal_fibuconfigstelle() {
                    key = new FibuconfigStelleKey() {
                        fk_loa = item.key.fk_loa,
                        fk_loafirma = item.key.fk_loafirma,
                        fk_config = target,
                        fk_stelle = item.key.fk_stelle
                    },
                    fk_fibuhaben = konto_haben,
                    fk_fibusoll = konto_soll,
                    mutiertam = timestamp,
                    mutiertvon = SessionManager.Current.LoggedInUser.Id,
                    fk_mitarbeiter = item.fk_mitarbeiter
                });
            }

            return targetConfig;
        }

        /// <summary>
        /// Finds the source account by comparing key_konto values and returns the key of the
        /// account it maps to. A null key or a key without a mapping returns null, which clears
        /// that account on the copy.
        /// </summary>
        private int? GetMappedKontoKey(Dictionary<sal_fibukonto, sal_fibukonto> mappings, int? key) {
            if(!key.HasValue) return null;
            var foundkonto = mappings.Keys.FirstOrDefault(x => x.key.key_konto == key.Value);

            if(foundkonto == null) return null;
            if(mappings.TryGetValue(foundkonto, out sal_fibukonto value)) {
                return value.key.key_konto;
            } else {
                return null;
            }
        }
    }
}
