/*
 * Reads and soft-deletes sal_mwst records through XPO. GetList, Data and DataList exclude rows
 * whose deleted flag is set. ByPK, GetMWST, GetByVatCode and GetVatsByCode do not filter on that
 * flag.
 */
namespace MIVORIO.BIZ
{
    using System.Collections.Generic;
    using System.Linq;
    using Commons;
    using Commons.Exceptions;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    public class Mwst
    {
        public List<sal_mwst> GetList(Session session)
        {
            var col = new XPCollection<sal_mwst>(session);
            col.Criteria = CriteriaOperator.Parse("deleted = 0");
            return col.ToList();
        }

        public sal_mwst ByPK(Session session, int key)
        {
            return session.GetObjectByKey<sal_mwst>(key);
        }

        public void Delete(int key)
        {
            // Delete works in a fresh Session. It only sets the deleted flag and saves, so the row
            // stays in the database.
            using (var session = new Session())
            {
                sal_mwst tbl_mwst = ByPK(session, key);

                if (tbl_mwst == null)
                {
                    return;
                }

                tbl_mwst.deleted = true;

                tbl_mwst.Save();
            }
        }

        public static XPCollection<sal_mwst> Data()
        {
            var col = new XPCollection<sal_mwst>(XpoDefault.Session);
            col.Criteria = CriteriaOperator.Parse("deleted = 0");
            // Removing an item from the returned collection deletes the record, because
            // DeleteObjectOnRemove is set.
            col.DeleteObjectOnRemove = true;
            col.Reload();
            return col;
        }

        public static List<sal_mwst> DataList()
        {
            return Data().ToList();
        }

        public static sal_mwst GetMWST(int key)
        {
            return BizHelper.Data<sal_mwst>(key);
        }

        public static List<sal_mwst> GetByVatCode(string vatCode)
        {
            var prodlines = new XPCollection<sal_mwst>(XpoDefault.Session);
            // The code is passed as a query parameter, not concatenated, and the collection is
            // reloaded so the query runs immediately.
            prodlines.Criteria = CriteriaOperator.Parse("Code == ?", vatCode);
            prodlines.Reload();
            return prodlines.ToList();
        }

        public Dictionary<string, sal_mwst> GetVatsByCode(Session session)
        {
            var col = new XPCollection<sal_mwst>(session);
            // All rows are loaded, including deleted ones. ToDictionary throws ArgumentException
            // if two rows share a Code and ArgumentNullException if a Code is null.
            return col.ToList().ToDictionary(x => x.Code);
        }
    }
}
