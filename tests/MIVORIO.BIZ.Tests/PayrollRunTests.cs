using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The monthly payroll run of <see cref="CalculatedRun"/> (Lohnlauf.CreateLL/AddSalaryCycle/AktiviereLL, then
    /// Loer.BerechneLohnLaufUI) and a run in which one employee cannot be calculated.
    /// </summary>
    public class PayrollRunTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public PayrollRunTests(CalculatedRun run) => _run = run;

        static Dictionary<(int, int), double> Amounts(int runKey) =>
            new XPQuery<sal_jahr>(new Session()).Where(j => j.FK_LohnLauf.key_Lohnlauf == runKey).ToList()
                .ToDictionary(j => (j.FK_Pers.key_mitarbeiter, j.FK_Lohnart), j => j.Betrag);

        [Fact]
        public void RunHoldsSalaryBonusGrossCappedDeductionAndNetOfBothEmployees()
        {
            var anna = _run.AnnaKey;
            var beat = _run.BeatKey;
            // The ALV ceiling for January is 148'200 * 30 / 360 = 12'350: Anna's 6'500 stays under it, Beat's 15'200 is cut.
            var expected = new Dictionary<(int, int), double>
            {
                [(anna, CalculatedRun.Salary)] = 6000, [(anna, CalculatedRun.Bonus)] = 500, [(anna, CalculatedRun.Gross)] = 6500,
                [(anna, CalculatedRun.Alv)] = -71.50, [(anna, CalculatedRun.Net)] = 6428.50,
                [(anna, CalculatedRun.AlvBase)] = 6500, [(anna, CalculatedRun.AlvWage)] = 6500,
                [(beat, CalculatedRun.Salary)] = 15000, [(beat, CalculatedRun.Bonus)] = 200, [(beat, CalculatedRun.Gross)] = 15200,
                [(beat, CalculatedRun.Alv)] = -135.85, [(beat, CalculatedRun.Net)] = 15064.15,
                [(beat, CalculatedRun.AlvBase)] = 15200, [(beat, CalculatedRun.AlvWage)] = 12350,
            };

            var amounts = Amounts(_run.RunKey);

            Assert.Equal(expected.OrderBy(x => x.Key), amounts.OrderBy(x => x.Key).Select(x => new KeyValuePair<(int, int), double>(x.Key, Math.Round(x.Value, 2))));
            Assert.Empty(new XPQuery<sal_lohnlauferrors>(new Session()).Where(e => e.FK_Lohnlauf.key_Lohnlauf == _run.RunKey));
        }

        [Fact]
        public void SavingTheRunAgainKeepsItsOnePeriod()
        {
            var runs = Bootstrapper.GetInstance<Lohnlauf>();

            runs.AddSalaryCycle(runs.GetModel(_run.RunKey));

            Assert.Single(new XPQuery<sal_firmaLohnperioden>(new Session()).Where(p => p.fk_lohnlauf.key_Lohnlauf == _run.RunKey));
        }

        [Fact]
        public void PositionWithoutEntryDateGetsItsErrorAndTheOtherEmployeeIsStillCalculated()
        {
            // The code saves no position without entry date, so the date is cleared on the row.
            var position = XpoDefault.Session.GetObjectByKey<sal_xxmitarbeiterstelle>(_run.BeatPosition);
            position.Stelle_Eintritt = null;
            position.Save();
            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            runs.AddSalaryCycle(runs.CreateLL(new DateTime(2024, 2, 29)));
            var february = runs.GetLastLL().key_Lohnlauf;
            runs.AktiviereLL(february);

            var calculated = Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(new List<PersBrowserStruct>
            {
                new PersBrowserStruct { key_mitarbeiter = _run.BeatKey }, new PersBrowserStruct { key_mitarbeiter = _run.AnnaKey }
            }, february);

            Assert.False(calculated);
            var error = Assert.Single(new XPQuery<sal_lohnlauferrors>(new Session()).Where(e => e.FK_Lohnlauf.key_Lohnlauf == february));
            Assert.Equal((_run.BeatKey, _run.BeatPosition, (int)BerechnungErrors.IS_BERECHENBAR), (error.FK_Pers.key_mitarbeiter, error.FK_PersStelle.Key_MaStelle, error.ErrorTyp));
            var amounts = Amounts(february);
            Assert.Equal(6000, amounts[(_run.AnnaKey, CalculatedRun.Salary)]);
            Assert.DoesNotContain(amounts.Keys, k => k.Item1 == _run.BeatKey);
        }
    }

    /// <summary>
    /// The accident insurance deduction (SUVABZUG()) of <see cref="CalculatedRun"/>'s January: salary and bonus are UVG wages,
    /// the UVG insurer's ceiling (code 101) is 148'200 a year, and from 20 January both employees have a new wage-code
    /// history: Beat's UVG code goes from A1 to A3 (a change), Anna's from A1 to A2 (1 and 2 count as no change).
    /// </summary>
    public class AccidentInsuranceDeductionTests : IClassFixture<CalculatedRun>
    {
        const int UvgBase = 91500, UvgWage = 93900, Nbu = 52100;
        readonly CalculatedRun _run;

        public AccidentInsuranceDeductionTests(CalculatedRun run) => _run = run;

        [Fact]
        public void TheUvgCeilingCountsFromTheDayTheCodeChanged()
        {
            var wageTypes = Bootstrapper.GetInstance<Lohnart>();
            foreach (var key in new[] { CalculatedRun.Salary, CalculatedRun.Bonus })
            {
                var wageType = wageTypes.DataStru(key);
                wageType.b_pflichtsuva = 1;
                wageTypes.Save(wageType);
            }
            foreach (var (key, einheit, ansatz) in new[] { (Nbu, "SUVABZUG()", "1.5 / 100"), (UvgBase, "EINHEIT()", "1"), (UvgWage, "EINHEIT()", "1") })
                wageTypes.Save(new LoaStruct
                {
                    Key_Lohnart = key, Loa_Nr = key.ToString(), Bezeichnung0 = key.ToString(), loastatus = 2, einheit = einheit, ansatz = ansatz, rundung = 2,
                    aufabrundungsdelta = key == Nbu ? 0.05 : 0.01, b_betrag = 1, b_abzug = key == Nbu ? 1 : 0, b_nichtrechnen = key == Nbu ? 0 : 1
                }, true);
            var uvg = new VersicherungModel { VersTyp = (int)LohncodePerson.NBU, Bezeichnung0 = "UVG" };
            Bootstrapper.GetInstance<VersicherungDao>().Save(uvg);
            Bootstrapper.GetInstance<IVersicherungsHistory>().Save(new VersHistory { FkVersicherung = uvg.Id, Von = new DateTime(2024, 1, 1) });
            using (var session = new Session())
            {
                var period = VersicherungsHistory.Data(session, uvg.Id).Single();
                new sal_firmaversicherungen(session) { key = new FirmaversicherungenKey(uvg.Id, 101), fk_versicherungenHist = period, wert = 148200 }.Save();
                foreach (var (employee, code) in new[] { (_run.AnnaKey, "A2"), (_run.BeatKey, "A3") })
                    CodeChangesOn20January(session, employee, uvg.Id, LohncodePerson.VERS_UVG, LohncodePerson.NBU, "A1", code);
            }

            Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(new List<PersBrowserStruct>
            {
                new PersBrowserStruct { key_mitarbeiter = _run.AnnaKey }, new PersBrowserStruct { key_mitarbeiter = _run.BeatKey }
            }, _run.RunKey);

            // Anna: no change, so the ceiling is that of the month's 30 days, 12'350, and her 6'500 stay whole: 1.5 % = 97.50.
            // Beat: changed on the 20th, so the ceiling is that of the 12 days from it, 148'200 * 12 / 360 = 4'940: 1.5 % = 74.10.
            var amounts = Runs.Amounts(_run.RunKey);
            Assert.Empty(new XPQuery<sal_lohnlauferrors>(new Session()).Where(e => e.FK_Lohnlauf.key_Lohnlauf == _run.RunKey).Select(e => e.Details));
            Assert.Equal((6500.0, 6500.0, -97.50), (amounts[(_run.AnnaKey, UvgBase)], amounts[(_run.AnnaKey, UvgWage)], amounts[(_run.AnnaKey, Nbu)]));
            Assert.Equal((15200.0, 4940.0, -74.10), (amounts[(_run.BeatKey, UvgBase)], amounts[(_run.BeatKey, UvgWage)], amounts[(_run.BeatKey, Nbu)]));
        }

        /// <summary>
        /// Maps the insurer with <paramref name="oldCode"/> on the employee's wage-code history and with
        /// <paramref name="newCode"/> on a new history from 20 January 2024.
        /// </summary>
        internal static void CodeChangesOn20January(Session session, int employee, int insurer, LohncodePerson versCtrl, LohncodePerson versTyp, string oldCode, string newCode)
        {
            var mappings = Bootstrapper.GetInstance<LohncodeMAHistMappingDao>();
            var old = new XPQuery<sal_lohncodeHist>(session).Single(h => h.fk_mitarbeiter.key_mitarbeiter == employee).key_lohncodeHist;
            mappings.SaveOrUpdateEntry(session, old, new IdMappingContainerEntry(insurer, versCtrl, oldCode, (int)versTyp));
            Bootstrapper.GetInstance<LohncodeHistory>().Save(new LcHistory { FkMitarbeiter = employee, Von = new DateTime(2024, 1, 20) });
            var changed = LohncodeHistory.GetActualData(employee, CalculatedRun.BillingDate, session).key_lohncodeHist;
            mappings.SaveOrUpdateEntry(session, changed, new IdMappingContainerEntry(insurer, versCtrl, newCode, (int)versTyp));
        }
    }

    /// <summary>
    /// The code-change check that the sickness insurance's deduction (KTGABZUG1, <c>Loer.KtgAbzug</c>) asks with the
    /// run's KTG mapping (KTG_AG): a KTG code other than the one of the history before counts from the newer history.
    /// </summary>
    public class SicknessInsuranceCodeChangeTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public SicknessInsuranceCodeChangeTests(CalculatedRun run) => _run = run;

        [Fact]
        public void AnotherKtgCodeCountsFromTheNewerHistory()
        {
            var ktg = new VersicherungModel { VersTyp = (int)LohncodePerson.KTG1, Bezeichnung0 = "KTG" };
            Bootstrapper.GetInstance<VersicherungDao>().Save(ktg);
            using (var session = new Session())
                AccidentInsuranceDeductionTests.CodeChangesOn20January(session, _run.BeatKey, ktg.Id, LohncodePerson.VERS_KTG1, LohncodePerson.KTG1, "K1", "K2");

            Assert.Equal(new DateTime(2024, 1, 20),
                Bootstrapper.GetInstance<LohncodeMAHistMappingDao>().WhenHasCodeChanged(_run.BeatKey, CalculatedRun.BillingDate, LohncodePerson.KTG_AG));
        }
    }

    /// <summary>
    /// The employee's wage-code histories as <see cref="LohncodeHistory.Save"/> keeps them: a new history closes the one
    /// that starts before it at the end of the month before its start.
    /// </summary>
    public class WageCodeHistoryTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public WageCodeHistoryTests(CalculatedRun run) => _run = run;

        [Fact]
        public void BackDatedHistoryClosesTheEntryBeforeItAndLeavesTheLaterOneOpen()
        {
            var histories = Bootstrapper.GetInstance<LohncodeHistory>();
            histories.Save(new LcHistory { FkMitarbeiter = _run.BeatKey, Von = new DateTime(2024, 3, 1) });
            histories.Save(new LcHistory { FkMitarbeiter = _run.BeatKey, Von = new DateTime(2024, 2, 1) });

            using (var session = new Session())
                Assert.Equal(new DateTime?[] { new DateTime(2024, 1, 31), null, null },
                    new XPQuery<sal_lohncodeHist>(session).Where(h => h.fk_mitarbeiter.key_mitarbeiter == _run.BeatKey).OrderBy(h => h.Von).ToList().Select(h => h.Bis));
        }
    }
}
