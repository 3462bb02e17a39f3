using System.Collections.Generic;
using Commons.API.Model;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    /// <summary>
    /// Looks at the databases present on a database server.
    /// </summary>
    public interface IConnectionService
    {
        List<string> GetDatabases(IDbServer server);
        bool DataBaseExists(string connectionString, string catalog, out string error);
    }
}
