/*
 * Keeps one shared XPO data layer per Database key and hands out new sessions and units of work
 * built on it. AddConnection must run for a key before GetSession, GetUnitOfWork,
 * GetCurrentSession or GetConnectionString; otherwise GetDataLayer throws. Each data layer is
 * built from a ConnectionConfig: an SQL Server connection plus the persistent classes found in the
 * given assemblies. RemoveConnection and Dispose close and release layers, and CurrentUser is
 * shared state that GetCurrentSession passes into each new session.
 */
using Commons.API.DAL;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using NLog;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace Commons.DAL
{
    public class ConnectionConfig
    {
        public Database Database { get; set; }
        public List<Assembly> Assemblies { get; set; }
        public string ConnectionString { get; set; }
        /// <summary>
        /// Defaults to a mode where XPO expects the schema to exist and does not create it.
        /// </summary>
        public DevExpress.Xpo.DB.AutoCreateOption AutoCreateOption { get; set; } = DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists;
    }

    public class ConnectionProvider : IConnectionProvider, System.IDisposable
    {
        static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        static readonly System.Func<ConnectionConfig, IDataLayer> CreateDataLayer = config =>
        {
            Logger.Debug("Creating connection");
            var connection = new SqlConnection(config.ConnectionString);

            Logger.Debug("Creating connection provider..");
            var connectionProvider = new DevExpress.Xpo.DB.MSSqlConnectionProvider(connection, config.AutoCreateOption);

            var dictionary = new ReflectionDictionary();
            // Registers the persistent classes of the listed assemblies up front;
            // ThreadSafeDataLayer needs its dictionary filled before use.
            dictionary.GetDataStoreSchema(config.Assemblies);

            Logger.Debug("returning datalayer..");
            return new ThreadSafeDataLayer(dictionary, connectionProvider);
        };

        /// <summary>
        /// Shared by all threads that use this provider; each layer in it is owned here and
        /// released only by RemoveConnection or Dispose.
        /// </summary>
        readonly ConcurrentDictionary<Database, IDataLayer> _concurrentLayerDictionary = new ConcurrentDictionary<Database, IDataLayer>();

        public Commons.API.Model.IUser CurrentUser { get; set; }

        public void RemoveConnection(Database database)
        {
            Logger.Debug($"Removing data layer for {database}");
            if (_concurrentLayerDictionary.TryRemove(database, out var dataLayer))
            {
                dataLayer?.Connection?.Close();
                dataLayer?.Connection?.Dispose();
                dataLayer?.Dispose();
            }
            // CurrentUser is cleared even when no layer was registered for the database.
            CurrentUser = null;
        }

        public void AddConnection(ConnectionConfig config)
        {
            Logger.Debug($"Adding new data layer for {config.Database}");
            // A key already present is left as it is, so a second config for the same database is
            // ignored.
            if (_concurrentLayerDictionary.ContainsKey(config.Database))
                return;

            var dataLayer = CreateDataLayer(config);
            // The check above and this add are separate steps, so another thread may add the key
            // in between; the losing thread's new layer is then closed and disposed instead of
            // leaked.
            if (!_concurrentLayerDictionary.TryAdd(config.Database, dataLayer))
            {
                dataLayer?.Connection?.Close();
                dataLayer?.Connection?.Dispose();
                dataLayer?.Dispose();
            }
        }

        public virtual Session GetSession(Database database)
        {
            Logger.Debug($"Getting session for {database}");
            // Each call returns a new Session on the shared layer; the caller must dispose it.
            var session = new Session(GetDataLayer(database));
            Logger.Debug($"returning new session for {database}:{session}");
            return session;
        }

        public string GetConnectionString(Database database)
        {
            var dataLayer = GetDataLayer(database);

            // Reads the string from the MSSqlConnectionProvider when the layer is the thread-safe
            // kind built above, and otherwise from the layer's connection.
            if (dataLayer is ThreadSafeDataLayer ts)
                if (ts.ConnectionProvider is DevExpress.Xpo.DB.MSSqlConnectionProvider ms)
                    return ms.ConnectionString;

            return dataLayer.Connection.ConnectionString;
        }

        public virtual UnitOfWork GetUnitOfWork(Database database)
        {
            return new UnitOfWork(GetDataLayer(database));
        }

        public API.Service.ISession GetCurrentSession(Database database)
        {
            // Takes CurrentUser as it is at this call, together with a new UnitOfWork.
            return new Service.CurrentSession(GetUnitOfWork(database), CurrentUser);
        }

        protected virtual IDataLayer GetDataLayer(Database database)
        {
            Logger.Debug($"Getting DataLayer for {database}");
            if (_concurrentLayerDictionary.TryGetValue(database, out var dataLayer))
                return dataLayer;

            throw new System.Exception($"No database configuration found for {database}");
        }

        public void Dispose()
        {
            // Keys returns a snapshot, so layers added during the loop are not visited, though
            // Clear afterwards drops them.
            foreach (var database in _concurrentLayerDictionary.Keys)
                if (_concurrentLayerDictionary.TryGetValue(database, out var datalayer))
                {
                    datalayer.Connection?.Close();
                    datalayer.Connection?.Dispose();
                    datalayer.Dispose();
                }

            _concurrentLayerDictionary.Clear();
        }
    }
}
