/*
 * Queries the tariff rows of one year and canton through XPO LINQ, returning either their distinct
 * codes in ascending order or the full rows sorted for lookup.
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
    /// Tariff bands of one year and canton.
    /// </summary>
    class QstTarifDao : BaseDao<AdmQstTarif>, IQstTarifDao
    {
        public List<string> GetTarifCodesByKanton(Session session, int year, string kanton)
        {
            return new XPQuery<AdmQstTarif>(session)
                .Where(x => x.Year == year && x.Kanton == kanton)
                .Select(x => x.Qstcode)
                .Distinct()
                .OrderBy(x => x)
                .ToList();
        }

        public List<AdmQstTarif> GetTarifeByKanton(Session session, int year, string kanton)
        {
            // Sorting by code and then by Einkommenab puts each code's bands in ascending order of
            // income threshold.
            return new XPQuery<AdmQstTarif>(session)
                .Where(x => x.Year == year && x.Kanton == kanton)
                .OrderBy(x => x.Qstcode)
                .ThenBy(x => x.Einkommenab)
                .ToList();
        }
    }
}
