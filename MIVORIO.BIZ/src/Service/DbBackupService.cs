/*
 * Backs up the current session's client database by finding its server and passing the work to the
 * client service. The full-path overload splits its argument and calls the two-argument overload.
 * That overload reads the client and server names from SessionManager.Current, so a session with
 * credentials must exist first.
 */
using Commons.API.Model;
using Commons.API.Service;
using Commons.Exceptions;
using NLog;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using PayrollAdminBIZ.IOC;
using StructureMap;
using System.IO;
using System.Linq;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class DbBackupService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IClientService _clientService = Bootstrapper.GetInstance<IClientService>();
        private readonly IDbServerService _serverService = Bootstrapper.GetInstance<IDbServerService>();

        public void DoBackup(string path, string filename)
        {
            Logger.Debug("Creating backup in " + path + "\\" + filename);

            // The server is matched by name only, and the first match wins; if none matches, a
            // ManagedException is thrown.
            var server = _serverService.GetAll().FirstOrDefault(x => x.Name == SessionManager.Current.Credentials.Client.DBServer.Name);

            if (server == null)
                throw new ManagedException("No Server found with name " + SessionManager.Current.Credentials.Client.DBServer.Name);

            // Builds a new model holding only the name, the catalog and the server's Id cast to
            // int, which is all Backup receives.
            var client = new PayrollAdminBIZ.BIZ.Model.Client
                         {
                             Name = SessionManager.Current.Credentials.Client.Name,
                             Catalog = SessionManager.Current.Credentials.Client.Catalog,
                             DbServer = (int)server.Id
                         };
            _clientService.Backup(client, path, filename);

            Logger.Debug("Backup done");
        }

        public void DoBackup(string fullpath)
        {
            // For C:\b\db.bak this gives C:\b as the directory and db.bak as the file name.
            var path = Path.GetDirectoryName(fullpath);
            var filename = Path.GetFileName(fullpath);
            DoBackup(path, filename);
        }
    }
}
