/*
 * Manages the per-wage-type booking configuration rows (sal_fibuconfigloa) of a configuration key,
 * nearly always limited to the current company in SessionManager.Current.Firma. Data builds the
 * filtered XPO collection that CheckData, HatDaten and Delete reuse. DataEinlesen asks LoaData for
 * wage types that have no row yet and creates one for each, so running it again adds only the
 * missing ones. CheckData brings the stored account and cost centre text back in line with their
 * keys, or resolves keys from that text. CopyFrom builds new rows for another chart of accounts by
 * translating keys through mapping dictionaries and returns them without saving them here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using MIVORIO.BIZ.Model;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using Commons;

using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ {
    public class FibuConfigLoa {
        /// <summary>
        /// A null session falls back to XpoDefault.Session. Because DeleteObjectOnRemove is set,
        /// removing an item from the returned collection deletes that row, and Reload fills the
        /// collection before it is returned.
        /// </summary>
        public XPCollection<sal_fibuconfigloa> Data(int configKey, Session session = null) {
            if(session == null) session = XpoDefault.Session;
            XPCollection<sal_fibuconfigloa> coll = new XPCollection<sal_fibuconfigloa>(session);
            coll.Criteria = CriteriaOperator.Parse(String.Format("key.fk_config == {0} AND key.fk_loafirma == {1}", configKey, SessionManager.Current.Firma));
            coll.DeleteObjectOnRemove = true;
            coll.Reload();
            return coll;
        }

        /// <summary>
        /// Returns the loa configuration with a VAT code for the given payroll run and wage type.
        /// If the key is ambigous, it will take the first element.
        /// </summary>
        public static sal_fibuconfigloa GetMWSTLoaConfig(int LL, int loa) {
            // Converts the payroll run to its configuration key through
            // FibuConfigBasis.GetConfigfromLL and keeps only rows whose MWSTCodeKey is above zero.
            // FirstOrDefault returns null when no row matches.
            XPCollection ForConfigLoa = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_fibuconfigloa)));
            ForConfigLoa.Criteria = CriteriaOperator.Parse(String.Format("key.fk_config == {0} AND key.fk_loafirma == {1} AND key.fk_loa == {2} AND MWSTCodeKey > 0",
                FibuConfigBasis.GetConfigfromLL(LL), SessionManager.Current.Firma, loa));
            ForConfigLoa.Reload();
            return ForConfigLoa.Cast<sal_fibuconfigloa>().FirstOrDefault();
        }
        /// <summary>
        /// Runs up to three independent passes on each row: the debit account, the credit account
        /// and the fixed cost centre. A pass runs only when its key converts to a non-zero value. A
        /// null int? boxes to null, and Convert.ToInt32 turns that into 0, so a null key is skipped
        /// like 0. When the key resolves, the stored text is overwritten with the trimmed number.
        /// Otherwise non-blank text is looked up again, and -1 from the lookup leaves the old key
        /// in place. The row is saved after every pass that ran, so one row can be saved up to
        /// three times.
        /// </summary>
        public void CheckData(int configKey) {
            XPCollection<sal_fibuconfigloa> coll = Data(configKey);

            // Accounts and cost centres are looked up per payroll run, so the configuration key is
            // first converted to its run.
            int LL = FibuConfigBasis.GetLLfromConfig(configKey);

            foreach(sal_fibuconfigloa configLOA in coll.Cast<sal_fibuconfigloa>().ToList()) {
                if(Convert.ToInt32(configLOA.fk_fibusoll) != 0) {
                    sal_fibukonto konto = FibuKonto.Data(LL, Convert.ToInt32(configLOA.fk_fibusoll));
                    if(konto != null) {
                        configLOA.FibuSoll = konto.fibukontonr.SecureTrim();
                    } else if(!string.IsNullOrWhiteSpace(configLOA.FibuSoll)) {
                        // check, if the konto can be found by fibukontonr
                        int newkey = FibuKonto.FibuKontoKey(configLOA.FibuSoll, LL);
                        if(newkey != -1) {
                            configLOA.fk_fibusoll = newkey;
                        }
                    }
                    configLOA.Save();
                }

                if(Convert.ToInt32(configLOA.fk_fibuhaben) != 0) {
                    sal_fibukonto konto = FibuKonto.Data(LL, Convert.ToInt32(configLOA.fk_fibuhaben));
                    if(konto != null) {
                        configLOA.FibuHaben = konto.fibukontonr.SecureTrim();
                    } else if(!string.IsNullOrWhiteSpace(configLOA.FibuHaben)) {
                        // check, if the konto can be found by fibukontonr
                        int newkey = FibuKonto.FibuKontoKey(configLOA.FibuHaben, LL);
                        if(newkey != -1) {
                            configLOA.fk_fibuhaben = newkey;
                        }
                    }
                    configLOA.Save();
                }

                if(Convert.ToInt32(configLOA.fix_auf_kst) != 0) {
                    sal_kostenstellen kst = Kostenstelle.Data(LL, configLOA.fix_auf_kst);
                    if(kst != null) {
                        configLOA.Kostenstelle = kst.kstnr.SecureTrim();
                    } else if(!String.IsNullOrWhiteSpace(configLOA.Kostenstelle)) {
                        // check, if the kostenstelle number can be found
                        int newkey = Kostenstelle.KstKey(configLOA.Kostenstelle, LL);
                        if(newkey != -1) {
                            configLOA.fix_auf_kst = newkey;
                        }
                    }
                    configLOA.Save();
                }
            }
        }

        /// <summary>
        /// True only when Data returns at least one row for this configuration and the current
        /// company.
        /// </summary>
        public bool HatDaten(int configKey) {
            XPCollection<sal_fibuconfigloa> coll = Data(configKey);
            if((coll != null) && (coll.Count > 0)) return true;

            return false;
        }

        /// <summary>
        /// Each new row is written with kontierung 0 and is stamped with the current time and the
        /// logged-in user.
        /// </summary>
        public void DataEinlesen(int configKey) {
            List<LoaStruct> loas = LoaData(configKey);

            foreach(var item in loas) {
                sal_fibuconfigloa new_config = new sal_fibuconfigloa();
                // The configuration object is resolved from the same key on every pass. If it is
                // null, the first pass throws before anything is saved. An empty wage type list
                // saves nothing and never throws.
                new_config.key.fk_config = FibuConfigBasis.DataClass(configKey);
                if(new_config.key.fk_config == null)
                    throw new Exception(Resources.FibuConfigLoa_DataEinlesen_Fehler_bei_DataEinlesen);
                new_config.key.fk_loa = item.Key_Lohnart;
                new_config.key.fk_loafirma = SessionManager.Current.Firma;
                new_config.kontierung = 0;
                new_config.mutiertam = DateTime.Now;
                new_config.mutiertvon = SessionManager.Current.LoggedInUser.Id;
                new_config.Save();
            }
        }

        /// <summary>
        /// The source rows are filtered only by the configuration key and not by company. Each copy
        /// keeps its wage type and company from the source and points at newKontenplan. All copies
        /// share one timestamp.
        /// </summary>
        public List<sal_fibuconfigloa> CopyFrom(int configKey, sal_fibuconfigbasis newKontenplan, Dictionary<sal_fibukonto, sal_fibukonto> kontoMappings, Dictionary<sal_kostenstellen, sal_kostenstellen> kstMappings) {
            DateTime timestamp = DateTime.Now;

            XPCollection<sal_fibuconfigloa> config = new XPCollection<sal_fibuconfigloa>(XpoDefault.Session);
            config.Criteria = CriteriaOperator.Parse(String.Format("key.fk_config.key_config == {0}", configKey));
            List<sal_fibuconfigloa> sourceConfig = config.ToList();

            List<sal_fibuconfigloa> targetConfig = new List<sal_fibuconfigloa>(sourceConfig.Count);

            foreach(sal_fibuconfigloa item in sourceConfig) {
                // A debit or credit key with no mapping produces a null key and null account text
                // on the copy.
                sal_fibukonto konto_haben = GetMappedKontoKey(kontoMappings, item.fk_fibuhaben);
                sal_fibukonto konto_soll = GetMappedKontoKey(kontoMappings, item.fk_fibusoll);
                // The cost centre is matched by its number text, not by key. An empty or unmatched
                // text gives a null Kostenstelle.
                sal_kostenstellen kst = GetMappedKstKey(kstMappings, item.Kostenstelle);

                targetConfig.Add(new sal_fibuconfigloa()
                {
                    key = new FibuconfigloaKey()
                    {
                        fk_config = newKontenplan,
                        fk_loa = item.key.fk_loa,
                        fk_loafirma = item.key.fk_loafirma
                    },
                    kontierung = item.kontierung,
                    fk_fibuhaben = konto_haben?.key.key_konto,
                    fk_fibusoll = konto_soll?.key.key_konto,
                    verteil_typ = item.verteil_typ,
                    fix_auf_kst = item.fix_auf_kst,
                    mutiertvon = SessionManager.Current.LoggedInUser.Id,
                    mutiertam = timestamp,
                    FibuHaben = konto_haben != null ? konto_haben.fibukontonr.SecureTrim() : null,
                    FibuSoll = (konto_soll != null ? konto_soll.fibukontonr.SecureTrim() : null),
                    Kostenstelle = kst != null ? kst.kstnr.SecureTrim() : null,
                    MWSTCodeKey = item.MWSTCodeKey,
                    MWSTSoll = item.MWSTSoll,
                    MWSTCode = item.MWSTCode.SecureTrim(),
                    MWSTInkl = item.MWSTInkl,
                });
            }

            return targetConfig;
        }

        /// <summary>
        /// The dictionary keys are entity objects, so the source key is found by a linear scan that
        /// compares key_konto values. That found instance is then used for TryGetValue. Example:
        /// key 42 matches a mapped account whose key_konto is 42. That account maps to an account
        /// with key 97, and the copy receives key 97 and that account's number.
        /// </summary>
        private sal_fibukonto GetMappedKontoKey(Dictionary<sal_fibukonto, sal_fibukonto> mappings, int? key) {
            if(!key.HasValue) return null;
            var foundkonto = mappings.Keys.FirstOrDefault(x => x.key.key_konto == key.Value);

            if(foundkonto == null) return null;
            if(mappings.TryGetValue(foundkonto, out sal_fibukonto value)) {
                return value;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Both sides are trimmed before they are compared, so a number such as "100  " still
        /// matches a cost centre with kstnr "100". A null or empty key returns null without
        /// searching.
        /// </summary>
        private sal_kostenstellen GetMappedKstKey(Dictionary<sal_kostenstellen, sal_kostenstellen> mappings, string key) {
            if(String.IsNullOrEmpty(key)) return null;
            var foundkst = mappings.Keys.FirstOrDefault(x => x.kstnr.SecureTrim() == key.SecureTrim());

            if(foundkst == null) return null;
            if(mappings.TryGetValue(foundkst, out sal_kostenstellen value)) {
                return value;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Wage types of the config that have no entry of the current company yet. The wage types
        /// have no company filter, and the config key is inserted into the SQL text.
        /// </summary>
        public List<LoaStruct> LoaData(int configKey) {
            List<LoaStruct> model = new List<LoaStruct>();
            // The config key is formatted into the subquery, and the company is passed as the
            // parameter @firma. The result holds the wage type key followed by four right-trimmed
            // descriptions.
            string sql = "SELECT key_lohnart,RTRIM(bezeichnung0),RTRIM(bezeichnung1),RTRIM(bezeichnung2),RTRIM(bezeichnung3) FROM sal_lohnarten WHERE Key_Lohnart NOT IN " +
                                String.Format("(SELECT fk_loa FROM sal_fibuconfigloa WHERE fk_config = {0} AND fk_loafirma = @firma)", configKey);
            SelectedData dataset = null;
            dataset = XpoDefault.Session.ExecuteQuery(sql, new[] { "firma" }, new object[] { SessionManager.Current.Firma });
            // A null result, a missing result set or an empty first result set all give an empty
            // list.
            if((dataset?.ResultSet != null) && (dataset.ResultSet[0].Rows.Any())) {
                for(int c = 0; c < dataset.ResultSet[0].Rows.Count(); c++) {
                    LoaStruct ls = new LoaStruct();
                    object src = dataset.ResultSet[0].Rows[c].Values[0];
                    // A null key leaves Key_Lohnart at its default value. Convert.ToString turns
                    // null descriptions into empty strings.
                    if(src != null) ls.Key_Lohnart = (int)src;
                    ls.Bezeichnung0 = Convert.ToString(dataset.ResultSet[0].Rows[c].Values[1]);
                    ls.Bezeichnung1 = Convert.ToString(dataset.ResultSet[0].Rows[c].Values[2]);
                    ls.Bezeichnung2 = Convert.ToString(dataset.ResultSet[0].Rows[c].Values[3]);
                    ls.Bezeichnung3 = Convert.ToString(dataset.ResultSet[0].Rows[c].Values[4]);
                    model.Add(ls);
                }
            }
            return model;
        }
        /// <summary>
        /// Deletes, through the default session, every row that Data loads for this configuration
        /// and the current company.
        /// </summary>
        public void Delete(int configKey) {
            XPCollection<sal_fibuconfigloa> configs = Data(configKey);
            XpoDefault.Session.Delete(configs);
        }
    }
}
