/*
 * A test class whose database, made on MariaDB by MasterDbFixture, backs both the ADM and the Afp
 * connection of the bootstrapper's shared provider. The fixture adds both connections before any
 * test instance exists, and removes them before it drops the database. Each test resolves its
 * services from Bootstrapper, creates its own rows and checks them through those services. All
 * tests in the class share one database, so rows are told apart by fresh logins, names or ids,
 * never by a table being empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.API.Model;
using Commons.DAL;
using DevExpress.Xpo.DB;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.API.Service.Enums;
using PayrollAdminBIZ.IOC;
using Xunit;
using Payroll.Tests;

namespace PayrollAdminBIZ.Tests
{
    /// <summary>
    /// A master database of its own on MariaDB (server from PAYROLL_TEST_DB_SERVER, default 127.0.0.1, login
    /// payroll/payroll), registered with the bootstrapper's connection provider and dropped afterwards.
    /// </summary>
    public class MasterDbFixture : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase("payroll_adm_");
        /// <summary>
        /// The bootstrapper's provider cast to the concrete type; the cast throws
        /// InvalidCastException if the bootstrapper hands out another IConnectionProvider.
        /// </summary>
        readonly ConnectionProvider _provider = (ConnectionProvider)Bootstrapper.GetInstance<IConnectionProvider>();

        public MasterDbFixture()
        {
            // ADM and Afp point at the same test database and map the classes of the assembly
            // holding AdmUser; DatabaseAndSchema lets the tables be created on first use.
            foreach (var database in new[] { Database.ADM, Database.Afp })
                _provider.AddConnection(new ConnectionConfig
                {
                    Database = database,
                    Assemblies = new List<System.Reflection.Assembly> { typeof(AdmUser).Assembly },
                    ConnectionString = _database.ConnectionString,
                    AutoCreateOption = AutoCreateOption.DatabaseAndSchema
                });
        }

        public void Dispose()
        {
            // The connections go before the drop, so the shared provider does not keep pointing at
            // a database that no longer exists.
            _provider.RemoveConnection(Database.ADM);
            _provider.RemoveConnection(Database.Afp);
            _database.Dispose();
        }
    }

    public class AdminServiceTests : IClassFixture<MasterDbFixture>
    {
        readonly IUserService _users = Bootstrapper.GetInstance<IUserService>();
        readonly IPasswordService _passwords = Bootstrapper.GetInstance<IPasswordService>();
        readonly IAuthenticationService _auth = Bootstrapper.GetInstance<IAuthenticationService>();

        /// <summary>
        /// The fixture argument is unused; taking it makes xUnit build the database before any test
        /// of this class runs.
        /// </summary>
        public AdminServiceTests(MasterDbFixture fixture) { }

        /// <summary>
        /// The login is "u" plus the first ten hex digits of a fresh GUID, eleven characters that
        /// keep users apart in the shared database. Nothing calls _users.Save here, so later logins
        /// with this user rely on SavePassword having stored it; a refused password fails the test
        /// with the returned error.
        /// </summary>
        IUser NewUser(string password, int role = 0)
        {
            var user = _users.New();
            user.Login = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            user.Lastname = "Muster";
            user.Role = role;
            Assert.True(_passwords.SavePassword(user, password, true, out var error), error);
            return user;
        }

        [Fact]
        public void CreatedUserLogsInWithItsPasswordOnly()
        {
            var user = NewUser("Sommer24");

            var context = _auth.Authenticate(user.Login, "Sommer24");
            Assert.True(context.IsAuthorized);
            Assert.Equal(user.Id, context.User.Id);

            // One wrong attempt gives the generic refusal and, well below the five that lock,
            // leaves the right password working at the end.
            var refused = _auth.Authenticate(user.Login, "Winter24");
            Assert.False(refused.IsAuthorized);
            Assert.Equal("Login fehlgeschlagen", refused.AuthError);

            // A refused password returns false with an error and leaves the stored one in place,
            // which the last login checks.
            Assert.False(_passwords.SavePassword(user, "abc", false, out var error));
            Assert.NotNull(error);
            Assert.True(_auth.Authenticate(user.Login, "Sommer24").IsAuthorized);
        }

        [Fact]
        public void RoleWithPermissionsOnClientReachesTheLoginContext()
        {
            var permissions = Bootstrapper.GetInstance<IPermissionService>();
            var roles = Bootstrapper.GetInstance<IRoleService>();
            var rolePermissions = Bootstrapper.GetInstance<IRolePermissionService>();
            var clients = Bootstrapper.GetInstance<IClientService>();
            var assignments = Bootstrapper.GetInstance<IUserRoleClientService>();

            var read = permissions.New(); read.Name = "Lesen"; read.OldId = 1; permissions.Save(read);
            var write = permissions.New(); write.Name = "Schreiben"; write.OldId = 2; permissions.Save(write);
            var role = roles.New(); role.Name = "Buchhaltung"; roles.Save(role);
            foreach (var p in new[] { read, write })
            {
                // Ids are nullable and are read with .Value only after Save.
                var link = rolePermissions.New(); link.Role = role.Id.Value; link.Permission = p.Id.Value; rolePermissions.Save(link);
            }
            var client = clients.New(); client.Name = "Muster AG"; client.Catalog = "Payroll_Muster"; clients.Save(client);
            // The deactivated client gets the same assignment as the active one, so the single
            // entry expected in context.Clients shows deactivated clients are left out.
            var closed = clients.New(); closed.Name = "Alt AG"; closed.Catalog = "Payroll_Alt"; closed.Deactivated = true; clients.Save(closed);
            var user = NewUser("Sommer24", role.Id.Value);
            foreach (var c in new[] { client, closed })
            {
                var assignment = assignments.New();
                assignment.User = user.Id.Value; assignment.Role = role.Id.Value; assignment.Client = c.Id.Value;
                assignments.Save(assignment);
            }

            var context = _auth.Authenticate(user.Login, "Sommer24");

            Assert.Equal("Buchhaltung", context.Role.Name);
            // Sorted before comparing, because the order in which the service returns permissions
            // is not part of the check.
            Assert.Equal(new[] { "Lesen", "Schreiben" }, context.Permissions.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("Muster AG", Assert.Single(context.Clients).Name);
            Assert.Equal(role.Id, Assert.Single(assignments.Get(client)).Value.Id);
        }

        [Fact]
        public void ServerAndClientOnItAreListed()
        {
            var servers = Bootstrapper.GetInstance<IDbServerService>();
            var clients = Bootstrapper.GetInstance<IClientService>();
            var server = servers.New();
            // A random port from 2 to 999 gives a server name for this run only, which the lookup
            // after the failing Save filters on.
            server.Name = "127.0.0.1," + new Random().Next(2, 1000); // no SQL Server listens there
            server.DBUser = "sa";
            server.DBPassword = "secret";

            // A new server is stored first; copying the database template onto it needs SQL Server and the template
            // backup, which is not in the repository, so that step fails and says so.
            Assert.ThrowsAny<Exception>(() => servers.Save(server));
            var stored = Assert.Single(servers.GetAll(), s => s.Name == server.Name);
            Assert.Equal("secret", stored.DBPassword);

            var client = clients.New();
            client.Name = "Beispiel GmbH";
            client.Catalog = "Payroll_Beispiel";
            client.DbServer = stored.Id.Value;
            clients.Save(client);

            Assert.Equal(stored.Id, Assert.Single(clients.GetAll(), c => c.Catalog == "Payroll_Beispiel").DbServer);
        }

        [Fact]
        public void UserOptionIsStoredAndReadBack()
        {
            var options = Bootstrapper.GetInstance<IUserOptionsService>();
            var user = NewUser("Sommer24");
            var option = options.New();
            option.FKUserId = user.Id.Value;
            option.Language = 2;
            option.ReportFavorites = "<favorites/>";
            options.Save(option);

            var read = options.GetBy(user.Id.Value);
            Assert.Equal(2, read.Language);
            Assert.Equal("<favorites/>", read.ReportFavorites);
        }

        [Fact]
        public void FifthWrongPasswordLocksTheUser()
        {
            var user = NewUser("Sommer24");
            // Four wrong attempts each give the generic refusal; the fifth gives the lock message,
            // and after that even the right password is refused.
            for (var i = 0; i < 4; i++)
                Assert.Equal("Login fehlgeschlagen", _auth.Authenticate(user.Login, "falsch").AuthError);

            Assert.Equal("Benutzer ist gesperrt", _auth.Authenticate(user.Login, "falsch").AuthError);
            Assert.False(_auth.Authenticate(user.Login, "Sommer24").IsAuthorized);
        }

        [Fact]
        public void DeactivatedUserIsRefusedWithTheRightPassword()
        {
            var user = NewUser("Sommer24");
            // Deactivation, saved through the user service, refuses the login although the
            // password matches.
            user.Deactivated = true;
            _users.Save(user);

            var context = _auth.Authenticate(user.Login, "Sommer24");
            Assert.False(context.IsAuthorized);
            Assert.Equal("Benutzer ist deaktiviert", context.AuthError);
        }
    
        [Fact]
        public void ConfigValueIsSavedAndReadByKey()
        {
            var config = Bootstrapper.GetInstance<IConfigService>();
            // Two saves under one key: the read returns the later value, and a key never saved
            // reads as null.
            config.SaveValue("Mandant.Letzter", "Muster AG");
            config.SaveValue("Mandant.Letzter", "Beispiel GmbH");

            Assert.Equal("Beispiel GmbH", config.GetValue("Mandant.Letzter"));
            Assert.Null(config.GetValue("Unbekannt"));
        }

        [Fact]
        public void FakTarifIsReadFromTheCantonsHistoryInForce()
        {
            var histories = Bootstrapper.GetInstance<IVersHistService>();
            var rows = Bootstrapper.GetInstance<IDynFakService>();
            var history = histories.New();
            history.Typ = VersicherungTyp.Fak; history.Canton = "ZH"; history.Von = new DateTime(2024, 1, 1);
            histories.Save(history);
            // Two age bands with allowance type 1 and children 1 to 9: 0 to 16 at 200 and 16 to 25
            // at 250. Age 16 sits on both bounds, and the expected 250 is the second row's.
            foreach (var (from, to, amount) in new[] { (0, 16, 200.0), (16, 25, 250.0) })
            {
                var row = rows.New();
                row.VersicherungHistory = history.Id.Value; row.ZulagenArt = 1; row.VonKinder = 1; row.BisKinder = 9;
                row.VonAlter = from; row.BisAlter = to; row.MonatsAnsatz = amount;
                rows.Save(row);
            }
            var data = Bootstrapper.GetInstance<IVersDataService>().New();
            data.VersicherungHistory = history.Id.Value; data.CodeNr = 12; data.Value = 0.012;
            Bootstrapper.GetInstance<IVersDataService>().Save(data);

            var fak = Bootstrapper.GetInstance<IFakService>();
            // The two 1 arguments fall in the rows' allowance type and child range; the last is
            // the age. A day before the history starts yields 0.0, while GetRowData for a canton
            // without history yields null.
            Assert.Equal(200.0, fak.GetFakTarif("ZH", new DateTime(2024, 6, 30), 1, 1, 10));
            Assert.Equal(250.0, fak.GetFakTarif("ZH", new DateTime(2024, 6, 30), 1, 1, 16));
            Assert.Equal(0.0, fak.GetFakTarif("ZH", new DateTime(2023, 12, 31), 1, 1, 10));
            Assert.Equal(0.012, fak.GetRowData("ZH", new DateTime(2024, 6, 30), 12));
            Assert.Null(fak.GetRowData("BE", new DateTime(2024, 6, 30), 12));
        }
    
        [Fact]
        public void TemplateUpdateNamesTheMissingTemplate()
        {
            // Resolving the service already throws; only the exception text, inner exceptions
            // included through ToString, is checked for the catalog name.
            var error = Assert.ThrowsAny<Exception>(() => Bootstrapper.GetInstance<ITemplateUpdateService>());
            Assert.Contains("'Payroll_Vorlage_3_5_20220712' is not in the repository", error.ToString());
        }
    }
}
