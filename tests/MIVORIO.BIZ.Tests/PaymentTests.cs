/*
 * Generates the payouts of a calculated run and the pain.001 payment file built from them, with
 * one CalculatedRun shared by all tests. The constructor seeds the currency, bank and firm account
 * once and sets each employee's payout account. Payouts resets Anna's account before generating,
 * so tests that change it don't leak into later ones. The tests check amounts and accounts, the
 * active employees, the transfer file's XML, an invalid IBAN and a payout from a yen account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Iso20022_2025;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Service;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The payouts of <see cref="CalculatedRun"/>'s January run (<see cref="PaymentsService"/>) and their pain.001 file
    /// (<see cref="Iso20022Factory"/>), both as <see cref="Bootstrapper"/> hands them out: Anna is paid by bank
    /// transfer in CHF from the firm's account, Beat in cash; the payouts read the run's net wage type 70000.
    /// </summary>
    public class PaymentTests : IClassFixture<CalculatedRun>
    {
        const string FirmIban = "CH5604835012345678009", AnnaIban = "CH9300762011623852957";
        static readonly DateTime PayDay = new DateTime(2024, 1, 25);
        readonly CalculatedRun _run;

        /// <summary>
        /// xUnit builds a new instance for each test but shares one fixture per class. The seed is
        /// therefore guarded: once currency 1 exists, an earlier test has seeded the rest.
        /// </summary>
        public PaymentTests(CalculatedRun run)
        {
            _run = run;
            var session = XpoDefault.Session;
            if (session.GetObjectByKey<sal_waehrungen>(1) != null) return;

            var firm = Firma.StandardFirmaData(session);
            var chf = new sal_waehrungen(session) { key_waehrung = 1, isocode = "CHF", kuerzel = "CHF", Kurs = 1, Einheit = 1 };
            var bank = new sal_bankenstamm(session) { key_bank = 1, bcnummer = "762", Swift = "UBSWCHZH80A", Bank_Institut = "UBS" };
            // Firm account 1 pays by bank in CHF from FirmIban, and Anna's account refers to it
            // below.
            new sal_firmakonto(session) { key = new FirmakontoKey(1, firm), auszahlungstyp = (int)KontoArt.Bank, kontonr = FirmIban, fk_clearing = bank, fk_waehrung = chf }.Save();
            // Saving an employee gives him a payout account (number 1); the test sets its type and bank data.
            Account(_run.AnnaKey, KontoArt.Bank, AnnaIban, (int)ZahlungsTyp.CTA, 1);
            // Beat's account becomes a cash payout with no IBAN, payment type or firm account.
            Account(_run.BeatKey, KontoArt.Bar, null, null, null);
        }

        static sal_mitarbeiterauszahlung Account(int employee, KontoArt type, string iban, int? dtaArt, int? firmAccount)
        {
            // Single fails unless the employee has exactly one payout account.
            var account = new XPQuery<sal_mitarbeiterauszahlung>(XpoDefault.Session).Single(x => x.key.fk_mitarbeiter.key_mitarbeiter == employee);
            account.auszahlungstyp = (int)type;
            account.kontonr = iban;
            account.dta_art = dtaArt;
            account.fk_firmakontonr = firmAccount;
            account.Save();
            return account;
        }

        /// <summary>Gives Anna's payout account the IBAN and builds the run's payouts.</summary>
        List<sal_jahrauszahlung> Payouts(string annaIban)
        {
            // The IBAN and firm account 1 are set again on every call, undoing whatever the
            // invalid-IBAN and yen tests left behind, whatever order the tests run in.
            Account(_run.AnnaKey, KontoArt.Bank, annaIban, (int)ZahlungsTyp.CTA, 1);
            return Bootstrapper.GetInstance<PaymentsService>().GeneratePayments(_run.RunKey, PayDay, PayDay, null);
        }

        [Fact]
        public void RunPaysAnnasPayoutToHerIbanFromTheFirmAccountAndBeatsInCash()
        {
            var payouts = Payouts(AnnaIban).ToDictionary(x => x.fk_mitarbeiter);

            Assert.Equal(2, payouts.Count);
            var anna = payouts[_run.AnnaKey];
            // Comparing tuples lets one assertion report every field of Anna's payout at once.
            Assert.Equal(((int?)KontoArt.Bank, AnnaIban, FirmIban, "CHF", 6428.50), (anna.auszahlungstyp, anna.kontonr, anna.firma_kontonr, anna.firma_kurzwaehrung, anna.betrag));
            var beat = payouts[_run.BeatKey];
            Assert.Equal(((int?)KontoArt.Bar, 15064.15), (beat.auszahlungstyp, beat.betrag));
            // A fresh Session reads the stored rows, and two are expected for the run however many
            // tests generated payouts before.
            Assert.Equal(2, new XPQuery<sal_jahrauszahlung>(new Session()).Count(x => x.fk_lohnlauf == _run.RunKey));
        }

        [Fact]
        public void TheActiveEmployeesArePaidFromTheRunsOwnSession()
        {
            using (var session = new Session())
            {
                var employees = Bootstrapper.GetInstance<Mitarbeiter>().GetAllAkiveMitarbeiter(session);

                Assert.Equal(2, employees.Count);
                // Each employee object must belong to the session passed in, not to XPO's default
                // one.
                Assert.All(employees, e => Assert.Same(session, e.Session));
            }
        }

        [Fact]
        public void PaymentFileHoldsOneTransferToAnnasIbanWithAmountAndDateAndNoCashPayment()
        {
            var keys = Payouts(AnnaIban).Select(x => x.key_zahlung).ToList();

            // A single file is expected, keyed by the firm IBAN with the XML as its value. Its
            // execution date comes from this argument, 26 January, not from PayDay.
            var file = Assert.Single(Bootstrapper.GetInstance<Iso20022Factory>().GenerateFiles(keys, new DateTime(2024, 1, 26)));

            Assert.Equal(FirmIban, file.Key);
            XNamespace ns = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.09";
            var paymentInfo = Assert.Single(XDocument.Parse(file.Value).Descendants(ns + "PmtInf"));
            Assert.Equal("2024-01-26", paymentInfo.Element(ns + "ReqdExctnDt").Element(ns + "Dt").Value);
            // There is only one transfer, because Beat's cash payout is left out of the file.
            var transfer = Assert.Single(paymentInfo.Elements(ns + "CdtTrfTxInf"));
            Assert.Equal(AnnaIban, transfer.Element(ns + "CdtrAcct").Element(ns + "Id").Element(ns + "IBAN").Value);
            var amount = transfer.Element(ns + "Amt").Element(ns + "InstdAmt");
            // The amount is parsed with the invariant culture, so the XML's dot decimal separator
            // reads the same on any machine.
            Assert.Equal(("CHF", 6428.50m), (amount.Attribute("Ccy").Value, decimal.Parse(amount.Value, System.Globalization.CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void InvalidIbanIsReportedOnThePayoutAndNotWrittenToTheFile()
        {
            // This IBAN differs from AnnaIban only in its last digit.
            const string invalid = "CH9300762011623852958";
            var payouts = Payouts(invalid);

            var anna = payouts.Single(x => x.fk_mitarbeiter == _run.AnnaKey);
            Assert.Contains(new PaymentErrorDescription(PaymentError.PaymentCapsense).ErrorMessage, anna.Errors);
            var files = Bootstrapper.GetInstance<Iso20022Factory>().GenerateFiles(payouts.Select(x => x.key_zahlung).ToList(), PayDay);
            // The only file comes back with a null value: with Anna's transfer rejected and Beat
            // paid in cash, no XML is written.
            Assert.Null(Assert.Single(files).Value);
        }

        [Fact]
        public void PayoutFromAYenAccountIsConvertedPerHundredYenAndKeepsItsFrancAmount()
        {
            var session = XpoDefault.Session;
            // The rate is Kurs 0.58 per Einheit of 100 yen: 6428.50 CHF / 0.58 × 100 = 1108362.07
            // JPY.
            var yen = new sal_waehrungen(session) { key_waehrung = 2, isocode = "JPY", kuerzel = "JPY", Kurs = 0.58, Einheit = 100 };
            new sal_firmakonto(session) { key = new FirmakontoKey(2, Firma.StandardFirmaData(session)), auszahlungstyp = (int)KontoArt.Bank, kontonr = FirmIban, fk_clearing = session.GetObjectByKey<sal_bankenstamm>(1), fk_waehrung = yen }.Save();
            // Anna now draws on firm account 2, which has the same IBAN. Payouts puts her back on
            // account 1 for the other tests.
            Account(_run.AnnaKey, KontoArt.Bank, AnnaIban, (int)ZahlungsTyp.CTA, 2);

            var anna = Bootstrapper.GetInstance<PaymentsService>().GeneratePayments(_run.RunKey, PayDay, PayDay, null).Single(x => x.fk_mitarbeiter == _run.AnnaKey);

            // CHFBetrag keeps the franc amount while betrag holds yen. Betrag is rounded because
            // 1108362.07 doesn't come out even.
            Assert.Equal(("JPY", 6428.50, 1108362.0), (anna.firma_kurzwaehrung, anna.CHFBetrag, Math.Round(anna.betrag ?? 0)));
        }
    }
}
