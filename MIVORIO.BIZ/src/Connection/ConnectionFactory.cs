/*
 * Holds one process-wide XPO database setup in static fields. Build turns a client's server
 * settings into a SQL Server connection string, wraps the connection in an XPO data layer and
 * installs that layer and a shared Session as the XpoDefault defaults. GetSession and GetUoW then
 * hand out fresh sessions on the same layer, and return null until Build has run or after Dispose.
 * Dispose releases the session, data layer and connection in that order and clears the XpoDefault
 * defaults.
 */
using NLog;
using DevExpress.Xpo.DB;
using System.Data.SqlClient;
using System.Data;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Connection
{
    public class ConnectionFactory
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private static SqlConnection _connection;
        private static MSSqlConnectionProvider _connectionProvider;
        private static IDataLayer _dataLayer;
        private static Session _session;
        private static string _connString;

        public static void Build(MIVORIO.BIZ.Model.Xml.Client client)
        {
            Logger.Info("Setting up connection ");
            Logger.Info("to " + client.Catalog + "@" + client.DBServer.Name);

            var csb = new SqlConnectionStringBuilder
            {
                InitialCatalog = client.Catalog, DataSource = client.DBServer.Name,
                IntegratedSecurity = client.DBServer.IntegratedSecurity, UserID = client.DBServer.DBUser,
                Password = client.DBServer.DBPassword
            };

            _connString = csb.ConnectionString;

            _connection = new SqlConnection(_connString);


            // SchemaAlreadyExists makes XPO use the existing tables and never create or alter
            // schema. The provider serves here only to supply the connection that GetDataLayer
            // wraps.
            _connectionProvider =
                new MSSqlConnectionProvider(_connection, AutoCreateOption.SchemaAlreadyExists);
            _dataLayer = DevExpress.Xpo.XpoDefault.GetDataLayer(_connectionProvider.Connection,
                AutoCreateOption.SchemaAlreadyExists);
            // Installing the layer and session as XpoDefault values makes them the targets of code
            // that relies on XPO defaults, such as DBHelper's calls through XpoDefault.Session.
            DevExpress.Xpo.XpoDefault.DataLayer = _dataLayer;
            _session = new Session(DevExpress.Xpo.XpoDefault.DataLayer);

            DevExpress.Xpo.XpoDefault.Session = _session;

            Logger.Info("Connection established");
        }

        public static Session GetSession()
        {
            // Each call returns a new Session that the caller owns and disposes. A null result
            // means Build has not run or Dispose has cleared the layer.
            if (_dataLayer != null) return new Session(_dataLayer);
            return null;
        }

        public static UnitOfWork GetUoW()
        {
            if (_dataLayer != null) return new UnitOfWork(_dataLayer);
            return null;
        }

        public static string GetConnectionString()
        {
            return _connString;
        }

        /// <summary>
        /// Tears down in dependency order, because sessions use the data layer and the data layer
        /// uses the connection. DropIdentityMap discards cached objects before disconnecting. Every
        /// field ends up null, so a second call does nothing.
        /// </summary>
        public static void Dispose()
        {
            if (_session != null)
            {
                _session.DropIdentityMap();
                _session.Disconnect();
                _session.Dispose();
            }

            _session = null;
            DevExpress.Xpo.XpoDefault.Session = null;

            if (_dataLayer != null)
            {
                _dataLayer.Dispose();
            }

            _dataLayer = null;
            DevExpress.Xpo.XpoDefault.DataLayer = null;

            if (_connection != null)
            {
                _connection.Dispose();
            }

            _connection = null;
            _connectionProvider = null;
        }


        /// <summary>
        /// Reads through the current default session rather than _connection, so it reflects
        /// whatever session XpoDefault holds at the time of the call.
        /// </summary>
        public static IDbConnection Connection => DevExpress.Xpo.XpoDefault.Session.Connection;
    }
}
