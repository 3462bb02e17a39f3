using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DevExpress.Xpo;
using MIVORIO.BIZ.Fibu;
using MIVORIO.BIZ.Fibu.API;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using TopalRest.Models;
using TopalRest.Server;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    using Client = TopalRest.Models.Client;
    using FiscalYear = TopalRest.Models.FiscalYear;
    using NumRange = TopalRest.Models.NumRange;

    /// <summary>
    /// The accounting of <see cref="CalculatedRun"/>'s run: its account assignment (<see cref="RWManager"/>) and the
    /// REST link to the ledger (<see cref="FibuServiceProvider"/> as the options choose it), against the ledger's
    /// stand-in on a free loopback port that the options (TopalIP) name. Ledger chart: 1020 bank, 1091 payroll
    /// transit, 2271 unemployment insurance, 5000 wages; fiscal year 2024 with number range 3 at document 100.
    /// </summary>
    public class LedgerTests : IClassFixture<CalculatedRun>, IDisposable
    {
        const int ClientId = 1, Year = 24, Range = 3;
        static readonly Guid ClientGuid = new Guid("6f1c2a3e-0000-4000-8000-000000000001");
        static readonly string[] Chart = { "1020", "1091", "2271", "5000" };

        readonly CalculatedRun _run;
        readonly LedgerServer _ledger;
        readonly Book _book;

        public LedgerTests(CalculatedRun run)
        {
            _run = run;
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _ledger = new LedgerServer(port, "payroll", "secret");
            _ledger.Clients.Add(new Client
            {
                id = ClientId, guid = ClientGuid, name = "Muster AG",
                fiscalYears = new List<FiscalYear> { new FiscalYear { id = Year, name = "2024", dateFrom = new DateTime(2024, 1, 1), dateUntil = new DateTime(2024, 12, 31) } }
            });
            _book = _ledger.Book(ClientId, Year);
            _book.Accounts.AddRange(Chart.Select((code, i) => new Account { id = 11 + i, code = code, name = "Konto " + code }));
            _book.NumRanges.Add(new NumRange { id = Range, code = "LO", name = "Lohn", currNum = 100, startNum = 1, fiscalYearFID = Year, isDefault = true });
            _book.Vats.Add(new VAT { code = "UN81", description = "Umsatzsteuer 8.1 %", accountFID = 13, rate = 8.1m, quote = 100 });

            var optionen = Bootstrapper.GetInstance<Optionen>();
            var options = optionen.DataStru();
            options.TopalAktiv = true;
            options.TopalConnType = (int)Optionen.FibuVerbindungTyp.REST;
            options.TopalIP = _ledger.Address;
            options.TopalLogin = "payroll";
            options.TopalPW = "secret";
            options.TopalGUID = ClientGuid;
            optionen.Save(options);
        }

        public void Dispose() => _ledger.Dispose();

        static IFibuService Ledger => FibuServiceProvider.GetFibuService(Bootstrapper.GetInstance<Optionen>().DataStru());

        [Fact]
        public void AccountsAndVatCodesImportedFromTheLedgerFillTheirTablesAndReplaceThoseItLacks()
        {
            Bootstrapper.GetInstance<FibuKonto>().Save(_run.RunKey, new FibuKontoStruct { key_konto = 99, fibukontonr = "9999" });
            new sal_mwst(XpoDefault.Session) { Code = "UN77" }.Save();

            Ledger.FibuKontoImport(Lohnlauf.GetAktuellerLohnlauf(_run.RunKey));
            Ledger.ImportMwst();

            var accounts = Bootstrapper.GetInstance<FibuKonto>().Data(new Session(), _run.RunKey).OrderBy(a => a.fibukontonr);
            Assert.Equal(Chart.Select((code, i) => (code, "Konto " + code, 11 + i)), accounts.Select(a => (a.fibukontonr, a.Bezeichnung0, a.TopalID.GetValueOrDefault())));
            var vat = Assert.Single(Mwst.DataList());
            Assert.Equal(("UN81", "Umsatzsteuer 8.1 %", "2271", 8.1), (vat.Code, vat.Beschreibung, vat.Konto, vat.Satz));
        }

        [Fact]
        public void WrongLedgerPasswordIsReportedNotThrown()
        {
            var options = Bootstrapper.GetInstance<Optionen>().DataStru();

            var refused = Ledger.Connect(options.TopalIP, options.TopalLogin, "wrong", options.TopalSSL);

            Assert.Equal((ConnectionError.CONNECTION_ERROR, null), (refused.Error, refused.Handle));
            Assert.Contains("BadRequest", refused.ErrorMessage);
            Assert.False(Ledger.Connect(options.TopalIP, options.TopalLogin, options.TopalPW, options.TopalSSL).HasError);
        }

        [Fact]
        public void PostedDocumentIsDeletedByItsNumber()
        {
            _book.Transactions[100] = new Transaction { id = 7, numRangeFID = Range };
            _book.Transactions[101] = new Transaction { id = 8, numRangeFID = Range };
            Configuration();
            FibuConfigBasis.Save(_run.RunKey, 100);

            Assert.Equal(-1, Bootstrapper.GetInstance<RWManager>().DeleteBelegTopal(_run.RunKey));

            Assert.Equal(new[] { 101 }, _book.Transactions.Keys);
            Assert.Equal(-1, FibuConfigBasis.GetBelegNr(_run.RunKey));
        }

        /// <summary>The run's accounting configuration (transit account 1091), saved once per fixture.</summary>
        int Configuration()
        {
            var key = FibuConfigBasis.GetConfigfromLL(_run.RunKey);
            return key != -1 ? key : Bootstrapper.GetInstance<FibuConfigBasis>().Save(new FibuconfigbasisStruct
            {
                key_config = -1, fk_lohnlauf = _run.RunKey, fk_lohndurchlaufkto = 2, techverteilschluessel = 0, Bezeichnung0 = "Januar"
            }, null);
        }
    }
}
