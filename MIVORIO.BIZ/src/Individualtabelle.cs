/*
 * Loads the current company's individual tables (sal_individualtabellen) and generates keys for
 * new ones. Key generation uses DBHelper, or else the highest key plus one.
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
    /// <summary>
    /// Summary description for Individualtabelle.
    /// </summary>
    public class IndividualTabelle : Basis
    {
        #region DataAccess

        public XPCollection<sal_individualtabellen> Data(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            // Filters on fk_firma of the current company; DeleteObjectOnRemove makes removals from
            // the collection delete the rows.
            var xPCollection = new XPCollection<sal_individualtabellen>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_firma == {SessionManager.Current.Firma} "),
                DeleteObjectOnRemove = true
            };
            xPCollection.Reload();

            return xPCollection;
        }
        #endregion
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var key = -1;

            // Only when DBHelper returns -1 is the key taken as the highest key_individual plus
            // one, e.g. a maximum of 4 gives 5.
            key = DBHelper.GetUNIQUEKey("sal_individualtabellen");

            if (key == -1)
            {
                key = new XPQuery<sal_individualtabellen>(session).Max(t => t.key_individual) + 1;
            }

            return key;
        }
    }
}
