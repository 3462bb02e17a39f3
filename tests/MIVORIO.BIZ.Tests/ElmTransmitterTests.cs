using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Elm;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The active salary-declaration transmitter through <see cref="ElmTransmitterProvider"/> as the Bootstrapper hands
    /// it out, from the sal_ELMConfig rows of a MariaDB database of the test's own. The transmitters' certificates are
    /// resources that the repository does not hold.
    /// </summary>
    public class ElmTransmitterTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public ElmTransmitterTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void WithoutAnActiveRowThereIsNoTransmitterAndTheActiveRowsTransmitterReportsItsMissingCertificate()
        {
            var provider = Bootstrapper.GetInstance<ElmTransmitterProvider>();
            Save(ElmConfigTyp.PROD, aktiv: false);

            Assert.Null(provider.GetActive());

            Save(ElmConfigTyp.DEMO_STABLE, aktiv: true);

            var missing = Assert.Throws<ArgumentException>(() => provider.GetActive());
            Assert.Equal("rawData", missing.ParamName);
        }

        static void Save(ElmConfigTyp typ, bool aktiv)
        {
            using (var session = new Session())
            {
                new sal_ELMConfig(session) { Typ = (int)typ, Aktiv = aktiv, insertdate = DateTime.Now, editdate = DateTime.Now }.Save();
            }
        }
    }
}
