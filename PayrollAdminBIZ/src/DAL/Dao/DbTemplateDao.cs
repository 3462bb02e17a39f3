/*
 * Template data access relying entirely on the inherited BaseDao<AdmDbTemplate2> implementation.
 */
using ADM.DAL.Mdo;
using Commons.DAL;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class DbTemplateDao : BaseDao<AdmDbTemplate2>, IDbTemplateDao
    {
    }
}
