/*
 * Reads, changes and re-reads the company options through Optionen. The constructor points XPO's
 * defaults at the test database, saves the standard company and installs Session1 as the current
 * session. Dispose undoes these steps in reverse.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model.Xml;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The company's options through <see cref="Optionen"/> as the Bootstrapper hands it out (as NotificationHandler
    /// takes it), on MariaDB in a database of the test's own.
    /// </summary>
    public class OptionenTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        /// <summary>
        /// A minimal IPayrollSession: no credentials or user, not logged in, and Firma fixed to the
        /// standard company key that the test expects in fk_firma.
        /// </summary>
        class Session1 : IPayrollSession
        {
            public Credentials Credentials => null;
            public ISessionUser LoggedInUser => null;
            public int Firma => MIVORIO.BIZ.Firma.STD_FIRMA_KEY;
            public bool IsLoggedIn => false;
        }

        public OptionenTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            new sal_firma(XpoDefault.Session) { key_firma = Firma.STD_FIRMA_KEY, bezeichnung = "Muster AG" }.Save();
            SessionManager.Current = new Session1();
        }

        public void Dispose()
        {
            SessionManager.Current = null;
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void OptionsAreCreatedOnFirstReadThenSavedAndReadBack()
        {
            var optionen = Bootstrapper.GetInstance<Optionen>();
            // No options row exists yet, so this first read is expected to create one for the
            // session's company.
            var options = optionen.DataStru();
            Assert.Equal(Firma.STD_FIRMA_KEY, options.fk_firma);

            var guid = Guid.NewGuid();
            options.NotifWarnDelay = 1500;
            options.TopalGUID = guid;
            optionen.Save(options);

            // A second instance from the bootstrapper reads the saved values back.
            var read = Bootstrapper.GetInstance<Optionen>().DataStru();
            Assert.Equal(1500, read.NotifWarnDelay);
            Assert.Equal(guid, read.TopalGUID);
        }
    }
}
