/*
 * Checks that the payslip owner password round-trips through the service. Before any save it is
 * empty. After a save it is stored under its config key in a form that differs from the plain
 * text, and it is returned in plain text. The constructor points XPO's global data layer and
 * session at a fresh test database and seeds one unrelated config row. Dispose clears both globals
 * before it drops the database.
 */
using System;
using System.Linq;
using Commons.API.Service;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The payslip password through <see cref="IFilePwdService"/> as <see cref="Bootstrapper"/> hands it out, kept in
    /// the configuration table on MariaDB in a database of the test's own.
    /// </summary>
    public class PayslipPasswordTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance for every test, so each test gets its own database, created
        /// here and dropped in Dispose.
        /// </summary>
        readonly TestDatabase _database = new TestDatabase();

        public PayslipPasswordTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            // A config row with another key, so the password lookup runs on a table that already
            // holds a row it must not pick.
            new sal_config(XpoDefault.Session) { sal_config_id = 1, Key = "firma.name", Value = "Muster AG" }.Save();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void PasswordIsStoredEncryptedAndReadBackInPlainText()
        {
            var service = Bootstrapper.GetInstance<IFilePwdService>();

            // Before any save the service hands back an empty string, not null.
            Assert.Equal(string.Empty, service.GetOwnerPwd());
            service.SaveOwnerPwd("Lohn-2026");

            // Read through a new Session so the value comes from the database and not from the
            // global session's cache. Trim lets a padded stored key still match.
            var stored = new XPCollection<sal_config>(new Session()).Single(c => c.Key.Trim() == "firma.lohnblatt.pwd").Value;
            Assert.NotEqual("Lohn-2026", stored);
            Assert.Equal("Lohn-2026", service.GetOwnerPwd());
        }
    }
}
