/*
 * Gives access to sal_firmaindividualtabellen rows for one individual table and creates keys for
 * them. Data filters on the composite key's fk_individual.key_individual and returns a collection
 * whose removals delete the rows.
 */
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{

    public class FirmaIndividualTabelle : Basis
    {
        public XPCollection<sal_firmaindividualtabellen> Data(Session session, int key)
        {
            var col = new XPCollection<sal_firmaindividualtabellen>(session);
            col.Criteria = CriteriaOperator.Parse($"key.fk_individual.key_individual == {key} ");
            col.DeleteObjectOnRemove = true;
            return col;
        }

#region Unique

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            int ReturnU = -1;

            ReturnU = DBHelper.GetUNIQUEKey("sal_firmaindividualtabellen");
            // The fallback takes the highest zeile across all individual tables, not just one
            // table.
            if (ReturnU == -1)
                ReturnU = new XPQuery<sal_firmaindividualtabellen>(session).Max(t => t.key.zeile) + 1;
            return ReturnU;
        }

#endregion

    }

}
