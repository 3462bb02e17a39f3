/*
 * Logs a user in against a master database and asks for a company's licence. The constructor
 * registers the test database under both Database.ADM and Database.Afp with schema auto-creation.
 * Dispose clears the current session, removes both registrations and drops the database. One test
 * saves a password and checks that only the right one yields a logged-in session. The other links
 * a client's catalog to a company and reads that company's licence by the catalog.
 */
using System;
using System.Collections.Generic;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.DAL;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Model.Xml;
using MIVORIO.BIZ.Service;
using Payroll.LicenseService.Enums;
using Payroll.Tests;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.IOC;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// A master database of its own on MariaDB, registered with 012's connection provider and dropped afterwards.
    /// </summary>
    public class LoginAndLicenseTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase("payroll_adm_");
        readonly ConnectionProvider _provider = (ConnectionProvider)Bootstrapper.GetInstance<IConnectionProvider>();

        public LoginAndLicenseTests()
        {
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
            // The session is cleared first, because the login test leaves one set in
            // SessionManager.Current.
            SessionManager.Current = null;
            _provider.RemoveConnection(Database.ADM);
            _provider.RemoveConnection(Database.Afp);
            _database.Dispose();
        }

        [Fact]
        public void SessionStartsForTheRightPasswordOnly()
        {
            var user = Bootstrapper.GetInstance<IUserService>().New();
            // A random suffix of 10 hex characters after "u" gives an 11-character login that the
            // password and authentication calls below share.
            user.Login = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            user.Lastname = "Muster";
            // If saving fails, the error text from SavePassword becomes the assertion message.
            Assert.True(Bootstrapper.GetInstance<IPasswordService>().SavePassword(user, "Sommer24", true, out var error), error);
            var auth = Bootstrapper.GetInstance<IAuthenticationService>();

            // The wrong password must come back unauthorized before the right one is used to open
            // the session.
            Assert.False(auth.Authenticate(user.Login, "Winter24").IsAuthorized);

            SessionManager.NewSession(new Credentials { PayrollLogin = user.Login }, auth.Authenticate(user.Login, "Sommer24"));
            SessionManager.Current.LoggedInUser.UpdateUser();
            Assert.True(SessionManager.Current.IsLoggedIn);
            Assert.Equal(user.Id, SessionManager.Current.LoggedInUser.User.Id);
        }

        [Fact]
        public void LicenceOfAClientsCompanyIsRefused()
        {
            var companies = Bootstrapper.GetInstance<ICompanyService>();
            var clients = Bootstrapper.GetInstance<IClientService>();
            var company = companies.New(); company.Name = "Muster AG"; companies.Save(company);
            var client = clients.New(); client.Name = "Muster AG"; client.Catalog = "Payroll_Muster"; client.CompanyId = company.Id;
            clients.Save(client);

            // GetLicense returns the company it found for the catalog together with the result of
            // asking the licence service.
            var (licensed, result) = new LicenseService().GetLicense("Payroll_Muster");

            // The company is found through the client's catalog. It is marked NoClientLicense, and
            // the licence service is expected to be unreachable from the test.
            Assert.Equal(company.Id, licensed.Id);
            Assert.Equal(LicenseStatus.NoClientLicense, licensed.LicenseStatus);
            Assert.Equal(LicenseStatus.ServiceUnreachable, result.Status);
        }
    }
}
