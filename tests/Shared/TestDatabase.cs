// Linked into each test project that needs MariaDB: the server from PAYROLL_TEST_DB_SERVER (default 127.0.0.1,
// login payroll/payroll), a database of the test's own, and its drop afterwards.
using System;
using System.Data.SqlClient;
using MySqlConnector;

namespace Payroll.Tests
{
    internal sealed class TestDatabase : IDisposable
    {
        public static readonly string Server = Environment.GetEnvironmentVariable("PAYROLL_TEST_DB_SERVER") ?? "127.0.0.1";

        public TestDatabase(string prefix = "payroll_test_")
        {
            Name = prefix + Guid.NewGuid().ToString("N");
        }

        public string Name { get; }

        /// <summary>The SQL Server connection string that the code builds, pointing at this database.</summary>
        public string ConnectionString => new SqlConnectionStringBuilder
        {
            DataSource = Server, InitialCatalog = Name, UserID = "payroll", Password = "payroll"
        }.ConnectionString;

        /// <summary>Runs a SQL file copied beside the tests (e.g. a stored procedure the code calls) in this database.</summary>
        public void RunScript(string fileName) => Execute(System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName)), Name);

        /// <summary>Drops the database and closes the idle pooled connections, so the server's connection limit holds.</summary>
        public void Dispose()
        {
            Execute($"DROP DATABASE IF EXISTS `{Name}`", null);
            MySqlConnection.ClearAllPools();
        }

        static void Execute(string sql, string database)
        {
            using (var connection = new MySqlConnection($"Server={Server};Database={database};User ID=payroll;Password=payroll"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
