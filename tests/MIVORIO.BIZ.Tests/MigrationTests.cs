using System;
using System.Collections.Generic;
using System.Linq;
using ADM.DAL.Mdo;
using Commons;
using Commons.API.DAL;
using Commons.DAL;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.AppDbVersion;
using MIVORIO.BIZ.Model.Xml;
using Payroll.Tests;
using PayrollAdminBIZ.API.Config;
using PayrollAdminBIZ.API.Service;
using Xunit;
using AdminBootstrapper = PayrollAdminBIZ.IOC.Bootstrapper;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// A client database on MariaDB brought from 6.42 to the newest client suite of the build through the
    /// migration service, with the master version in a master database of its own.
    /// </summary>
    public class MigrationTests : IDisposable
    {
        readonly TestDatabase _master = new TestDatabase("payroll_adm_");
        readonly TestDatabase _client = new TestDatabase();
        readonly ConnectionProvider _provider = (ConnectionProvider)AdminBootstrapper.GetInstance<IConnectionProvider>();

        public MigrationTests()
        {
            _provider.AddConnection(new ConnectionConfig
            {
                Database = Database.ADM,
                Assemblies = new List<System.Reflection.Assembly> { typeof(AdmVersion).Assembly },
                ConnectionString = _master.ConnectionString,
                AutoCreateOption = AutoCreateOption.DatabaseAndSchema
            });
            var versions = AdminBootstrapper.GetInstance<IVersionService>();
            var version = versions.New();
            version.Version = new System.Version(2, 6);
            versions.Save(version);

            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_client.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                uow.ExecuteNonQuery("create table sal_version (DBVersion float(53), AppVersion varchar(50))");
                new sal_config(uow) { sal_config_id = 1, Key = "firma.lohnblatt.pwd" }.Save();
                new sal_config(uow) { sal_config_id = 2, Key = "lohnlauf.backup.erstellen" }.Save();
                new sal_config(uow) { sal_config_id = 3, Key = "lohnlauf.backup.path" }.Save();
                new sal_ortschaften(uow) { key_plzortnr = 1, plz = "8000", ort = "Zürich", kt = "ZH", land = "CH" }.Save();
                new XPCollection<sal_app_db_version>(uow).Load();
                new XPCollection<sal_app_mdb_version>(uow).Load();
                new XPCollection<sal_firmaLohnlaeufe>(uow).Load();
                uow.CommitChanges();
            }
            MasterDB.Login = "payroll";
            MasterDB.PWD = "payroll";
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _provider.RemoveConnection(Database.ADM);
            _client.Dispose();
            _master.Dispose();
        }

        Migration.MigrationService ServiceForClientAt(double version)
        {
            XpoDefault.Session.ExecuteQuery("insert into sal_version (DBVersion) values (@p0)", new QueryParameterCollection(new DevExpress.Data.Filtering.OperandValue(version)));
            var service = new Migration.MigrationService();
            service.Initialize(TestDatabase.Server, new List<Model.Xml.Client>
            {
                new Model.Xml.Client { Name = "Test", Catalog = _client.Name, DBServer = new Server { Name = TestDatabase.Server, DBUser = "payroll", DBPassword = "payroll" } }
            });
            return service;
        }

        [Fact]
        public void ClientBelowTheOldestSupportedVersionIsRefused()
        {
            var service = ServiceForClientAt(6.41);

            Assert.False(service.Check());
            Assert.Contains(_client.Name, Assert.Single(service.Errors));
        }

        [Fact]
        public void ClientDatabaseIsMigratedToTheNewestSuite()
        {
            var service = ServiceForClientAt(6.42);

            Assert.True(service.Check(), string.Join(Environment.NewLine, service.Errors));
            Assert.True(service.TryUpdatingSchema(out var schemaError), schemaError);
            var errors = service.GetMigrationActions().SelectMany(action => action.Action()).Select(log => log.Error).ToList();
            Assert.True(errors.Count == 0, string.Join(Environment.NewLine, errors));

            using (var session = new Session())
            {
                Assert.Equal(7.07, Convert.ToDouble(session.ExecuteScalar("select [DBVersion] from [sal_version]")));
                Assert.Equal("False", new XPCollection<sal_config>(session).Single(x => x.Key == "qst.berechung.inactive.key").Value);
                Assert.Equal((int)Canton.ZH, new XPCollection<sal_ortschaften>(session).Single().fk_kanton);
                Assert.Equal(new[] { 6.43, 6.44, 7.07 }, new XPCollection<sal_app_db_version>(session).Select(x => x.CdbVersion.Value).OrderBy(x => x));
            }
        }
    }
}
