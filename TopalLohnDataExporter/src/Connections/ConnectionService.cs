/*
 * Turns the login the user entered into a client description and rebuilds the static
 * ConnectionFactory from it. Because the factory is static, each Connect call switches every later
 * user of ConnectionFactory to this database. VerifyConnection uses the same path and then opens
 * the connection, reporting any exception as a message instead of throwing it.
 */
using System;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model.Xml;

namespace TopalLohnDataExporter.Connections
{
    /// <summary>
    /// Connects the payroll data layer (ConnectionFactory) to the database the user entered.
    /// </summary>
    public class ConnectionService
    {
        private readonly DbConnection _dbConnection;

        public ConnectionService(DbConnection dbConnection)
        {
            _dbConnection = dbConnection;
        }

        /// <summary>
        /// Sets up the default data layer and session for this database.
        /// </summary>
        public void Connect()
        {
            // Dispose runs before every Build, so repeated calls, such as each Read of
            // TopalLohnDataProvider, rebuild the factory from the current login.
            ConnectionFactory.Dispose();
            ConnectionFactory.Build(new Client
            {
                Catalog = _dbConnection.Catalog,
                DBServer = new Server
                {
                    Name = _dbConnection.ServerName, IntegratedSecurity = _dbConnection.IntegratedSecurity,
                    DBUser = _dbConnection.DBUser, DBPassword = _dbConnection.DBPassword
                }
            });
        }

        /// <summary>
        /// Leaves ConnectionFactory built for the tested login even after the check, whether it
        /// succeeds or fails.
        /// </summary>
        public static bool VerifyConnection(DbConnection dbConnection, out string msg)
        {
            msg = null;
            try
            {
                new ConnectionService(dbConnection).Connect();
                var connection = ConnectionFactory.Connection;
                // Opening is what actually reaches the server, so wrong credentials or an unknown
                // catalog fail here and are reported through msg.
                if (connection.State != System.Data.ConnectionState.Open) connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
    }
}
