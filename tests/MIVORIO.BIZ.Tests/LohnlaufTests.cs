/*
 * Seeds publishing rows for runs 7 and 8 through a temporary XPO data layer. It then builds the
 * host's connection to the same database and deletes run 7's reports through PublishingDao. Only
 * run 7 has publishing data and a status beneath it, so the test expects run 8's row to stay and
 * both child tables to end empty. Dispose tears down the host connection before dropping the
 * database.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using Payroll.Model.Impl;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// What deleting a payroll run does to its published reports (Lohnlauf.Delete hands the run's report period to
    /// PublishingDao), through the connection the host builds (<see cref="ConnectionFactory.Build"/>) against MariaDB.
    /// </summary>
    public class LohnlaufTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public LohnlaufTests()
        {
            // The seeding layer is disposed right after the commit. The test reads only through
            // ConnectionFactory's session.
            using (var layer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema))
            using (var uow = new UnitOfWork(layer))
            {
                // Run 7 gets the full chain: publishing, its data for employee 1, and a published
                // status on that data.
                var run7 = new sal_publishing(uow) { FkLohnlauf = 7, ReportType = (int)ReportLinkedServiceType.LLReports };
                var data = new sal_publishing_data(uow) { FkPublishing = run7, FkMitarbeiter = 1, Insertdate = DateTime.Now };
                new sal_publishing_status(uow) { FkPublishingData = data, Insertdate = DateTime.Now, Published = true };
                // Run 8 has the same report type but no children, so its survival shows the delete
                // is limited to run 7.
                new sal_publishing(uow) { FkLohnlauf = 8, ReportType = (int)ReportLinkedServiceType.LLReports };
                uow.CommitChanges();
            }
            ConnectionFactory.Build(new Model.Xml.Client
            {
                Catalog = _database.Name,
                DBServer = new Model.Xml.Server { Name = TestDatabase.Server, DBUser = "payroll", DBPassword = "payroll" }
            });
        }

        public void Dispose()
        {
            ConnectionFactory.Dispose();
            _database.Dispose();
        }

        [Fact]
        public void DeletingARunsReportsRemovesItsPublishingWithDataAndStatusesOnly()
        {
            // Period 7 selects run 7.
            new PublishingDao().Delete(new SalarySheetReportPeriod(7));

            using (var session = ConnectionFactory.GetSession())
            {
                Assert.Equal(8, new XPCollection<sal_publishing>(session).Single().FkLohnlauf);
                Assert.Empty(new XPCollection<sal_publishing_data>(session));
                Assert.Empty(new XPCollection<sal_publishing_status>(session));
            }
        }
    }
}
