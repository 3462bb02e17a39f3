/*
 * Company records, plus a way to get the default company.
 */
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface ICompanyService : IModelService<ICompany>
    {
        ICompany GetDefault();
    }
}
