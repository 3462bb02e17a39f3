/*
 * Reads import headers through XPO LINQ: GetYears returns the distinct years present in ascending
 * order, and GetAll returns every header of one year with no ordering applied.
 */
using ADM.DAL.Mdo;
using Commons.DAL;
using DevExpress.Xpo;
using QstTarifService.DAL.API;
using System.Collections.Generic;
using System.Linq;

namespace QstTarifService.DAL.Dao
{
    /// <summary>
    /// Import headers by year.
    /// </summary>
    class QstTarifImportDao : BaseDao<AdmQstTarifImport>, IQstTarifImportDao
    {
        public List<int> GetYears(Session session)
        {
            return new XPQuery<AdmQstTarifImport>(session).Select(x => x.Year).Distinct().OrderBy(x => x).ToList();
        }

        public List<AdmQstTarifImport> GetAll(Session session, int year)
        {
            return new XPQuery<AdmQstTarifImport>(session).Where(x => x.Year == year).ToList();
        }
    }
}
