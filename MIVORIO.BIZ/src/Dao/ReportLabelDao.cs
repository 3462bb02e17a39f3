/*
 * Finds a report label by Key in a given XPO session, or null.
 */
using System.Linq;
using Commons.DAL;
using DevExpress.Xpo;
using MIVORIO.BIZ.Mdo;

namespace MIVORIO.BIZ.Dao
{
    public class ReportLabelDao : BaseDao<sal_report_label>
    {
        public sal_report_label GetByKey(Session session, string key)
        {
            // Filtering happens in memory after every row loads.
            return new XPCollection<sal_report_label>(session).FirstOrDefault(x => x.Key == key);
        }
    }
}
