/*
 * Finds the pay period linked to a given Lohnlauf and hands out new sal_firmaLohnperioden keys.
 * Both use the passed session, or the default XPO session when none is given.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using System;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class LohnPeriode : Basis
    {
        public static sal_firmaLohnperioden GetLohnperiodeFromLL(int lohnlaufId, Session session = null)
        {
            session ??= DevExpress.Xpo.XpoDefault.Session;

            XPCollection<sal_firmaLohnperioden> xPCollection = new XPCollection<sal_firmaLohnperioden>(session);
            // The criteria follows the fk_lohnlauf reference to its key_Lohnlauf. Only the first
            // match is returned, or null if there is none.
            xPCollection.Criteria = CriteriaOperator.Parse($"fk_lohnlauf.key_Lohnlauf == {lohnlaufId} ");
            xPCollection.Reload();

            return xPCollection.FirstOrDefault();
        }

        #region data

        public override int GetUniqueKey(Session session = null)
        {
            session ??= DevExpress.Xpo.XpoDefault.Session;

            int key = -1;
            // As for the year records, -1 from DBHelper falls back to the largest key_Lohnperiode
            // plus one, and a null maximum throws.
            key = DBHelper.GetUNIQUEKey(nameof(sal_firmaLohnperioden));
            if (key == -1)
            {
                var x = (int?)new XPQuery<sal_firmaLohnperioden>(session).Max(t => t.key_Lohnperiode);
                if (x is null)
                {
                    throw new Exception("ERROR by GetUniqueKey() sal_firmaLohnperioden");
                }

                key = (int)x + 1;
            }

            return key;
        }
        #endregion
    }
}
