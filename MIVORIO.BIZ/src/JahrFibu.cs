/*
 * Answers questions about the yearly accounting entries linked to accounting configurations: which
 * configurations have entries, whether one is fixed, whether it or a given wage type has postings,
 * and whether any of a set of years has postings. The configuration checks first resolve the
 * configuration through FibuConfigBasis.DataClass and return false when it is not found.
 * IstConfigOrgKontiert runs raw SQL against the organisation configuration and caches its answer
 * in LoerCache, so repeated calls skip the database. GetUniqueKey follows the same key pattern as
 * the payouts: DBHelper first, then the highest key plus one.
 */
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.Model;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class JahrFibu : MIVORIO.BIZ.Model.Basis
    {
        public List<int> GetFibuConfigs()
        {
            using (var u = new UnitOfWork())
                return new XPQuery<sal_jahrfibu>(u).Select(x => x.FK_KonfigFibu.key_config).Distinct().ToList();
        }

        public bool IstFixiert(int keyConfig)
        {
            if (FibuConfigBasis.DataClass(keyConfig) == null) return false;
            using (var u = new UnitOfWork())
            {
                XPCollection<sal_jahrfibu> liste = new XPCollection<sal_jahrfibu>(u);
                liste.Criteria = CriteriaOperator.Parse(string.Format("FK_KonfigFibu.key_config == {0} && Fixiert == 1", keyConfig));
                // True as soon as at least one entry of the configuration carries Fixiert 1.
                return liste.ToList().Count > 0;
            }
        }

        public bool HatFibuDaten(int keyConfig, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            sal_fibuconfigbasis fbasis = FibuConfigBasis.DataClass(keyConfig, session);

            // An unknown configuration yields false without running the count.
            return fbasis == null ? false : new XPQuery<sal_jahrfibu>(session).Where(m => m.FK_KonfigFibu.key_config == fbasis.key_config).Distinct().Count() > 0;
        }

        public static bool IstLoaKontiert(int keyConfig, int Loa)
        {
            sal_fibuconfigbasis fbasis = FibuConfigBasis.DataClass(keyConfig);
            if (fbasis == null) return false;
            // Counts the entries that pair this configuration with this wage type.
            object result = new XPQuery<sal_jahrfibu>(XpoDefault.Session).Where(m => m.FK_KonfigFibu == fbasis && m.FK_Lohnart == Loa).Distinct().Count();
            if (result == null) return false;
            // A nonzero count becomes true, e.g. 3 gives true and 0 gives false.
            return Convert.ToBoolean(result);
        }

        public static bool IstConfigOrgKontiert(int keyConfig, int Loa)
        {
            object o = LoerCache.GetCache(string.Format("IstConfigOrgKontiert{0}_{1}", keyConfig, Loa));
            // A cached answer is returned without touching the database.
            if (o != null) return Convert.ToBoolean(o);

            bool res = false;
            // Counts entries of the configuration whose wage type equals the wage type of a
            // matching organisation row for that configuration.
            string select = "SELECT COUNT(sal_jahrfibu.key_jahrfibu) " +
                "FROM sal_jahrfibu LEFT OUTER JOIN sal_fibuconfigorganisation ON sal_jahrfibu.fk_konfigfibu = sal_fibuconfigorganisation.fk_config" +
                " WHERE (sal_jahrfibu.fk_lohnart = sal_fibuconfigorganisation.fk_loa)" +
                string.Format(" AND sal_fibuconfigorganisation.fk_loa = {0} AND sal_jahrfibu.fk_konfigfibu = {1}", Loa, keyConfig);
            SelectedData sd = null;
            sd = XpoDefault.Session.ExecuteQuery(select);
            if (sd != null && sd.ResultSet != null && sd.ResultSet[0].Rows.Count() > 0)
            {
                // The first column of the first row holds the count; any nonzero count is true.
                res = Convert.ToBoolean(sd.ResultSet[0].Rows[0].Values[0]);
            }
            // The result is cached even when false, so misses are not queried again for the cache
            // period.
            LoerCache.SetCache(string.Format("IstConfigOrgKontiert{0}_{1}", keyConfig, Loa), res, 180);
            return res;
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            int key = -1;
            key = DBHelper.GetUNIQUEKey("sal_jahrfibu");
            if (key == -1)
            {
                var maxKey = new XPQuery<sal_jahrfibu>(session).Max(t => t.Key_Jahrfibu);
                if (maxKey == null) throw new Exception("ERROR by GetUniqueKey() sal_jahrfibu");
                // Fallback key is the highest stored key plus one.
                return maxKey + 1;
            }
            return key;
        }

        public bool HasKontierung(List<sal_jahr> jahr)
        {
            // Distinct year ids are split into groups of at most 500 to bound each IN list, e.g.
            // 1200 ids give 500, 500 and 200.
            IEnumerable<List<int>> chunkedJahr = jahr.Select(x => x.Id).Distinct().ToList().ChunkBy(500);
            foreach (List<int> chunk in chunkedJahr)
            {
                XPCollection<sal_jahrfibu> fibu = new XPCollection<sal_jahrfibu>(XpoDefault.Session);
                fibu.Criteria = new InOperator("FK_Jahr", chunk);
                fibu.Reload();
                // Stops at the first group that has any entry; an empty list of years yields
                // false.
                if (fibu.Any()) return true;
            }
            return false;
        }
    }
}
