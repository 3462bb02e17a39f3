/*
 * Reads sal_jahrfibu rows, which are tied to a Fibu config through FK_KonfigFibu and can carry a
 * wage type (FK_Lohnart) and a year (FK_Jahr), to answer yes/no questions about them and to hand
 * out new keys. GetFibuConfigs and IstFixiert open their own short-lived Session, HatFibuDaten
 * uses a caller's session or the default one, and the other methods run on XpoDefault.Session.
 * IstConfigOrgKontiert is the only method that uses LoerCache, so its answers can be older than
 * the data.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class JahrFibu : Basis
    {

        public List<int> GetFibuConfigs()
        {
            using (Session session = new Session())
            {
                // ToList runs the query while the Session is still open. Returning the lazy query
                // would leave it bound to a session that the using block has already disposed.
                return new XPQuery<sal_jahrfibu>(session).Select(x => x.FK_KonfigFibu.key_config).Distinct().ToList();
            }
        }

        public bool IstFixiert(int keyConfig)
        {
            // A config that does not resolve counts as not fixed, and the table is never queried.
            if (FibuConfigBasis.DataClass(keyConfig) == null)
            {
                return false;
            }

            using (Session session = new Session())
            {
                XPCollection<sal_jahrfibu> collection = new XPCollection<sal_jahrfibu>(session);
                // Only rows whose Fixiert equals exactly 1 count as fixed.
                collection.Criteria = CriteriaOperator.Parse(
                        $"FK_KonfigFibu.key_config == {keyConfig} && Fixiert == 1"
                    );

                // The matching rows are loaded, and any row at all gives true.
                return collection.ToList().Count > 0;
            }
        }


        public bool HatFibuDaten(int keyConfig, Session session = null)
        {
            if (session == null)
            {
                // The fallback session is used both for the config lookup and for the count below,
                // so both read the same state.
                session = XpoDefault.Session;
            }
            sal_fibuconfigbasis fbasis = FibuConfigBasis.DataClass(keyConfig, session);
            if (fbasis == null)
            {
                return false;
            }
            else
            {
                // The result is true as soon as one row references the config. Distinct does not
                // change a count compared with zero.
                return new XPQuery<sal_jahrfibu>(session)
                    .Where(m => m.FK_KonfigFibu.key_config == fbasis.key_config).Distinct().Count() > 0;
            }
        }

        public static bool IstLoaKontiert(int keyConfig, int Loa)
        {

            sal_fibuconfigbasis fbasis = FibuConfigBasis.DataClass(keyConfig);
            if (fbasis == null)
            {
                return false;
            }
            // Convert.ToBoolean maps a count of 0 to false and any positive count to true. For
            // example, 3 rows give true.
            var isKontiert = new XPQuery<sal_jahrfibu>(XpoDefault.Session)
                                .Where(m => m.FK_KonfigFibu == fbasis && m.FK_Lohnart == Loa).Distinct().Count();

            if (isKontiert == null)
            {
                return false;
            }

            return Convert.ToBoolean(isKontiert);
        }

        /// <summary>
        /// Results are cached for 180 under a key made by joining keyConfig and Loa with a
        /// separator between them.
        /// </summary>
        public static bool IstConfigOrgKontiert(int keyConfig, int Loa)
        {

            // A cached false is a boxed bool, not null, so it is also returned without querying.
            object wert = LoerCache.GetCache($"IstConfigOrgKontiert{keyConfig}_{Loa}");
            if (wert != null)
            {
                return Convert.ToBoolean(wert);
            }

            bool ret = false;
            // The WHERE test on sal_fibuconfigorganisation columns drops the outer-join rows that
            // have no match, so only rows whose wage type has an organisation entry for the same
            // config are counted.
            string select = $"SELECT COUNT(sal_jahrfibu.key_jahrfibu) FROM sal_jahrfibu LEFT OUTER JOIN sal_fibuconfigorganisation ON sal_jahrfibu.fk_konfigfibu = sal_fibuconfigorganisation.fk_config" +
                $" WHERE (sal_jahrfibu.fk_lohnart = sal_fibuconfigorganisation.fk_loa)" +
                $" AND sal_fibuconfigorganisation.fk_loa = {Loa} AND sal_jahrfibu.fk_konfigfibu = {keyConfig}";
            SelectedData data = null;
            data = XpoDefault.Session.ExecuteQuery(select);
            // The only value returned is the count. 2 gives true, 0 gives false.
            if (data != null && data.ResultSet != null && data.ResultSet[0].Rows.Count() > 0)
            {
                ret = Convert.ToBoolean(data.ResultSet[0].Rows[0].Values[0]);
            }
            // The result is cached even when it is false.
            LoerCache.SetCache($"IstConfigOrgKontiert{keyConfig}_{Loa}", ret, 180);
            return ret;
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            int ret = -1;
            ret = DBHelper.GetUNIQUEKey("sal_jahrfibu");
            // -1 means DBHelper gave no key, so the method falls back to max + 1. For example, a
            // max of 41 gives 42. If there are no rows, the max is null and an exception is
            // thrown.
            if (ret == -1)
            {
                Object maxIdObject = new XPQuery<sal_jahrfibu>(session).Max(t => t.Key_Jahrfibu);
                if (maxIdObject == null)
                {
                    throw new Exception("ERROR by GetUniqueKey() sal_jahrfibu");
                }
                ret = (int)maxIdObject + 1;
            }
            return ret;
        }

        public bool HasKontierung(List<sal_jahr> jahr)
        {
            // Ids are deduplicated and split into chunks of 500, so each IN list holds at most 500
            // values. The loop stops at the first chunk with a match, and an empty list returns
            // false.
            foreach (List<int> currentData in Commons.Extensions.ChunkBy(jahr.Select(x => x.Id).Distinct().ToList(), 500))
            {
                XPCollection<sal_jahrfibu> coll = new XPCollection<sal_jahrfibu>(Session.DefaultSession);
                coll.Criteria = new InOperator("FK_Jahr", currentData);
                coll.Reload();
                if (coll.Any())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
