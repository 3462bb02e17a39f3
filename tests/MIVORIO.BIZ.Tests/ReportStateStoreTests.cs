/*
 * Checks the report state store. Saving twice for the same employee and run overwrites the first
 * record, and the publishing statuses of two employees on one channel stay apart. Tables are
 * created through XPO's global data layer, and the factory connection is built on top. Tests read
 * results through new Sessions on the global layer. Dispose tears down in reverse order: factory
 * connection, XPO globals, then the database.
 */
using System;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Service;
using Payroll.Model.Impl;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The stored report of an employee and payroll run through <see cref="IReportStateStoreService"/> as
    /// <see cref="Bootstrapper"/> hands it out, over the connection the host builds, on MariaDB in a database of the
    /// test's own.
    /// </summary>
    public class ReportStateStoreTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public ReportStateStoreTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            // The host's connection creates no tables: they are made here as the data layer above maps them.
            _ = new XPCollection<sal_publishing>().Count + new XPCollection<sal_publishing_data>().Count + new XPCollection<sal_publishing_status>().Count;
            ConnectionFactory.Build(new Model.Xml.Client
            {
                Catalog = _database.Name,
                DBServer = new Model.Xml.Server { Name = TestDatabase.Server, DBUser = "payroll", DBPassword = "payroll" }
            });
        }

        public void Dispose()
        {
            ConnectionFactory.Dispose();
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void SecondSaveOfARunReportReplacesTheFirstInTheSameRecords()
        {
            var store = Bootstrapper.GetInstance<IReportStateStoreService>();
            // Run 3 is the report period. The publishing row below is expected to carry this 3 as
            // FkLohnlauf.
            var run = new SalarySheetReportPeriod(3);

            store.Save(new ReportState { EmployeeId = 7, ReportPeriod = run, ReportData = new byte[] { 1, 2 } });
            // A second save for employee 7 and run 3, with new data and an error text.
            store.Save(new ReportState { EmployeeId = 7, ReportPeriod = run, ReportData = new byte[] { 3 }, Error = "Adresse fehlt" });

            // Get returns the data and error of the second save. An employee with no saved state
            // gives null.
            var state = store.Get(7, run);
            Assert.Equal(new byte[] { 3 }, state.ReportData);
            Assert.Equal("Adresse fehlt", state.Error);
            Assert.Null(store.Get(8, run));
            var session = new Session();
            // Still one publishing row for the run and one data row, so the second save updated
            // them rather than adding rows.
            Assert.Equal(3, new XPCollection<sal_publishing>(session).Single().FkLohnlauf);
            Assert.Single(new XPCollection<sal_publishing_data>(session));
        }

        [Fact]
        public void StatusOfASecondEmployeeOnTheSameChannelKeepsTheFirstEmployeesStatus()
        {
            var store = Bootstrapper.GetInstance<IReportStateStoreService>();
            var run = new SalarySheetReportPeriod(3);
            store.Save(new ReportState { EmployeeId = 7, ReportPeriod = run, ReportData = new byte[] { 1 } });
            store.Save(new ReportState { EmployeeId = 8, ReportPeriod = run, ReportData = new byte[] { 2 } });

            // The state carries only the run. The third argument, the employee key, selects the
            // data row the status belongs to.
            store.SavePublishingStatus(new ReportState { ReportPeriod = run }, LinkServiceType.SMTPService, 7, true, null);
            store.SavePublishingStatus(new ReportState { ReportPeriod = run }, LinkServiceType.SMTPService, 8, false, "Adresse fehlt");

            // Both statuses exist, each under its own employee, so the second one did not
            // overwrite the first although channel and run match.
            Assert.Equal(new[] { (7, true), (8, false) },
                new XPCollection<sal_publishing_status>(new Session()).Select(x => (x.FkPublishingData.FkMitarbeiter, x.Published)).OrderBy(x => x.Item1));
        }
    }
}
