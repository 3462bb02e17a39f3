/*
 * Soft-deletes blocking reasons (sal_gesperrtgruende) by setting their deleted flag. It also
 * generates new keys, falling back to the highest key plus one.
 */
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class GesperrtGruende : Basis
    {
        #region Restliche Felder

        #region DataAccess

        /// <summary>
        /// An unknown key does nothing; otherwise the row is flagged deleted and saved in its own
        /// session instead of being removed.
        /// </summary>
        public void Delete(int key)
        {
            using (var s = new Session())
            {
                var f = s.GetObjectByKey<sal_gesperrtgruende>(key);

                if (f == null)
                {
                    return;
                }

                f.deleted = true;
                f.Save();
            }
        }

        #endregion

        #endregion
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var key = -1;

            // Only when DBHelper returns -1 is the key taken as the highest key_gesperrtgrund plus
            // one.
            key = DBHelper.GetUNIQUEKey("sal_gesperrtgruende");

            if (key == -1)
            {
                key = new XPQuery<sal_gesperrtgruende>(session).Max(t => t.key_gesperrtgrund) + 1;
            }

            return key;
        }
    }
}
