/*
 * Reads languages from sal_Sprachen and allocates their keys. Each read opens its own Session and
 * turns rows into SpracheModel objects or a display name before that session is disposed.
 * GetUniqueKey instead works on the given session or the default one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class Sprache : Basis
    {
        public List<SpracheModel> GetAll()
        {
            using (Session session = new Session())
            {
                var sprachen = new XPCollection<sal_Sprachen>(session).ToList();
                return sprachen.ConvertAll(x => new SpracheModel(x)).ToList();
            }
        }
        public static int GetVorgabePk()
        {
            // Returns -1 when no language is marked as default.
            return GetVorgabe()?.Id ?? -1;
        }
        public static SpracheModel GetVorgabe()
        {
            using (Session session = new Session())
            {
                XPCollection<sal_Sprachen> xpcsprachen = new XPCollection<sal_Sprachen>(session)
                {
                    Criteria = CriteriaOperator.FromLambda<sal_Sprachen>(x => Convert.ToBoolean(x.Vorgabe) == true)
                };

                // If several rows are marked as default the first match wins; the result is null
                // when none is marked.
                return xpcsprachen.FirstOrDefault() == null ? null : new SpracheModel(xpcsprachen.FirstOrDefault());
            }
        }
        public static string Bezeichnung(int? key)
        {
            // A null key yields an empty string without opening a session.
            if (!key.HasValue) return string.Empty;
            using (Session session = new Session())
            {
                var sprache = session.GetObjectByKey<sal_Sprachen>(key.Value);
                return I18nUtils.GetBezeichnung(sprache);
            }
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            Int32 key = -1;

            key = DBHelper.GetUNIQUEKey("sal_Sprachen", null);

            if (key == -1)
            {
                // Fallback when DBHelper returns -1: one above the highest existing Key_Sprache,
                // so keys 1 to 4 give 5. The session argument only matters here.
                key = (Int32)(new XPQuery<sal_Sprachen>(session).Max(t => t.Key_Sprache) + 1);
            }

            return key;
        }
    }
}
