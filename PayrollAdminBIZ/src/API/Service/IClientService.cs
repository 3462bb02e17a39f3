/*
 * Client records, with backup of a client's database to a local path, optionally under a given
 * name, and lookup by catalog name.
 */
using Commons.API.Model;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IClientService : IModelService<IClient>
    {
        void Backup(IClient client, string localPath);
        void Backup(IClient client, string localPath, string name);
        IClient ByCatalogName(string catalog);
    }
}
