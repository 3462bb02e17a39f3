/*
 * Checks the publishing-profile and publishing-status DAOs over the connection that
 * ConnectionFactory builds, not over XPO's global layer. The constructor seeds through a data
 * layer of its own that is disposed before the factory connects. It adds two profiles for report
 * types 0 and 1, and one publishing record per report type, each with a data row for employee 7
 * and a published SMTP status. The ids of the two data rows are kept for the status test. Dispose
 * closes the factory connection before it drops the database.
 */
using System;
using System.Collections.Generic;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Mdo;
using Payroll.Model.Impl;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The report publishing state through its DAOs as <see cref="Bootstrapper"/> hands them out, over the connection
    /// the host builds, on MariaDB in a database of the test's own.
    /// </summary>
    public class PublishingTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();
        /// <summary>
        /// Ids of the payslip and certificate data rows. XPO assigns them on commit, so they are
        /// read only after CommitChanges.
        /// </summary>
        readonly int _payslipData, _certificateData;

        public PublishingTests()
        {
            using (var layer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema))
            using (var uow = new UnitOfWork(layer))
            {
                new sal_publishing_profile(uow) { ReportType = 0, PublishType = (int)LinkServiceType.SMTPService, Filename = "Lohnabrechnung.pdf" };
                // Report type 1 gets a printer profile here, so the first test can show that
                // saving an SMTP profile for type 1 leaves this one readable.
                new sal_publishing_profile(uow) { ReportType = 1, PublishType = (int)LinkServiceType.PrinterService, Printer = "Drucker 1" };
                var payslip = Status(uow, ReportLinkedServiceType.LLReports);
                var certificate = Status(uow, ReportLinkedServiceType.Certificates);
                uow.CommitChanges();
                _payslipData = payslip.Id;
                _certificateData = certificate.Id;
            }
            // Connects to the test database by name as the payroll user. The DAOs from the
            // container then work through this connection.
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

        /// <summary>
        /// Adds a 2024 publishing record of the given report type, with one data row for employee 7
        /// and one published SMTP status, and returns the data row. The caller commits.
        /// </summary>
        static sal_publishing_data Status(UnitOfWork uow, ReportLinkedServiceType type)
        {
            var data = new sal_publishing_data(uow) { FkPublishing = new sal_publishing(uow) { ReportType = (int)type, Year = 2024 }, FkMitarbeiter = 7 };
            new sal_publishing_status(uow) { FkPublishingData = data, PublishingType = (int)LinkServiceType.SMTPService, Published = true };
            return data;
        }

        [Fact]
        public void ProfileIsSavedAndReadBackByReportTypeAndChannel()
        {
            var dao = Bootstrapper.GetInstance<PublishingProfileDao>();
            // The session is disposed right after Save, so Get below reads the profile back on its
            // own.
            using (var session = ConnectionFactory.GetSession())
                dao.Save(session, new PublishingProfile { ReportType = 1, PublishingType = (int)LinkServiceType.SMTPService, FileName = "Lohnausweis.pdf", Dir = "Ausweise" });

            var profile = (PublishingProfile)dao.Get(1, (int)LinkServiceType.SMTPService);

            Assert.Equal("Lohnausweis.pdf", profile.FileName);
            Assert.Equal("Ausweise", profile.Dir);
            Assert.Equal("Drucker 1", ((PublishingProfile)dao.Get(1, (int)LinkServiceType.PrinterService)).Printer);
        }

        [Fact]
        public void StatusesAreDeletedOnlyUnderTheGivenReportType()
        {
            var dao = Bootstrapper.GetInstance<PublishingStatusDao>();

            // Both data ids are given, but only the one under the certificate report type loses
            // its statuses.
            dao.DeleteAllStatus(new List<int> { _payslipData, _certificateData }, ReportLinkedServiceType.Certificates);

            // The payslip status stays intact, with its published flag and its link to its data
            // row.
            var payslip = (PublishingStatus)Assert.Single(dao.Get(_payslipData));
            Assert.True(payslip.Published);
            Assert.Equal(_payslipData, payslip.PublishingData.Id);
            Assert.Empty(dao.Get(_certificateData));
        }
    }
}
