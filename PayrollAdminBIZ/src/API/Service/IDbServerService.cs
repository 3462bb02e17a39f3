/*
 * Database server records, plus updating the templates on one server.
 */
using Commons.API.Model;
using Commons.API.Service;

namespace PayrollAdminBIZ.API.Service
{
    public interface IDbServerService : IModelService<IDbServer>
    {
        void UpdateTemplates(IDbServer server);
    }
}
