/*
 * Reads and maintains languages stored as sal_Sprachen rows and hands them out as SpracheModel
 * values built by Map. Most methods open their own Session and finish their work inside it, so
 * callers receive plain models or strings rather than persistent objects. Deleting only sets a
 * flag. New keys come from DBHelper.GetUNIQUEKey, with a fallback of the highest existing key plus
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Connection;
using StructureMap;
using Commons;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class SpracheDao : BaseDao<sal_Sprachen, int>
    {
        public void Delete(int key)
        {
            using (var session = new Session())
            {
                var tobedeleted = session.GetObjectByKey<sal_Sprachen>(key);
                // An unknown key is ignored; a found row is flagged as deleted and saved rather
                // than removed.
                if (tobedeleted == null) return;
                tobedeleted.deleted = true;
                tobedeleted.Save();
            }
        }

        public List<SpracheModel> GetAll()
        {
            using (var session = new Session())
            {
                // ToList runs inside the using block, so the rows are read before the session is
                // disposed.
                return new XPCollection<sal_Sprachen>(session).Select(Map).ToList();
            }
        }

        public static int GetVorgabePk()
        {
            var result = GetVorgabe();
            // -1 stands for no default language.
            return result != null ? result.Id : -1;
        }

        public static SpracheModel GetVorgabe()
        {
            using (var session = new Session())
            {
                var rows = new XPCollection<sal_Sprachen>(session)
                    {
                        Criteria = CriteriaOperator.FromLambda<sal_Sprachen>(x => Convert.ToBoolean(x.Vorgabe) == true)
                    };

                // If several rows are flagged as default, the first one returned wins; if none is
                // flagged, the result is null.
                return rows.FirstOrDefault() == null ? null : Map(rows.FirstOrDefault());
            }
        }

        public static string Bezeichnung(int? key)
        {
            // A null key yields an empty string without touching the database.
            if (key == null) return string.Empty;

            using (var session = new Session())
            {
                var sprache = session.GetObjectByKey<sal_Sprachen>(key.Value);
                return I18nUtils.GetBezeichnung(sprache);
            }
        }

        public string GetKuerzel(int key)
        {
            var mdoSprache = ByPk(key);
            // A missing row gives an empty string rather than null.
            if (mdoSprache == null) return string.Empty;

            return mdoSprache.kuerzel.SecureTrim();
        }

        public int GetNextKey(Session session)
        {
            if (session == null)
                session = XpoDefault.Session;

            var KEY_SPRACHE = -1;
            // A result of -1 from GetUNIQUEKey triggers the fallback: with a highest Key_Sprache
            // of 7, the result is 8.
            KEY_SPRACHE = DBHelper.GetUNIQUEKey("sal_Sprachen", null);
            if (KEY_SPRACHE == -1)
                KEY_SPRACHE = new XPQuery<sal_Sprachen>(session).Max(t => t.Key_Sprache) + 1;
            return KEY_SPRACHE;
        }

        public override int GetNextKey(object arg = null)
        {
            // Uses the same key logic as the Session overload, but on a fresh session of its own.
            using (var session = new Session())
            {
                var KEY_SPRACHE = -1;
                KEY_SPRACHE = DBHelper.GetUNIQUEKey("sal_Sprachen", null);
                if (KEY_SPRACHE == -1)
                    KEY_SPRACHE = new XPQuery<sal_Sprachen>(session).Max(t => t.Key_Sprache) + 1;
                return KEY_SPRACHE;
            }
        }

        private static SpracheModel Map(sal_Sprachen source)
        {
            return new SpracheModel(source.Key_Sprache, source.Bezeichnung0, source.Bezeichnung1, source.Bezeichnung2, source.Bezeichnung3, source.kuerzel);
        }
    }
}
