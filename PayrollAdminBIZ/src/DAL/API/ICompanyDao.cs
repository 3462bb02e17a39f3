/*
 * Company data access with only the generic IDao<AdmCompany> operations; nothing is added.
 */
using ADM.DAL.Mdo;
using Commons.API.DAL;

namespace PayrollAdminBIZ.DAL.API
{
    public interface ICompanyDao : IDao<AdmCompany>
    {
    }
}
