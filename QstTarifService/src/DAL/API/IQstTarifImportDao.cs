/*
 * Import-record dao contract adding the list of years and all imports of one year, both used by
 * GetLastUpdates.
 */
using Commons.API.DAL;
using DevExpress.Xpo;
using ADM.DAL.Mdo;
using System.Collections.Generic;

namespace QstTarifService.DAL.API
{
    interface IQstTarifImportDao : IDao<AdmQstTarifImport>
    {
        List<int> GetYears(Session session);
        List<AdmQstTarifImport> GetAll(Session session, int year);
    }
}
