using System;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Service;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The channels a report can be published through, by <see cref="ReportPublishServiceProvider"/> as
    /// <see cref="Bootstrapper"/> hands it out, from the configuration table on MariaDB in a database of the test's own.
    /// </summary>
    public class PublishChannelTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public PublishChannelTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            new sal_config(XpoDefault.Session) { sal_config_id = 1, Key = "epost.active", Value = "True" }.Save();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void PrinterAndDocumentAlwaysMailAndEPostOnlyWhenActive()
        {
            Assert.Equal(new[] { LinkServiceType.PrinterService, LinkServiceType.DocumentService, LinkServiceType.EPostService },
                Bootstrapper.GetInstance<ReportPublishServiceProvider>().Get().ToArray());
        }
    }
}
