/*
 * Tests the accounting of a calculated payroll run: building its account assignment, fixing and
 * releasing it, posting it, deleting a posted document and importing master data over REST. For
 * each test the constructor starts a ledger server on a free loopback port. The server holds one
 * client with one fiscal year, a four-account chart, a number range and a VAT code. The
 * constructor also saves options that point the REST link at it. The calculated run is shared by
 * all tests of the class, while the server is disposed after each one. Ledger reads the options
 * anew on each use.
 */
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
    using CostCenter = TopalRest.Models.CostCenter;
    using FiscalYear = TopalRest.Models.FiscalYear;
    using NumRange = TopalRest.Models.NumRange;

    /// <summary>
    /// The accounting of <see cref="CalculatedRun"/>'s run: its account assignment (<see cref="CalculatedRun.Assign"/>)
    /// and the REST link to the ledger (<see cref="FibuServiceProvider"/> as the options choose it), against the ledger's
    /// stand-in, started for each test on a free loopback port that the options (TopalIP) name. Ledger chart: the run's
    /// (1020 bank, 1091 payroll transit, 2271 unemployment insurance, 5000 wages); fiscal year 2024 with number range 3
    /// at document 100.
    /// </summary>
    public class LedgerTests : IClassFixture<CalculatedRun>, IDisposable
    {
        /// <summary>
        /// These are ledger-side ids of the client, the fiscal year and the number range; 24 is the
        /// fiscal year's id, while its name is "2024".
        /// </summary>
        const int ClientId = 1, Year = 24, Range = 3;
        static readonly Guid ClientGuid = new Guid("6f1c2a3e-0000-4000-8000-000000000001");
        /// <summary>
        /// The chart order sets the account ids through 11 + index: 1020 is 11, 1091 is 12, 2271 is
        /// 13 and 5000 is 14.
        /// </summary>
        static readonly string[] Chart = { "1020", "1091", "2271", "5000" };

        readonly CalculatedRun _run;
        readonly LedgerServer _ledger;
        readonly Book _book;

        public LedgerTests(CalculatedRun run)
        {
            _run = run;
            // Port 0 makes the system choose a free port; the listener is stopped at once so the
            // ledger server can bind that port.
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
            // _book is the store for this client and year that the account, range, VAT and
            // transaction checks read and change.
            _book = _ledger.Book(ClientId, Year);
            _book.Accounts.AddRange(Chart.Select((code, i) => new Account { id = 11 + i, code = code, name = "Konto " + code }));
            // Range 3 stands at current number 100, the document number the posting tests expect.
            _book.NumRanges.Add(new NumRange { id = Range, code = "LO", name = "Lohn", currNum = 100, startNum = 1, fiscalYearFID = Year, isDefault = true });
            // accountFID 13 is account 2271, which the VAT import is expected to store as the
            // code's account.
            _book.Vats.Add(new VAT { code = "UN81", description = "Umsatzsteuer 8.1 %", accountFID = 13, rate = 8.1m, quote = 100 });

            var optionen = Bootstrapper.GetInstance<Optionen>();
            var options = optionen.DataStru();
            options.TopalAktiv = true;
            // The REST type makes FibuServiceProvider return the REST service, and TopalIP carries
            // the server's address with the chosen port.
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
        public void AccountsVatCodesAndCostCentresImportedFromTheLedgerFillTheirTablesAndReplaceThoseItLacks()
        {
            // Account 9999 and VAT code UN77 exist only locally; after the imports only the
            // ledger's four accounts and UN81 are expected to remain.
            Bootstrapper.GetInstance<FibuKonto>().Save(_run.RunKey, new FibuKontoStruct { key_konto = 99, fibukontonr = "9999" });
            new sal_mwst(XpoDefault.Session) { Code = "UN77" }.Save();
            Bootstrapper.GetInstance<Kostenstelle>().CheckData(_run.RunKey);
            // The ledger's only cost centre, id 5, is expected to become the run's single cost
            // centre with TopalID 5.
            _ledger.CostCenters[ClientId] = new List<CostCenter> { new CostCenter { id = 5, code = "100", name = "Verwaltung" } };

            var run = Lohnlauf.GetAktuellerLohnlauf(_run.RunKey);
            Ledger.FibuKontoImport(run);
            Ledger.ImportMwst();
            Ledger.KostenStelleImport(run);

            var accounts = Bootstrapper.GetInstance<FibuKonto>().Data(new Session(), _run.RunKey).OrderBy(a => a.fibukontonr);
            // Each account is expected with the ledger's name and its id as TopalID, for example
            // 2271 with "Konto 2271" and 13.
            Assert.Equal(Chart.Select((code, i) => (code, "Konto " + code, 11 + i)), accounts.Select(a => (a.fibukontonr, a.Bezeichnung0, a.TopalID.GetValueOrDefault())));
            var vat = Assert.Single(Mwst.DataList());
            Assert.Equal(("UN81", "Umsatzsteuer 8.1 %", "2271", 8.1), (vat.Code, vat.Beschreibung, vat.Konto, vat.Satz));
            var costCentre = Assert.Single(Kostenstelle.DataList(_run.RunKey));
            Assert.Equal(("100", "Verwaltung", 5), (costCentre.kstnr.Trim(), costCentre.bezeichnung0.Trim(), costCentre.TopalID));
        }

        [Fact]
        public void WrongLedgerPasswordIsReportedNotThrown()
        {
            var options = Bootstrapper.GetInstance<Optionen>().DataStru();

            // A wrong password is expected back as CONNECTION_ERROR with no handle and
            // "BadRequest" in the message, not as an exception; the right password then connects
            // without error.
            var refused = Ledger.Connect(options.TopalIP, options.TopalLogin, "wrong", options.TopalSSL);

            Assert.Equal((ConnectionError.CONNECTION_ERROR, null), (refused.Error, refused.Handle));
            Assert.Contains("BadRequest", refused.ErrorMessage);
            Assert.False(Ledger.Connect(options.TopalIP, options.TopalLogin, options.TopalPW, options.TopalSSL).HasError);
        }

        [Fact]
        public void PostedDocumentIsDeletedByItsNumber()
        {
            // Two documents sit in range 3 under numbers 100 and 101; the run is stored as
            // document 100, so only 101 is expected to remain.
            _book.Transactions[100] = new Transaction { id = 7, numRangeFID = Range };
            _book.Transactions[101] = new Transaction { id = 8, numRangeFID = Range };
            _run.Assign();
            FibuConfigBasis.Save(_run.RunKey, 100);

            // The delete is expected to return -1, and the run's stored document number is
            // expected to be -1 afterwards.
            Assert.Equal(-1, Bootstrapper.GetInstance<RWManager>().DeleteBelegTopal(_run.RunKey));

            Assert.Equal(new[] { 101 }, _book.Transactions.Keys);
            Assert.Equal(-1, FibuConfigBasis.GetBelegNr(_run.RunKey));
        }

        [Fact]
        public void AssignmentOfTheRunGivesOneRowPerAssignedWageTypeOnItsAccounts()
        {
            // Assign is expected to return an empty list for this run.
            Assert.Empty(_run.Assign());
            int anna = _run.AnnaPosition, beat = _run.BeatPosition;
            // Per employee: salary and bonus on 5000 against 1091, unemployment insurance from
            // 1091 to 2271, and the net from 1091 to the bank 1020; Anna's net 6428.5 is 6000 +
            // 500 − 71.5, and Beat's 15064.15 is 15000 + 200 − 135.85.
            Assert.Equal(new[]
            {
                (anna, CalculatedRun.Salary, "5000", "1091", 6000m), (anna, CalculatedRun.Bonus, "5000", "1091", 500m),
                (anna, CalculatedRun.Alv, "1091", "2271", 71.5m), (anna, CalculatedRun.Net, "1091", "1020", 6428.5m),
                (beat, CalculatedRun.Salary, "5000", "1091", 15000m), (beat, CalculatedRun.Bonus, "5000", "1091", 200m),
                (beat, CalculatedRun.Alv, "1091", "2271", 135.85m), (beat, CalculatedRun.Net, "1091", "1020", 15064.15m),
            }, Rows());
        }

        [Fact]
        public void FixingTheAssignmentOrTheRunFixesItsRowsAndReleasingTheRunFreesThem()
        {
            _run.Assign();
            var config = FibuConfigBasis.GetConfigfromLL(_run.RunKey);
            var setup = Bootstrapper.GetInstance<FibuConfigBasis>();
            var manager = Bootstrapper.GetInstance<RWManager>();

            // Fixing by run key empties the list of unfixed accounts; releasing with lFixieren 0
            // fills it again.
            manager.FixiereKontierungslauf(null, lLohnlaufKey: _run.RunKey);
            Assert.Empty(setup.GetNichtFixierteKontos());
            manager.FixiereKontierungslauf(null, lLohnlaufKey: _run.RunKey, lFixieren: 0);
            Assert.NotEmpty(setup.GetNichtFixierteKontos());

            // Fixing through the configuration object is expected to fix the rows and also to mark
            // the configuration itself with fixiert 1.
            manager.FixiereKontierungslauf(null, config);

            Assert.Empty(setup.GetNichtFixierteKontos());
            Assert.Equal(1, setup.Data(config, new Session()).fixiert);
        }

        [Fact]
        public void FixingTheRunByItsKeyMarksItsAssignmentFixed()
        {
            _run.Assign();
            var config = FibuConfigBasis.GetConfigfromLL(_run.RunKey);

            Bootstrapper.GetInstance<RWManager>().FixiereKontierungslauf(null, lLohnlaufKey: _run.RunKey);

            Assert.Equal(1, Bootstrapper.GetInstance<FibuConfigBasis>().Data(config, new Session()).fixiert);
        }

        [Fact]
        public void AssigningTheRunAgainKeepsTheFreeTextOfBookingsOutsideTheRun()
        {
            _run.Assign();
            var config = FibuConfigBasis.GetConfigfromLL(_run.RunKey);
            var manager = Bootstrapper.GetInstance<RWManager>();
            // The booking row outside the run gets a fresh unique key and a free text; deleting
            // and rebuilding the run's assignment must leave that text as it is.
            var other = new sal_jahrfibu(XpoDefault.Session) { Key_Jahrfibu = new JahrFibu().GetUniqueKey(), fibuFreeText = "Spesen März" };
            other.Save();
            try
            {
                manager.DeleteKontierungslauf(null, config);
                // The assignment is rebuilt for the run's billing date under the label "Lohn
                // Januar".
                manager.StartLaufUI(config, CalculatedRun.BillingDate, "Lohn Januar", null);

                Assert.Equal("Spesen März", new Session().GetObjectByKey<sal_jahrfibu>(other.Key_Jahrfibu).fibuFreeText);
            }
            finally
            {
                // The row is deleted in finally, so the shared run keeps only its own rows for the
                // other tests, even when an assertion fails.
                other.Delete();
            }
        }

        [Fact]
        public void PostedRunIsOneBalancedTransactionOfItsAssignedRows()
        {
            _run.Assign();
            var rows = Rows();
            var names = Bootstrapper.GetInstance<Lohnart>().GetDataStruct().ToDictionary(l => l.Key_Lohnart, l => l.Bezeichnung0);

            // The returned document number is expected to be 100, the range's current number, and
            // the run is expected to store it as its document number.
            var docNum = Bootstrapper.GetInstance<RWManager>().VerbucheInTopal(_run.RunKey, Range, "L", null);

            Assert.Equal((100, 100), (docNum, FibuConfigBasis.GetBelegNr(_run.RunKey)));
            var posted = Assert.Single(_book.Transactions);
            Assert.Equal((100, Range, CalculatedRun.BillingDate), (posted.Key, posted.Value.numRangeFID, posted.Value.docDate));
            var code = _book.Accounts.ToDictionary(a => a.id, a => a.code);
            // Account ids are mapped back to codes, so the posted lines can be compared with the
            // assignment rows.
            var lines = posted.Value.postings.Select(p => (code[p.accountFID], code[p.contraAccountFID.Value], p.amount, p.isDebit, p.text)).ToList();
            Assert.Equal(lines.Where(l => l.isDebit).Sum(l => l.amount), lines.Where(l => !l.isDebit).Sum(l => l.amount));
            // Each row is expected as two lines with the wage type's name as text: a debit on its
            // debit account against the credit account, and the mirror credit line.
            Assert.Equal(rows.SelectMany(r => new[] { (r.Debit, r.Credit, r.Amount, true, names[r.WageType]), (r.Credit, r.Debit, r.Amount, false, names[r.WageType]) }).OrderBy(l => l),
                lines.OrderBy(l => l));
        }

        [Fact]
        public void RunIsPostedIntoTheFiscalYearThatHoldsItsSettlementDate()
        {
            var client = _ledger.Clients.Single();
            // The fiscal year becomes July 2023 to June 2024, and a 2024/25 year is inserted
            // before it; posting is expected to land in the year holding the settlement date, not
            // in the first year of the list.
            client.fiscalYears[0].dateFrom = new DateTime(2023, 7, 1);
            client.fiscalYears[0].dateUntil = new DateTime(2024, 6, 30);
            client.fiscalYears.Insert(0, new FiscalYear { id = 25, name = "2024/25", dateFrom = new DateTime(2024, 7, 1), dateUntil = new DateTime(2025, 6, 30) });
            _run.Assign();

            var docNum = Bootstrapper.GetInstance<RWManager>().VerbucheInTopal(_run.RunKey, Range, "L", null);

            Assert.Equal(100, docNum);
            Assert.Single(_book.Transactions);
        }

        /// <summary>The rows of the run's assignment, in the order of position and wage type.</summary>
        List<(int Position, int WageType, string Debit, string Credit, decimal Amount)> Rows() =>
            new XPQuery<sal_jahrfibu>(new Session()).ToList()
                .Select(r => (r.FK_PersStelle.Key_MaStelle, r.FK_Lohnart, FibuKonto.Kuerzel(r.FK_FibuSoll, _run.RunKey), FibuKonto.Kuerzel(r.FK_FibuHaben, _run.RunKey), Convert.ToDecimal(r.Betrag)))
                .OrderBy(r => r.Item1).ThenBy(r => r.Item2).ToList();
    }
}
