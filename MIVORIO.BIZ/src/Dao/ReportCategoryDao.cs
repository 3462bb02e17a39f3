/*
 * Loads report categories, either as persistent objects in the caller's session or as
 * ReportCategoryModel objects built inside a short-lived session.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class ReportCategoryDao
    {
        public List<sal_repcategory> GetReportCategories(Session session)
        {
            return new XPCollection<sal_repcategory>(session).ToList();
        }

        public ReportCategoryModel ById(int id)
        {
            using (var session = new Session())
            {
                // The model is built before the session is disposed; if the id does not exist, it
                // receives null.
                return new ReportCategoryModel(session.GetObjectByKey<sal_repcategory>(id));
            }
        }

        public List<ReportCategoryModel> GetReportCategories()
        {
            using (var session = new Session())
            {
                // All categories are loaded, wrapped and sorted in memory by Type.
                return new XPCollection<sal_repcategory>(session)
                    .ToList()
                    .ConvertAll(x => new ReportCategoryModel(x))
                    .OrderBy(x => x.Type)
                    .ToList();
            }
        }
    }
}
