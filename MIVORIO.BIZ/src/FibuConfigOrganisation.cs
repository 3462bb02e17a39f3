/*
 * Handles the per-organisation booking configuration rows (sal_fibuconfigorganisation) of a
 * configuration key for the current company. Data, HatDaten and Delete share one filtered XPO
 * collection on the default session. DataModels reads through its own short-lived session and
 * wraps each row in FibuConfigOrganization. GetFibuOrganisationEinlesen creates rows from the wage
 * types that sal_fibuconfigloa marks with kontierung 1. CopyFrom translates account keys for a
 * target configuration and returns the rows without saving them here.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using MIVORIO.BIZ.Model;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using Commons;

using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ {
    public class FibuConfigOrganisation {
        public List<FibuConfigOrganization> DataModels(int configKey) {
            // The private session is disposed when the using block ends. For that reason the rows
            // are loaded with ToList and converted before the method returns.
            using(Session newSession = new Session()) {
                XPCollection<sal_fibuconfigorganisation> coll = new XPCollection<sal_fibuconfigorganisation>(newSession);
                coll.Criteria = CriteriaOperator.Parse(String.Format("key.fk_config == {0} && key.fk_loafirma == {1}", configKey, SessionManager.Current.Firma));
                return coll.ToList().ConvertAll(x => new FibuConfigOrganization(x)).ToList();
            }
        }

        public XPCollection<sal_fibuconfigorganisation> Data(int configKey) {
            XPCollection<sal_fibuconfigorganisation> coll = new XPCollection<sal_fibuconfigorganisation>(XpoDefault.Session);
            coll.Criteria = CriteriaOperator.Parse(String.Format("key.fk_config == {0} && key.fk_loafirma == {1}", configKey, SessionManager.Current.Firma));
            // With DeleteObjectOnRemove set, removing an item from this collection deletes the
            // row.
            coll.DeleteObjectOnRemove = true;
            coll.Reload();
            return coll;
        }

        public bool HatDaten(int configKey) {
            XPCollection<sal_fibuconfigorganisation> coll = Data(configKey);
            // A null collection makes the comparison false, so HatDaten returns false.
            if(coll?.Count > 0) return true;

            return false;
        }

        public void Delete(int configKey) {
            XPCollection<sal_fibuconfigorganisation> coll = Data(configKey);
            XpoDefault.Session.Delete(coll);
        }
        public void GetFibuOrganisationEinlesen(int lConfigKey) {
            // Joins each wage type configuration row to its wage type on both the company and the
            // wage type key. Only rows of this configuration with kontierung 1 are kept, ordered
            // by wage type key.
            string strSql = "SELECT sal_lohnarten.Key_Lohnart, rtrim(ISNULL(sal_lohnarten.bezeichnung0,'')) AS Bez FROM sal_fibuconfigloa INNER JOIN sal_lohnarten ";
            strSql += "ON sal_fibuconfigloa.fk_loafirma = sal_lohnarten.FK_Firma AND sal_fibuconfigloa.fk_loa = sal_lohnarten.Key_Lohnart ";
            strSql += "WHERE (sal_fibuconfigloa.fk_config = ";
            strSql += lConfigKey.ToString();
            strSql += " AND sal_fibuconfigloa.kontierung = 1 ";
            strSql += ")";
            strSql += "ORDER BY sal_lohnarten.Key_Lohnart";

            SelectedData lResult = null;
            lResult = XpoDefault.Session.ExecuteQuery(strSql);

            if((lResult?.ResultSet != null) && (lResult.ResultSet[0].Rows.Count() > 0)) {
                // The configuration object is loaded once, only when there are rows, and every new
                // row shares it.
                sal_fibuconfigbasis lFibu = FibuConfigBasis.DataClass(lConfigKey);
                for(int c = 0; c < lResult.ResultSet[0].Rows.Count(); c++) {
                    object src = lResult.ResultSet[0].Rows[c].Values[0];
                    sal_fibuconfigorganisation faco = new sal_fibuconfigorganisation();
                    faco.key.fk_config = lFibu;
                    // Each saved row receives the wage type key from the first column and the
                    // current company. No other fields are set here.
                    faco.key.fk_loa = (int)src;
                    faco.key.fk_loafirma = SessionManager.Current.Firma;

                    faco.Save();

                }
            }
        }

        /// <summary>
        /// Source rows come from Data and are therefore limited to the current company. The wage
        /// type, company and lohncode_org_value are copied, while fk_config changes to target.
        /// </summary>
        public List<sal_fibuconfigorganisation> CopyFrom(sal_fibuconfigbasis source, sal_fibuconfigbasis target, Dictionary<sal_fibukonto, sal_fibukonto> mappings) {
            DateTime timestamp = DateTime.Now;

            List<sal_fibuconfigorganisation> sourceConfig = Data(source.key_config).ToList();
            List<sal_fibuconfigorganisation> targetConfig = new List<sal_fibuconfigorganisation>(sourceConfig.Count);

            foreach(sal_fibuconfigorganisation item in sourceConfig) {
                int? konto_haben = GetMappedKontoKey(mappings, item.fk_fibuhaben);
                int? konto_soll = GetMappedKontoKey(mappings, item.fk_fibusoll);

                targetConfig.Add(new sal_fibuconfigorganisation() {
                    key = new FibuconfigorganisationKey() {
                        fk_loa = item.key.fk_loa,
                        fk_loafirma = item.key.fk_loafirma,
                        fk_config = target,
                        lohncode_org_value = item.key.lohncode_org_value
                    },
                    fk_fibuhaben = konto_haben,
                    fk_fibusoll = konto_soll,
                    mutiertam = timestamp,
                    mutiertvon = SessionManager.Current.LoggedInUser.Id
                });
            }

            return targetConfig;
        }

        /// <summary>
        /// Finds the source account by comparing key_konto values and returns the key of the
        /// account it maps to. Example: 42 maps to an account with key 97, so 97 is returned. A
        /// null key or an unmapped key returns null.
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
