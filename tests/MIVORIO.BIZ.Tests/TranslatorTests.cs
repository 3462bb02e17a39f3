using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Service;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The DeepL translator that <see cref="TranslatorProvider"/> makes from the address and key in the configuration
    /// table (MariaDB, a database of the test's own). The DeepL service is outside, so the address is a closed port on
    /// this machine and the call ends in the client's connection error.
    /// </summary>
    public class TranslatorTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public TranslatorTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            new sal_config(XpoDefault.Session) { sal_config_id = 1, Key = "firma.name", Value = "Muster AG" }.Save();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public async Task TranslationIsSentToTheConfiguredAddressAndItsConnectionErrorReported()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            new sal_config(XpoDefault.Session) { sal_config_id = 2, Key = ConfigKeys.TranslatorDeeplUrlKey, Value = "http://127.0.0.1:" + closedPort }.Save();
            new sal_config(XpoDefault.Session) { sal_config_id = 3, Key = ConfigKeys.TranslatorDeeplApiKeyKey, Value = "0000-test:fx" }.Save();

            var translator = TranslatorProvider.GetDeeplTranslator();

            var error = await Assert.ThrowsAsync<DeepL.ConnectionException>(() => translator.TranslateAsync("Monatslohn", "de", "fr"));
            Assert.IsType<System.Net.Http.HttpRequestException>(error.InnerException);
        }

        [Fact]
        public void WithoutAddressAndKeyNoTranslatorIsMade()
        {
            Assert.Null(TranslatorProvider.GetDeeplTranslator());
        }
    }
}
