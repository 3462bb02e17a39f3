/*
 * Queries the SQL Server catalog view sys.databases. GetDatabases lists every database name on a
 * server, and DataBaseExists counts the databases with a given name. Each call opens its own
 * connection and disposes of it when done.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Commons.API.Model;
using PayrollAdminBIZ.API.Service;

namespace PayrollAdminBIZ.BIZ.Service
{
    /// <summary>
    /// Reads the database names of a server.
    /// </summary>
    internal class ConnectionService : IConnectionService
    {
        public List<string> GetDatabases(IDbServer server)
        {
            var result = new List<string>();
            using (var conn = new SqlConnection(server.ConnectionString))
            using (var command = new SqlCommand("SELECT name FROM sys.databases", conn))
            {
                // An SqlException here, for example from an unreachable server, is not caught and
                // goes to the caller.
                conn.Open();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(reader.GetString(0));
            }
            return result;
        }

        public bool DataBaseExists(string connectionString, string catalog, out string error)
        {
            error = null;
            try
            {
                using (var conn = new SqlConnection(connectionString))
                using (var command = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", conn))
                {
                    // The catalog is passed as a parameter, so a name that contains quotes is
                    // matched literally.
                    command.Parameters.AddWithValue("@name", catalog);
                    conn.Open();
                    // COUNT(*) comes back as an int: 0 gives false, and any match gives true.
                    return (int)command.ExecuteScalar() > 0;
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught, and it also yields false, so a caller must check
                // error to tell a missing database from a failed query.
                error = ex.Message;
                return false;
            }
        }
    }
}
