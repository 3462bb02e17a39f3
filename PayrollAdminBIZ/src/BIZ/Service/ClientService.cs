/*
 * Manages payroll client records and the SQL Server catalogs behind them. Records move between the
 * data-layer AdmClient and the IClient model through MdoToModel and ModelToMdo, while loading,
 * saving and deleting go through the base service and the injected DAO. Most methods that touch a
 * client's own database first resolve its DbServer id to an IDbServer and build a connection from
 * that server's name and credentials. On top of this sit backup and restore, reading the schema
 * version from sal_version, counting active employees with a fixed query, a write/read timing
 * test, and dropping the catalog on delete when hard delete is enabled.
 */
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.API.Model;
using Commons.API.Service;
using Commons.Service;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using PayrollAdminBIZ.DAL.API;
using PayrollAdminBIZ.Properties;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class ClientService : BaseModelService<AdmClient, IClient>, IClientService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Resolves a client's DbServer id to the server's name and credentials for every
        /// connection built in this class.
        /// </summary>
        private readonly IDbServerService _serverService;
        /// <summary>
        /// Lists the catalogs on a server and checks whether a catalog exists, before any
        /// per-client connection is opened.
        /// </summary>
        private readonly IConnectionService _connectionService;
        /// <summary>
        /// When true, Delete also drops the client's catalog after removing the record; set only
        /// through the constructor, where it defaults to false.
        /// </summary>
        private readonly bool _allowHardDelete;
        /// <summary>
        /// Counts joined employee/position rows of firm 1 whose position is active and covers the
        /// month of the firm's active payroll run, compared by year, then by month within the same
        /// year. For a run dated in month 3, an entry in month 3 of that year passes and one in
        /// month 4 does not, while an exit in month 3 still passes. An empty exit or
        /// austrittaufheben = 1 also passes. Only the latest sal_burstelle row by von is kept. Each
        /// scalar subquery must return at most one row, or SQL Server raises an error, which
        /// GetEmplActiveCount turns into -1.
        /// </summary>
        private string EmplActiveCountQuery = @"SELECT count(key_mitarbeiter)
		FROM   sal_mitarbeiter
       LEFT JOIN sal_xxmitarbeiterstelle
              ON sal_mitarbeiter.key_mitarbeiter =
                 sal_xxmitarbeiterstelle.fk_mitarbeiter
       LEFT JOIN sal_burstelle
              ON sal_burstelle.fk_stelle_key =
                 sal_xxmitarbeiterstelle.key_mastelle
       LEFT JOIN sal_bur
              ON sal_bur.bur_id = sal_burstelle.fk_bur
       LEFT JOIN sal_ortschaften
              ON sal_ortschaften.key_plzortnr = sal_bur.plzort_id
