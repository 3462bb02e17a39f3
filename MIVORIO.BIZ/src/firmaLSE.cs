/*
 * Loads sal_firmalse rows, either all of them or those of one LSE kind sorted by Sort, and derives
 * the next free sort value for a kind.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class FirmaLSE
    {
        public List<sal_firmalse> Data()
        {
            return new XPCollection<sal_firmalse>(XpoDefault
                                    .Session).ToList();
        }
        public List<sal_firmalse> Data(Session session, LSE art)
        {
            XPCollection<sal_firmalse> xpcfirmaLSE = new XPCollection<sal_firmalse>(session);
            // The enum's integer value is written directly into the criteria string.
            xpcfirmaLSE.Criteria = CriteriaOperator.Parse($"Art == {(int)art}");
            xpcfirmaLSE.Sorting.Add(new SortProperty("Sort", DevExpress.Xpo.DB.SortingDirection.Ascending));
            return xpcfirmaLSE.ToList();
        }
        public int GetNextSortKey(LSE art)
        {
            using (Session tmp = new Session())
            {
                // The list is sorted ascending, so the last row has the highest Sort: values 1, 2
                // and 4 give 5, and a kind with no rows gives 1.
                sal_firmalse firmaLSE = Data(tmp, art).LastOrDefault();
                if (firmaLSE == null)
                {
                    return 1;
                }
                else
                {
                    return firmaLSE.Sort + 1;
                }
            }
        }
    }
}
