/*
 * Drives the client migration service against two test databases. The master is registered with
 * the admin connection provider and holds one version row. The client has an empty sal_version
 * table, three config keys, one locality and the other tables the suites read. ServiceForClientAt
 * writes the client's starting version and hands the service just that client, so each test picks
 * its own start. The tests check that a client below 6.42 is refused and how far a 6.42 client
 * gets and what changes on the way. They also check that later suites require a master no older
 * than suite 751 does.
 */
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
    /// A client database on MariaDB brought from 6.42 through the migration service, with the master database
    /// (a database of its own) at the newest master suite. The suites' SQL scripts are not in the repository, so
    /// a run goes as far as the first suite that needs one.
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
            version.Version = new System.Version(2, 6, 5, 0);
            versions.Save(version);

            // The client database becomes XPO's default data layer and session. ServiceForClientAt
            // and the tests' new Session() objects use it.
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_client.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                // sal_version is created by raw SQL with just two columns and left empty. Each
                // test inserts its own starting version.
                uow.ExecuteNonQuery("create table sal_version (DBVersion float(53), AppVersion varchar(50))");
                // Three config keys and a locality with kt "ZH" give the suites rows to work on.
                // The 6.42 test later expects that locality's fk_kanton set to Canton.ZH.
                new sal_config(uow) { sal_config_id = 1, Key = "firma.lohnblatt.pwd" }.Save();
                new sal_config(uow) { sal_config_id = 2, Key = "lohnlauf.backup.erstellen" }.Save();
                new sal_config(uow) { sal_config_id = 3, Key = "lohnlauf.backup.path" }.Save();
                new sal_ortschaften(uow) { key_plzortnr = 1, plz = "8000", ort = "Zürich", kt = "ZH", land = "CH" }.Save();
                // Loading these collections on the auto-creating layer makes XPO create their
                // tables without adding any rows.
                new XPCollection<sal_app_db_version>(uow).Load();
                new XPCollection<sal_app_mdb_version>(uow).Load();
                new XPCollection<sal_firmaLohnlaeufe>(uow).Load();
                uow.CommitChanges();
            }
            // The static master login and password are set to the same user the client connections
            // below use.
            MasterDB.Login = "payroll";
            MasterDB.PWD = "payroll";
        }

        public void Dispose()
        {
            // The XPO defaults are cleared before the databases they point at are dropped.
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _provider.RemoveConnection(Database.ADM);
            _client.Dispose();
            _master.Dispose();
        }

        Migration.MigrationService ServiceForClientAt(double version)
        {
            // The version goes in as a query parameter, for example 6.41 for the refusal test, as
            // the only row of the table.
            XpoDefault.Session.ExecuteQuery("insert into sal_version (DBVersion) values (@p0)", new QueryParameterCollection(new DevExpress.Data.Filtering.OperandValue(version)));
            var service = new Migration.MigrationService();
            // Initialize gets the server name and a list holding only this client, with the same
            // credentials as the master.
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

            // 6.41 is one step below the 6.42 the next test starts from. Check fails with a single
            // error naming the client database.
            Assert.False(service.Check());
            Assert.Contains(_client.Name, Assert.Single(service.Errors));
        }

        [Fact]
        public void ClientDatabaseRunsTheCodeSuitesAndStopsAtTheFirstSuiteWithoutItsScript()
        {
            var service = ServiceForClientAt(6.42);

            // The errors are joined into the assertion message, so a failed Check shows why.
            Assert.True(service.Check(), string.Join(Environment.NewLine, service.Errors));
            // The schema update is expected to fail with the script error for version 7.
            Assert.False(service.TryUpdatingSchema(out var schemaError));
            Assert.Contains("SQL script missing: Datenbank wird auf Version 7 aktualisiert", schemaError);
            // Every migration action is run and the results are flattened. Exactly one result
            // carries an error, the one for 6.45.
            var error = Assert.Single(service.GetMigrationActions().SelectMany(action => action.Action())).Error;
            Assert.Contains("SQL script missing: Datenbank wird auf Version 6.45 aktualisiert", error);

            using (var session = new Session())
            {
                // The version stops at 6.44: the suites for 6.43 and 6.44 ran, and the run halted
                // before 6.45.
                Assert.Equal(6.44, Convert.ToDouble(session.ExecuteScalar("select [DBVersion] from [sal_version]")));
                // These are what the two suites left behind: a new config key with value False,
                // the locality's canton filled in from kt, and one sal_app_db_version row per
                // suite run.
                Assert.Equal("False", new XPCollection<sal_config>(session).Single(x => x.Key == "qst.berechung.inactive.key").Value);
                Assert.Equal((int)Canton.ZH, new XPCollection<sal_ortschaften>(session).Single().fk_kanton);
                Assert.Equal(new[] { 6.43, 6.44 }, new XPCollection<sal_app_db_version>(session).Select(x => x.CdbVersion.Value).OrderBy(x => x));
            }
        }

        [Fact]
        public void SuitesAfter751AskForNoOlderMasterDatabase()
        {
            // Suite 751's MasterDBVersion is the floor that suites 800 and 801 must meet or
            // exceed.
            var required = new Migration.Suites.Client.Suites.TaskSuite751().MasterDBVersion;

            Assert.True(new Migration.Suites.Client.Suites.TaskSuite800().MasterDBVersion >= required);
            Assert.True(new Migration.Suites.Client.Suites.TaskSuite801().MasterDBVersion >= required);
        }
    }
}
