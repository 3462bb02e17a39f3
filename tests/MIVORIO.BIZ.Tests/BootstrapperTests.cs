using System;
using System.Data.SqlClient;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Mdo;
using MySqlConnector;
using Payroll.EmailService.API;
using Payroll.EmailService.TemplateEngine;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    public interface INothingRegistersThis { }

    /// <summary>
    /// The BIZ container as the code uses it; the DAO reads through XpoDefault against MariaDB (server from
    /// PAYROLL_TEST_DB_SERVER, default 127.0.0.1, login payroll/payroll), in a database of its own that is dropped
    /// afterwards.
    /// </summary>
    public class BootstrapperTests : IDisposable
    {
        static readonly string Server = Environment.GetEnvironmentVariable("PAYROLL_TEST_DB_SERVER") ?? "127.0.0.1";
        readonly string _database = "payroll_test_" + Guid.NewGuid().ToString("N");

        public BootstrapperTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(new SqlConnectionStringBuilder
            {
                DataSource = Server, InitialCatalog = _database, UserID = "payroll", Password = "payroll"
            }.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = null;
        }

        public void Dispose()
        {
            Bootstrapper.Dispose();
            XpoDefault.DataLayer = null;
            XpoDefault.Session = null;
            using (var connection = new MySqlConnection($"Server={Server};User ID=payroll;Password=payroll"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = $"DROP DATABASE IF EXISTS `{_database}`";
                    command.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void Hands_out_a_dao_that_reads_what_was_saved_and_the_services_of_the_part_registries()
        {
            int id;
            using (var uow = new UnitOfWork())
            {
                var category = new sal_repcategory(uow) { Bezeichnung0 = "Lohn", Type = 2 };
                uow.CommitChanges();
                id = category.SalRepcategoryId;
            }

            var model = Bootstrapper.GetInstance<ReportCategoryDao>().ById(id);

            Assert.Equal("Lohn", model.Bezeichnung0);
            Assert.Equal(2, model.Type);
            Assert.IsType<TemplateServiceProvider>(Bootstrapper.GetInstance<ITemplateServiceProvider>());
        }

        [Fact]
        public void Refuses_a_type_that_nothing_registers()
        {
            var error = Assert.Throws<Exception>(() => Bootstrapper.GetInstance<INothingRegistersThis>());

            Assert.Contains(nameof(INothingRegistersThis), error.Message);
        }
    }
}