WHERE  sal_mitarbeiter.fk_firma = 1
		AND 
		( 
			sal_burstelle.burstell_id IS NULL
			OR sal_burstelle.burstell_id = 
			(
				SELECT TOP 1 burstell_id 
				FROM   sal_burstelle
				WHERE  fk_stelle_key =sal_xxmitarbeiterstelle.key_mastelle
				ORDER  BY sal_burstelle.von DESC
			)
		)
       AND ( Year(sal_xxmitarbeiterstelle.stelle_eintritt) < Year
	   (
			(
				SELECT sal_firmalohnlaeufe.abrechnungsdatum
				FROM sal_firmalohnlaeufe
					LEFT JOIN sal_firmalohnlaufjahr
					ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr
				WHERE
					sal_firmalohnlaeufe.aktiv = 1
					AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma
			)
		)
        OR 
		( 
			Month(sal_xxmitarbeiterstelle.stelle_eintritt) <= Month
			(
				(
					SELECT sal_firmalohnlaeufe.abrechnungsdatum
					FROM sal_firmalohnlaeufe
						LEFT JOIN sal_firmalohnlaufjahr
						ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr
					WHERE
						sal_firmalohnlaeufe.aktiv = 1
						AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma
				)
			)
			AND Year( sal_xxmitarbeiterstelle.stelle_eintritt) = Year
			(
				(
					SELECT sal_firmalohnlaeufe.abrechnungsdatum
					FROM sal_firmalohnlaeufe
						LEFT JOIN sal_firmalohnlaufjahr
							ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr
					WHERE
						sal_firmalohnlaeufe.aktiv = 1
						AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma
				)
			)
		)
	)
    AND 
	(
		( 
			sal_xxmitarbeiterstelle.stelle_austritt IS NULL
               OR sal_xxmitarbeiterstelle.austrittaufheben = 1 
		)
       OR Year(sal_xxmitarbeiterstelle.stelle_austritt) > Year
			(
				(
					SELECT sal_firmalohnlaeufe.abrechnungsdatum
					FROM sal_firmalohnlaeufe
					LEFT JOIN sal_firmalohnlaufjahr
						ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr
					WHERE
						sal_firmalohnlaeufe.aktiv = 1
						AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma
				)
			)
           OR 
			( 
				Month(sal_xxmitarbeiterstelle.stelle_austritt) >= Month
				(
					(
						SELECT sal_firmalohnlaeufe.abrechnungsdatum
                        FROM sal_firmalohnlaeufe
                        LEFT JOIN sal_firmalohnlaufjahr
                                ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr
                        WHERE 
                        sal_firmalohnlaeufe.aktiv = 1 
                        AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma
					)
				)
                AND Year(sal_xxmitarbeiterstelle.stelle_austritt) = Year
				(
					(
						SELECT sal_firmalohnlaeufe.abrechnungsdatum
						FROM sal_firmalohnlaeufe
						LEFT JOIN sal_firmalohnlaufjahr
							ON sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr
						WHERE
							sal_firmalohnlaeufe.aktiv = 1
							AND sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma
					)
				)
			)
		)
       AND ( sal_xxmitarbeiterstelle.stelle_aktiv = 1 ) ";

        public ClientService(IConnectionProvider provider, IDbServerService serverService, IConnectionService connectionService, IClientDao dao, bool hardDelete = false) : base(provider, dao)
        {
            _serverService = serverService;
            _connectionService = connectionService;
            _allowHardDelete = hardDelete;
        }

        /// <summary>
        /// Copies the record's fields onto the model after the base mapping, and a null record
        /// leaves the model untouched. Foreign keys such as FKDbserverId become the plain ids held
        /// by DbServer and the other model properties.
        /// </summary>
        public override void MdoToModel(AdmClient mdo, IClient model)
        {
            if (mdo == null) return;

            base.MdoToModel(mdo, model);
            model.Catalog = mdo.Catalog;
            model.Name = mdo.Name;
            model.DbServer = mdo.FKDbserverId;
            model.Verantwortlicher = mdo.FKVerantwortlicher;
            model.Stellvertreter = mdo.FKStellvertreter;
            model.Deactivated = mdo.Deactivated;
            model.Vorlage = mdo.Vorlage;
            model.CompanyId = mdo.FKCompany;
        }


        /// <summary>
        /// Mirrors MdoToModel field by field, and a null model leaves the record unchanged. Both
        /// methods must list the same fields, or a save-then-load round trip loses whichever one is
        /// missing.
        /// </summary>
        public override void ModelToMdo(IClient model, AdmClient mdo)
        {
            if (model == null) return;

            base.ModelToMdo(model, mdo);
            mdo.Catalog = model.Catalog;
            mdo.Name = model.Name;
            mdo.FKDbserverId = model.DbServer;
            mdo.FKStellvertreter = model.Stellvertreter;
            mdo.FKVerantwortlicher = model.Verantwortlicher;
            mdo.Deactivated = model.Deactivated;
            mdo.Vorlage = model.Vorlage;
            mdo.FKCompany = model.CompanyId;
        }


        public override IClient New() => new Client();

        /// <summary>
        /// Resolves the client's server from its DbServer id and hands both to SqlLocalBackup. The
        /// overload below does the same but also passes a name.
        /// </summary>
        public void Backup(IClient client, string localPath)
        {
            IDbServer server = _serverService.Get(client.DbServer);
            new SqlLocalBackup().DoLocalBackup(server, client, localPath);
        }

        public void Backup(IClient client, string localPath, string name)
        {
            IDbServer server = _serverService.Get(client.DbServer);
            new SqlLocalBackup().DoLocalBackup(server, client, localPath, name);
        }


        /// <summary>
        /// Dao is held as the base type, so the company queries need this cast. The constructor
        /// only ever passes an IClientDao to the base.
        /// </summary>
        protected IClientDao GetDao() => (IClientDao) Dao;


        #region Implementation of IClientService

        public IClient Get(int key)
        {
            Logger.Debug($"Get {typeof(IClient)} by Id:{key}");
            return this.GetModel(ConnectionProvider.GetSession(), key);
        }

        public List<IClient> GetAll()
        {
            Logger.Debug($"Get all  {typeof(IClient)}");
            return this.GetModels(ConnectionProvider.GetSession());
        }

        /// <summary>
        /// Save and Delete use GetCurrentSession, while the reads in this class use GetSession.
        /// </summary>
        public void Save(IClient client)
        {
            Logger.Debug($"Saving  {typeof(IClient)} {client}");
            this.Save(ConnectionProvider.GetCurrentSession(), client);
        }

        /// <summary>
        /// Dispatches to the Delete override further down, so with hard delete enabled this also
        /// drops the client's catalog.
        /// </summary>
        public void Delete(IClient client)
        {
            Logger.Debug($"Deleting  {typeof(IClient)} {client}");
            this.Delete(ConnectionProvider.GetCurrentSession(), client);
        }

        #endregion

        #region Implementation of IClientService

        public Task<IClient> GetAsync(int key, CancellationToken cancellationToken) => this.GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);

        public Task<List<IClient>> GetAllAsync(CancellationToken cancellationToken) => this.GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);

        /// <summary>
        /// Fetches the company's records from the DAO and maps each one through ToModel.
        /// </summary>
        public async Task<List<IClient>> GetByCompanyIdAsync(int companyId, CancellationToken cancellationToken) => (await GetDao()
            .GetAllForCompanyAsync(ConnectionProvider.GetSession(), companyId, cancellationToken)).ConvertAll(ToModel);

        /// <summary>
        /// Loads every client and returns the first whose Catalog matches exactly, using ordinal
        /// and case-sensitive comparison, or null if none does. Each call reads the whole client
        /// list.
        /// </summary>
        public IClient ByCatalogName(string catalog) => GetAll().FirstOrDefault(client => client.Catalog == catalog);

        #endregion


        #region Implementation of IClientService

        public Dictionary<IClient, double> GetDatabaseVersions(List<IClient> clients)
        {
            Dictionary<int, List<string>> existingDatabases = new Dictionary<int, List<string>>();
            // Catalog names are listed per server. A client is queried only when its catalog
            // exists on the server it points to.
            foreach (IDbServer dbserver in _serverService.GetAll().Where(x => x.Id != null))
                existingDatabases[dbserver.Id.Value] = _connectionService.GetDatabases(dbserver);

            Logger.Debug("Existing databases:" + string.Join(",", existingDatabases.Values.SelectMany(x => x)));
            // The result holds versions only for clients that pass the filter below. Other clients
            // are absent rather than given a placeholder value.
            Dictionary<IClient, double> clientToDbVersion = new Dictionary<IClient, double>(clients.Count);
            // A client whose DbServer id has no listed server fails TryGetValue and is skipped.
            // Add throws ArgumentException if the list holds an equal client twice. An error from
            // GetDatabaseVersion is not caught and ends the whole call.
            foreach (IClient client in clients.Where(client => existingDatabases.TryGetValue(client.DbServer, out var catalogs) && catalogs.Contains(client.Catalog)))
                clientToDbVersion.Add(client, GetDatabaseVersion(client));

            return clientToDbVersion;
        }


        /// <summary>
        /// Restores the client's catalog from a backup file, using the server's own connection
        /// string rather than one built for the catalog. The order matters: the resource script
        /// ends other sessions, single-user mode with rollback immediate keeps new ones out, and
        /// USE MASTER moves this connection off the target so RESTORE WITH REPLACE can overwrite
        /// it.
        /// </summary>
        public void Restore(IDbServer server, IClient client, string filePath)
        {
            using (SqlConnection conn = new SqlConnection(server.ConnectionString))
            {
                try
                {
                    Logger.Debug($"Restore client {client.Name} on {client.Catalog}@{server.Name}");
                    conn.Open();
                    new SqlCommand(Resources.db_kill_processes, conn).ExecuteNonQuery();
                    new SqlCommand("ALTER DATABASE[" + EscapeIdentifier(client.Catalog) + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE",
                        conn).ExecuteNonQuery();
                    using (SqlCommand restore = new SqlCommand(
                        "USE MASTER RESTORE DATABASE [" + EscapeIdentifier(client.Catalog) + "] FROM DISK=@path WITH REPLACE;",
                        conn))
                    {
                        // RESTORE FROM DISK reads the path on the SQL Server host, so it must name
                        // a file visible there. A null path is sent as an empty string.
                        restore.Parameters.AddWithValue("@path", filePath ?? string.Empty);
                        restore.ExecuteNonQuery();
                    }
                }
                finally
                {
                    // Runs even when the restore fails, so the database is not left in single-user
                    // mode. It reuses the open connection, so it is skipped if the connection never
                    // opened.
                    if (conn.State == System.Data.ConnectionState.Open)
                        new SqlCommand("ALTER DATABASE [" + EscapeIdentifier(client.Catalog) + "] SET MULTI_USER", conn).ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region Overrides of BaseModelService<IClient>

        /// <inheritdoc />
        public override void Delete(ISession session, IClient client)
        {
            // The record is deleted first and the catalog dropped afterwards. A failure while
            // dropping therefore surfaces after the record deletion has already been issued on the
            // session.
            base.Delete(session, client);
            if (_allowHardDelete)
                DropDatabase(client);
        }

        #endregion

        #region Implementation of IClientService

        /// <summary>
        /// Connects directly to the client's catalog, with a null user or password becoming an
        /// empty string, and reads DBVersion from sal_version. A missing server, catalog or table
        /// is not caught here.
        /// </summary>
        public double GetDatabaseVersion(IClient client)
        {
            IDbServer dbserver = _serverService.Get(client.DbServer);
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                DataSource = dbserver.Name,
                IntegratedSecurity = dbserver.IntegratedSecurity,
                UserID = dbserver.DBUser ?? string.Empty,
                Password = dbserver.DBPassword ?? string.Empty,
                InitialCatalog = client.Catalog
            };
            using (SqlConnection conn = new SqlConnection(builder.ConnectionString))
            {
                Logger.Debug("Getting version for database " + client.Catalog);
                conn.Open();
                using (SqlCommand command = new SqlCommand("select DBVersion from sal_version", conn))
                {
                    double version = Convert.ToDouble(command.ExecuteScalar());
                    Logger.Debug($"DBVersion on {client.Catalog}:{version}");
                    return version;
                }
            }
        }

        #endregion


        /// <summary>
        /// Connects without an initial catalog, so this session is not inside the database being
        /// dropped. It returns quietly when DataBaseExists reports the catalog gone, so a repeated
        /// hard delete does not fail at this step.
        /// </summary>
        private void DropDatabase(IClient client)
        {
            Logger.Debug("Start dropping database " + client.Catalog);
            IDbServer dbserver = _serverService.Get(client.DbServer);
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                DataSource = dbserver.Name,
                IntegratedSecurity = dbserver.IntegratedSecurity,
                UserID = dbserver.DBUser ?? string.Empty,
                Password = dbserver.DBPassword ?? string.Empty
            };

            if (!_connectionService.DataBaseExists(builder.ConnectionString, client.Catalog, out string _))
            {
                Logger.Debug("Database " + client.Catalog + "@" + dbserver.Name + " doesn't exists anymore");
                return;
            }

            using (SqlConnection conn = new SqlConnection(builder.ConnectionString))
            {
                conn.Open();

                Logger.Debug($"Dropping database {client}@{dbserver.Name}");
                // All three steps run in one batch. Single-user mode with rollback immediate ends
                // other sessions' work, USE master keeps this session off the catalog, and DROP
                // then removes it.
                using (SqlCommand cmd = new SqlCommand("alter database [" + EscapeIdentifier(client.Catalog) +
                                                       "] set single_user with rollback immediate;USE master; DROP DATABASE [" +
                                                       EscapeIdentifier(client.Catalog) + "]", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                Logger.Debug($"Database  {client}@{dbserver.Name} dropped");
            }
        }

        /// <summary>
        /// Doubles every ']' so the name stays inside bracket quoting; for example, a catalog named
        /// a]b becomes [a]]b]. A null name stays null and concatenates as nothing, giving [].
        /// </summary>
        private static string EscapeIdentifier(string name) => name?.Replace("]", "]]");

        /// <summary>
        /// Times one insert and one read of the given bytes in the client's catalog, both in
        /// milliseconds, between creating and deleting the test table. Each step opens its own
        /// connection, so the timings include connecting. The Stopwatch is restarted after the
        /// insert, so ReadTime excludes the write.
        /// </summary>
        public ReadWriteTime MeasurePerformance(IClient client, byte[] file)
        {
            IDbServer server = _serverService.Get(client.DbServer);
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                DataSource = server.Name,
                IntegratedSecurity = server.IntegratedSecurity,
                UserID = server.DBUser ?? string.Empty,
                Password = server.DBPassword ?? string.Empty,
                InitialCatalog = client.Catalog
            };

            var connection = builder.ConnectionString;
            CreateTmpTable(connection);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            InsertTemplate(connection, file);
            var writeTime = sw.ElapsedMilliseconds;
            sw.Restart();
            ReadTemplate(connection);
            var readTime = sw.ElapsedMilliseconds;
            DeleteTmpTable(connection);
            return new ReadWriteTime
            {
                WriteTime = writeTime,
                ReadTime = readTime
            };
        }

        /// <summary>
        /// Unlike GetDatabaseVersions, this pools catalog names from all servers, so a client is
        /// counted when its catalog exists on any server, not only its own. Clients whose count
        /// failed stay in the result with -1, while clients whose catalog is not found are left
        /// out.
        /// </summary>
        public Dictionary<IClient, int> GetEmplActiveCount(List<IClient> clients)
        {
            var existingDatabases = new List<string>();
            foreach (var dbserver in _serverService.GetAll().Where(x => x.Id != null))
                existingDatabases.AddRange(_connectionService.GetDatabases(dbserver));

            Logger.Debug("Existing databases:" + string.Join(",", existingDatabases));
            // Despite its name, this dictionary holds employee counts, not versions.
            var clientToDbVersion = new Dictionary<IClient, int>(clients.Count);
            foreach (var client in clients.Where(client => existingDatabases.Contains(client.Catalog)))
                clientToDbVersion.Add(client, GetEmplActiveCount(client));

            return clientToDbVersion;
        }

        public int GetSumOfActiveEmployeesByCompanyId(int companyId)
        {
            var eligibleClients = GetDao().GetAllForCompany(ConnectionProvider.GetSession(), companyId);
            var clients = new List<IClient>(eligibleClients.Count);
            clients.AddRange(eligibleClients.Select(ToModel));

            var result = GetEmplActiveCount(clients);
            // Clients that failed report -1, and that value is left out of this sum. For
            // example, counts 10, 5 and -1 give 15.
            return result.Values.Where(v => v >= 0).Sum();
        }

        /// <summary>
        /// Catches every exception, including a failed server lookup, logs it and returns -1.
        /// Callers must treat negative values as failures rather than counts.
        /// </summary>
        private int GetEmplActiveCount(IClient client)
        {
            Logger.Debug("Getting number of active employee  on " + client.Catalog);
            try
            {
                IDbServer dbserver = _serverService.Get(client.DbServer);
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
                {
                    DataSource = dbserver.Name,
                    IntegratedSecurity = dbserver.IntegratedSecurity,
                    UserID = dbserver.DBUser ?? string.Empty,
                    Password = dbserver.DBPassword ?? string.Empty,
                    InitialCatalog = client.Catalog
                };
                using (var conn = new SqlConnection(builder.ConnectionString))
                {
                    Logger.Debug("Getting active employee count for database " + client.Catalog);
                    conn.Open();
                    using (var command = new SqlCommand(EmplActiveCountQuery, conn))
                    {
                        // Convert.ToInt32 turns the COUNT result into the returned value; a count
                        // is never negative, so -1 stays reserved for failures.
                        int version = Convert.ToInt32(command.ExecuteScalar());
                        Logger.Debug($"active employee count on {client.Catalog}:{version}");
                        return version;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex,"Fehler beim aktive Mitarbeiter count holen:" + ex.Message);
                return -1;
            }
        }

        public void SetAbrechnungsdatum(IClient client, int date)
        {
            Logger.Debug($"Setting Abrechnungsdatum on {client.Catalog}:{date:dd.MM.yyyy}");
            IDbServer dbserver = _serverService.Get(client.DbServer);
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                DataSource = dbserver.Name,
                IntegratedSecurity = dbserver.IntegratedSecurity,
                UserID = dbserver.DBUser ?? string.Empty,
                Password = dbserver.DBPassword ?? string.Empty,
                InitialCatalog = client.Catalog
            };
            using (var conn = new SqlConnection(builder.ConnectionString))
            {
                Logger.Debug("Getting active employee count for database " + client.Catalog);
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.Parameters.AddWithValue("@Year", date);
                    command.CommandText = Resources.updateAbrechungsdatum;
                    command.ExecuteNonQuery();
                }
            }
            Logger.Debug("Abrechnungsdatum set on " + client.Catalog);
        }

        /// <summary>
        /// Runs the del_perf_table resource script on its own connection, after MeasurePerformance
        /// has taken both timings.
        /// </summary>
        private void DeleteTmpTable(string connection)
        {
            using (var conn = new SqlConnection(connection))
            {
                conn.Open();
                var command = conn.CreateCommand();
                command.CommandText = Resources.del_perf_table;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the create_perf_table resource script before timing starts. InsertTemplate and
        /// ReadTemplate both expect sal_performance_test to exist afterwards.
        /// </summary>
        private void CreateTmpTable(string connection)
        {
            using (var conn = new SqlConnection(connection))
            {
                conn.Open();
                var command = conn.CreateCommand();
                command.CommandText = Resources.create_perf_table;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts the whole byte array as one row of sal_performance_test. AddWithValue maps a
        /// byte[] to varbinary.
        /// </summary>
        private void InsertTemplate(string connection, byte[] file)
        {
            using (var conn = new SqlConnection(connection))
            {
                conn.Open();
                var command = conn.CreateCommand();
                command.CommandText = "INSERT INTO sal_performance_test (content) VALUES (@data)";
                command.Parameters.AddWithValue("data", file);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads back one row only to time the transfer, and the bytes are then discarded.
        /// </summary>
        private void ReadTemplate(string connection)
        {
            using (var conn = new SqlConnection(connection))
            {
                conn.Open();
                var command = conn.CreateCommand();
                command.CommandText = "SELECT TOP 1 content FROM sal_performance_test";
                // SequentialAccess streams the row, but casting reader["content"] still loads the
                // whole value, so the read time covers the full transfer. If the table is empty,
                // Read returns false and the indexer throws.
                using (var reader = command.ExecuteReader(System.Data.CommandBehavior.SequentialAccess))
                {
                    reader.Read();
                    var stream = (byte[])reader["content"];
                }
            }
        }
    }
}
