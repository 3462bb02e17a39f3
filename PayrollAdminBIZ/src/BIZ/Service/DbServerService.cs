/*
 * Manages stored database server entries and runs maintenance against the servers they describe.
 * Entries convert between the data-layer record and the model in MdoToModel and ModelToMdo, with
 * the password held as UTF-8 bytes on the record side. Saving a server that had no Id also copies
 * templates onto it. A scratch database PayrollTmp is created, given one table, filled with one
 * template row and passed to a resource script, and a drop is then attempted whatever the outcome.
 * Every SQL step opens its own connection from the server's connection string.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ADM.DAL;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.API.Model;
using Commons.API.Service;
using Commons.Service;
using NLog;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using PayrollAdminBIZ.DAL.API;
using PayrollAdminBIZ.Properties;
using Config = PayrollAdminBIZ.API.Config;
using System;

namespace PayrollAdminBIZ.BIZ.Service
{
    class DbServerService : BaseModelService<AdmDbserver, IDbServer>, IDbServerService
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        public DbServerService(IConnectionProvider provider, IDbServerDao dao) : base(provider, dao)
        {
        }

        /// <summary>
        /// A null record leaves the model unchanged, and a null stored password keeps whatever
        /// DBPassword the model already had instead of clearing it.
        /// </summary>
        public override void MdoToModel(AdmDbserver mdo, IDbServer model)
        {
            if (mdo is null) return;
            base.MdoToModel(mdo, model);

            model.DBUser = mdo.User;
            if (mdo.Pwd != null) model.DBPassword = Encoding.UTF8.GetString(mdo.Pwd);
            model.IntegratedSecurity = mdo.IntegratedSecurity;
            model.Name = mdo.Name;
        }

        public override void ModelToMdo(IDbServer model, AdmDbserver mdo)
        {
            if (model is null) return;
            base.ModelToMdo(model, mdo);

            mdo.User = model.DBUser;
            // A blank or whitespace password leaves the record's stored bytes as they were, so
            // saving a model without re-entering the password keeps the old one.
            if (!string.IsNullOrWhiteSpace(model.DBPassword))
                mdo.Pwd = Encoding.UTF8.GetBytes(model.DBPassword);
            mdo.IntegratedSecurity = model.IntegratedSecurity;
            mdo.Name = model.Name;
        }

        protected IDbServerDao GetDao()
        {
            return (IDbServerDao) Dao;
        }

        public override IDbServer New() {
            return new DbServer();
        }

        /// <summary>
        /// Because new hides the base Get, a call through a base-class reference runs the base
        /// version without this log line. Reads here take their session from GetSession, while Save
        /// and Delete use GetCurrentSession.
        /// </summary>
        public new IDbServer Get(int key)
        {
            Logger.Debug($"Get  {typeof(IDbServer)} by Id:{key}");
            return GetModel(ConnectionProvider.GetSession(),key);
        }

        public new List<IDbServer> GetAll()
        {
            Logger.Debug($"Get all {typeof(IDbServer)}");
            return GetModels(ConnectionProvider.GetSession());
        }

        public new Task<IDbServer> GetAsync(int key, CancellationToken cancellationToken)
        {
            return GetModelAsync(ConnectionProvider.GetSession(),key, cancellationToken);
        }

        public new Task<List<IDbServer>> GetAllAsync(CancellationToken cancellationToken)
        {
            return GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);
        }

        public void Save(IDbServer server)
        {
            Logger.Debug($"Saving {typeof(IDbServer)} {server}");
            // Whether the server is new is read before the save call, so the template copy below
            // runs only for a server that had no Id when it was passed in, whatever the save then
            // does to Id.
            var wasNew = !server.Id.HasValue;
            Save(ConnectionProvider.GetCurrentSession(), server);

            // only new DBServer need the templates
            if (!wasNew)
                return;

            Logger.Debug($"Copying templates to {typeof(IDbServer)} {server}");
            // If this throws, the record is already saved, and UpdateTemplates can run the same
            // copy again.
            CopyTemplatesToServer(server);
            Logger.Debug($"Templates copied to {typeof(IDbServer)} {server}");
        }

        public void Delete(IDbServer server)
        {
            Logger.Debug($"Deleting {typeof(IDbServer)} {server}");
            Delete(ConnectionProvider.GetCurrentSession(), server);
        }

        public List<DatabaseSpaceUsage> GetDatabaseSpaceUsage(IDbServer server)
        {
            List<DatabaseSpaceUsage> result = new List<DatabaseSpaceUsage>();
            using (SqlConnection conn = new SqlConnection(server.ConnectionString))
            {

                conn.Open();
                SqlCommand command = conn.CreateCommand();
                // size counts 8 KB pages, so size*8/1024 gives whole megabytes per file: 1280
                // pages give 10 MB, and a 100-page file gives 0. The windowed SUM totals all files
                // of a database, and DISTINCT collapses the repeated rows to one per database.
                command.CommandText =
                    "SELECT DISTINCT(d.name) AS 'Database', SUM(m.size * 8 / 1024) OVER(PARTITION BY d.name) AS 'Usage', SERVERPROPERTY('productversion') as [version],  SERVERPROPERTY('edition') as  [edition] " +
                    "FROM sys.master_files m INNER JOIN sys.databases d ON d.database_id = m.database_id " +
                    " WHERE d.name like'Payroll%' ";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(new DatabaseSpaceUsage()
                        {
                            Database = Convert.ToString(reader["Database"]),
                            Edition = Convert.ToString(reader["edition"]),
                            Usage = Convert.ToDecimal(reader["Usage"]),
                            Version = Convert.ToString(reader["version"])
                    });
                    }
                }
            }
            // Largest databases come first, and the list is empty when no database name starts
            // with Payroll.
            return result.OrderByDescending(x => x.Usage).ToList();
        }

        public void UpdateTemplates(IDbServer server)
        {
            CopyTemplatesToServer(server);
        }

        /// <summary>
        /// The four steps must run in this order, since each needs what the one before built. A
        /// failure is logged and rethrown, and the finally block tries to drop PayrollTmp on
        /// success and failure alike.
        /// </summary>
        protected virtual void CopyTemplatesToServer(IDbServer server)
        {
            try
            {
                CreateTempDB(server.ConnectionString, "PayrollTmp");
                CreateTempSchema(server.ConnectionString, "PayrollTmp");
                InsertTemplates(server.ConnectionString, "PayrollTmp");
                ExportTemplatesToLocalServer(server.ConnectionString, "PayrollTmp");
            }
            catch (Exception ex)
            {
                Logger.Error($"Error copying templates tp local server {server.Name}:{ex.Message}");
                throw;
            }
            finally
            {
                DropDatabase(server.ConnectionString, "PayrollTmp");
            }
        }

        private void CreateTempDB(string connection, String dbName)
        {
            Logger.Debug($"Creating Tmp Database {dbName}");
            // Dropping a leftover PayrollTmp first keeps the CREATE below from failing when an
            // earlier run left the database in place.
            String sql = $"IF EXISTS(select * from sys.databases where name='{dbName}') BEGIN DROP DATABASE[{dbName}] END ";
            ExecuteSql(connection, sql);

            sql = Resources.db_kill_processes;
            ExecuteSql(connection, sql);
            sql = $"CREATE DATABASE {dbName} ";
            ExecuteSql(connection, sql);
            Logger.Debug($"Tmp Database {dbName} created");
        }

        private void CreateTempSchema(string connection, String dbName)
        {
            Logger.Debug($"Creating table adm_db_template2 on  {dbName}");
            // USE in the same batch makes the CREATE TABLE land in the scratch database. Ids start
            // at 1000, and md5 stays null because InsertTemplates supplies only name and content.
            String sql = $"USE [{dbName}] " +
                            "CREATE TABLE[dbo].[adm_db_template2](" +
                            "    [adm_db_template_id][int] IDENTITY(1000, 1) NOT FOR REPLICATION NOT NULL, " +
                            "  [name] [nvarchar] (max) NULL, " +
                            "  [content] [varbinary] (max) NULL, " +
                            "  [md5] [binary] (16)  " +
                            "  CONSTRAINT[PK_adm_db_template_id] PRIMARY KEY NONCLUSTERED ([adm_db_template_id] ASC)WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON[PRIMARY]) ON[PRIMARY] TEXTIMAGE_ON[PRIMARY]";
            ExecuteSql(connection, sql);
            Logger.Debug($"Tmp table adm_db_template2 on {dbName} created");
        }

        private void InsertTemplates(String connection, String dbName)
        {
            Logger.Debug($"Inserting templates");
            String sql = $"USE [{dbName}] " +
                         "INSERT INTO [dbo].[adm_db_template2] ( name, content) VALUES (@Name, @Content)";
            // only "Payroll_Leer" will be copied
            Logger.Debug($"Inserting template");
            // The whole template is one binary resource sent as a single parameter, so one row
            // named Payroll_Leer holds it complete.
            byte[] content = Resources.Payroll_Vorlage_3_5_20220712;
            ExecuteSqlWithParams(connection, sql, new List<SqlParameter>()
                {
                    new SqlParameter("@Name", System.Data.SqlDbType.VarChar){Value = "Payroll_Leer"},
                    new SqlParameter("@Content", System.Data.SqlDbType.Binary){Value = content}
                }
                );
            Logger.Debug($"Templates inserted");
        }

        private void ExportTemplatesToLocalServer(String connection, String dbName)
        {
            Logger.Debug($"Exporting templates to local server");
            // 'Ole Automation Procedures' is an advanced option, so 'show advanced options' must
            // be on and applied by RECONFIGURE before it can be set. These are server-wide
            // settings and stay changed after the method returns.
            String sql = "sp_configure 'show advanced options', 1";
            ExecuteSql(connection, sql);
            sql = "RECONFIGURE";
            ExecuteSql(connection, sql);
            sql = "sp_configure 'Ole Automation Procedures', 1";
            ExecuteSql(connection, sql);
            sql = "RECONFIGURE";
            ExecuteSql(connection, sql);

            // Every occurrence of Config.MasterDB.Database in the resource script is replaced with
            // dbName, so the script runs against the scratch database.
            sql = Resources.extract_backup_files.Replace(Config.MasterDB.Database, dbName);
            ExecuteSql(connection, sql);
            Logger.Debug($"Templates exported to local server");
        }

        private void DropDatabase(String connection, String dbName)
        {
            Logger.Debug($"Dropping tmp database {dbName}");
            // IF EXISTS makes the drop a no-op when the database is absent. SINGLE_USER WITH
            // ROLLBACK IMMEDIATE ends other sessions and rolls back their work, so open
            // connections cannot block the DROP.
            string sqlcmd = "IF EXISTS(select * from sys.databases where name = '" + dbName + "')" +
                            "\nBEGIN " +
                             "\nALTER DATABASE [" + dbName + "] SET MULTI_USER" +
                             "\nALTER DATABASE [" + dbName + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE" +
                             "\nDROP DATABASE [" + dbName + "]" +
                            "\nEND\n";
            try
            {
                ExecuteSql(connection, sqlcmd);
            }
            catch (System.Exception ex)
            {
                Logger.Error($"Error droppingDB :{dbName}: {ex.Message}");
                // This puts the database back to MULTI_USER if the drop failed after SINGLE_USER
                // took effect. An exception from this call is not caught and leaves the method.
                ExecuteSql(connection, $"ALTER DATABASE[{dbName}] SET MULTI_USER"); // just to be sure!
            }
            Logger.Debug($"Database {dbName} dropped)");
        }

        private void ExecuteSqlWithParams(string connectionString, string sql, List<SqlParameter> parameters)
        {
            Logger.Debug($"Executing sql: {sql}");
            // Each call opens and disposes its own connection, so statements share no session
            // state. That is why every script needing the scratch database carries its own USE.
            using (var connection = new SqlConnection(connectionString))
            {
                using (var cmd = new SqlCommand(sql, connection))
                {
                    connection.Open();
                    if (parameters != null)
                        cmd.Parameters.AddRange(parameters.ToArray());
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private void ExecuteSql(string connectionString, string sql)
        {
            ExecuteSqlWithParams(connectionString, sql, null);
        }
    }
}
