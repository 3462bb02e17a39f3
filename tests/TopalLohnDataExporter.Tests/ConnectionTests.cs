using System;
using TopalLohnDataExporter.Connections;
using Payroll.Tests;
using Xunit;

// The connection is process-wide (ConnectionFactory, XpoDefault), so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TopalLohnDataExporter.Tests
{
    /// <summary>
    /// The window's Check: the login goes through the payroll data layer to MariaDB (server from
    /// PAYROLL_TEST_DB_SERVER, default 127.0.0.1, login payroll/payroll).
    /// </summary>
    public class ConnectionTests
    {

        [Fact]
        public void WrongPasswordFailsWithTheServersMessage()
        {
            var login = new DbConnection { ServerName = TestDatabase.Server, Catalog = "mysql", DBUser = "payroll", DBPassword = "wrong" };

            Assert.False(ConnectionService.VerifyConnection(login, out var msg));
            Assert.Contains("payroll", msg);
        }
    }
}
