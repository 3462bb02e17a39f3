/*
 * Tests the month-to-month life of a payroll run on the January run that CalculatedRun sets up,
 * with one fact per class so each fact gets its own CalculatedRun instance. The Runs helpers read
 * a run's stored result rows through a fresh session. They also create February, carry January
 * into it, activate it and, if given employees, calculate it. The tests then check recalculation,
 * carrying pre-entries, positions, AHV history and withholding tax codes forward, deleting and
 * resetting calculations, booking into position fields, the year-end run and a pre-entry import.
 * Order matters throughout: a run is created, January is carried forward and its rows are fixed,
 * the new run is activated, and only then is it calculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>What the run's lifecycle tests share: the rows of a run and the next month carried forward from January.</summary>
    static class Runs
    {
        /// <summary>
        /// Each call opens a new Session, so it reads what the tested code has committed rather
        /// than objects an earlier session still holds.
        /// </summary>
        public static List<sal_jahr> Rows(int runKey) =>
            new XPQuery<sal_jahr>(new Session()).Where(j => j.FK_LohnLauf.key_Lohnlauf == runKey).ToList();

        /// <summary>
        /// Keys are (employee key, wage type) and amounts are rounded to two places. ToDictionary
        /// throws if a run holds two rows for the same pair, so duplicate rows fail the test
        /// instead of being summed.
        /// </summary>
        public static Dictionary<(int, int), double> Amounts(int runKey) =>
            Rows(runKey).ToDictionary(j => (j.FK_Pers.key_mitarbeiter, j.FK_Lohnart), j => Math.Round(j.Betrag, 2));

        /// <summary>Creates the next month's run (Lohnlauf.GetNextLLDate) and returns its key.</summary>
        public static int CreateNext(Lohnlauf runs)
        {
            // CreateLL only builds the run for the date GetNextLLDate gives, and AddSalaryCycle
            // stores it. GetLastLL then returns it as the newest run.
            runs.AddSalaryCycle(runs.CreateLL(runs.GetNextLLDate()));
            return runs.GetLastLL().key_Lohnlauf;
        }

        /// <summary>January carried forward (booked and fixed) into February, February active and calculated for the given employees.</summary>
        public static int February(params int[] employees)
        {
            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            var february = CreateNext(runs);
            // Carrying forward runs before activation, while January is still the current run. It
            // also fixes January's rows, as CarryForwardTests checks.
            runs.VortragenLohnlauf();
            runs.AktiviereLL(february);
            // With no employees, February is only created, carried into and activated, and nothing
            // is calculated in it.
            if (employees.Length > 0)
                Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(employees.Select(e => new PersBrowserStruct { key_mitarbeiter = e }).ToList(), february);
            return february;
        }
    }

    public class RecalculationTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public RecalculationTests(CalculatedRun run) => _run = run;

        [Fact]
        public void CalculatingAPositionAgainInTheSameRunReplacesItsRows()
        {
            // A wage type with neither the amount flag nor always-visible is not stored.
            Bootstrapper.GetInstance<Lohnart>().Save(new LoaStruct
            {
                Key_Lohnart = 1300, Loa_Nr = "1300", Bezeichnung0 = "Ohne Betragsflag", loastatus = 2, einheit = "1", ansatz = "100", rundung = 2, aufabrundungsdelta = 0.05
            }, true);
            // The AnnaKey employee is calculated a second time in the fixture's already calculated
            // January run.
            Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(new List<PersBrowserStruct> { new PersBrowserStruct { key_mitarbeiter = _run.AnnaKey } }, _run.RunKey);

            var rows = Runs.Rows(_run.RunKey);
            // 14 is the seven rows each of the two employees has after the fixture's calculation.
            // Rows added instead of replaced, or a stored 1300 row, would raise the count.
            Assert.Equal(14, rows.Count);
            // A single salary row of 6000 shows the old row was replaced, not doubled or added to.
            Assert.Equal(6000, rows.Single(j => j.FK_Pers.key_mitarbeiter == _run.AnnaKey && j.FK_Lohnart == CalculatedRun.Salary).Betrag);
        }
    }

    public class CarryForwardTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public CarryForwardTests(CalculatedRun run) => _run = run;

        [Fact]
        public void NextRunGetsThePreEntriesStillToBeCarriedAndJanuaryIsBooked()
        {
            var preEntries = Bootstrapper.GetInstance<Vorerfassung>();
            // Carried until the end of March, so this entry must reach February.
            var annas = new VorerfassungStruct { key_vorerfassung = -1, fk_mastelle = _run.AnnaPosition, fk_lohnart = CalculatedRun.Bonus, einheit = 1, ansatz = 300, vortragen_bis = new DateTime(2024, 3, 31), FK_LohnLauf = _run.RunKey };
            preEntries.Save(annas);
            preEntries.Save(new VorerfassungStruct { key_vorerfassung = -1, fk_mastelle = _run.BeatPosition, fk_lohnart = CalculatedRun.Bonus, einheit = 1, ansatz = 100, vortragen_bis = CalculatedRun.BillingDate, FK_LohnLauf = _run.RunKey });
            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            var february = Runs.CreateNext(runs);

            runs.VortragenLohnlauf();

            // Anna's pre-entry, carried until March, stands in February under a key of its own; Beat's ended in January.
            var session = new Session();
            // Assert.Single both counts and returns the row, so exactly one pre-entry may stand in
            // February.
            var carried = Assert.Single(new XPQuery<sal_vorerfassung>(session).Where(v => v.FK_LohnLauf.key_Lohnlauf == february));
            Assert.Equal((_run.AnnaPosition, CalculatedRun.Bonus, 300.0), (carried.fk_mastelle.Key_MaStelle, carried.fk_lohnart, carried.ansatz));
            Assert.NotEqual(annas.key_vorerfassung, carried.key_vorerfassung);
            // Every position row must record February as the run it was carried into.
            Assert.All(new XPQuery<sal_xxmitarbeiterstelle>(session).ToList(), p => Assert.Equal(february, p.fk_lohnlaufvorgetragen));
            // Carrying forward also stores an AHV history record for February.
            Assert.Equal(february, Bootstrapper.GetInstance<AhvHistoryDao>().GetBySalaryCycle(february).FkLohnlauf);
            // Carrying forward fixes January, so each of its result rows must have the flag '1'.
            Assert.All(Runs.Rows(_run.RunKey), j => Assert.Equal('1', j.Fixiert));
        }
    }

    public class TaxCodeCarryForwardTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public TaxCodeCarryForwardTests(CalculatedRun run) => _run = run;

        [Fact]
        public void NextRunGetsACopyOfTheWithholdingTaxCodeAndJanuaryKeepsItsOwn()
        {
            var codes = Bootstrapper.GetInstance<MitarbQstCodeHistDao>();
            // The tax code is stored against the January run only, before February exists.
            codes.Save(new MitQstCodeHistoryModel { Fklohnlauf = _run.RunKey, FkMitarbeiter = _run.AnnaKey, QstCode = "A0N", FkQstort = 8000, FK_qst = 1 });
            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            var february = Runs.CreateNext(runs);

            runs.VortragenLohnlauf();

            var session = new Session();
            // Both lookups use one session. The null-conditional reads below let a missing code
            // fail an equality assert instead of throwing a NullReferenceException.
            var january = codes.ByLL(_run.AnnaKey, _run.RunKey, session);
            var carried = codes.ByLL(_run.AnnaKey, february, session);
            Assert.Equal("A0N", january?.QstCode);
            Assert.Equal("A0N", carried?.QstCode);
            // Different Ids show that February holds a copy while January keeps its own row.
            Assert.NotEqual(january.Id, carried.Id);
        }
    }

    public class ResetTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public ResetTests(CalculatedRun run) => _run = run;

        [Fact]
        public void DeletingACalculationKeepsFixedRowsAndResettingFromJanuaryDeletesAllFromJanuaryOn()
        {
            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            // Both employees are calculated in February after carrying forward has fixed January's
            // rows.
            var february = Runs.February(_run.AnnaKey, _run.BeatKey);

            // Deleting only unfixed rows keeps January's fixed rows and removes all of February's.
            runs.LoescheBerechnungLohnlauf(_run.RunKey, nurNichtFixierte: true);
            runs.LoescheBerechnungLohnlauf(february, nurNichtFixierte: true);

            // January still has its full seven rows per employee, untouched because carrying
            // forward fixed them.
            Assert.Equal(14, Runs.Rows(_run.RunKey).Count);
            Assert.Empty(Runs.Rows(february));

            // February is calculated again so that the reset below has later rows to remove
            // besides January's fixed ones.
            Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(new List<PersBrowserStruct> { new PersBrowserStruct { key_mitarbeiter = _run.AnnaKey } }, february);
            using (var unitOfWork = new UnitOfWork())
            {
                // Resetting from January, pre-entries included, must remove January's fixed rows
                // as well as February's. It works inside one unit of work that is committed only
                // after the call returns.
                runs.LohnlaufZurücksetzen(unitOfWork, Lohnlauf.Data(_run.RunKey), mitVorerfassungen: true);
                unitOfWork.CommitChanges();
            }

            Assert.Empty(Runs.Rows(_run.RunKey));
            Assert.Empty(Runs.Rows(february));
            // The reset makes January the current run again.
            Assert.Equal(_run.RunKey, Lohnlauf.AktuellerKey);
        }
    }

    public class ResetHistoryTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public ResetHistoryTests(CalculatedRun run) => _run = run;

        [Fact]
        public void ResettingFromJanuaryDropsTheAhvStateRecordedForFebruary()
        {
            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            // February is only carried into and activated. Asserting that its AHV record exists
            // shows that the later null is caused by the reset.
            var february = Runs.February();
            Assert.NotNull(Bootstrapper.GetInstance<AhvHistoryDao>().GetBySalaryCycle(february));

            using (var unitOfWork = new UnitOfWork())
            {
                // This time pre-entries are left in place, yet the AHV record of the later run
                // must still go.
                runs.LohnlaufZurücksetzen(unitOfWork, Lohnlauf.Data(_run.RunKey), mitVorerfassungen: false);
                unitOfWork.CommitChanges();
            }

            Assert.Null(Bootstrapper.GetInstance<AhvHistoryDao>().GetBySalaryCycle(february));
        }
    }

    public class BookingTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public BookingTests(CalculatedRun run) => _run = run;

        [Fact]
        public void BookingAddsTheMonthsSalaryToThePositionsFieldAndFixesTheRunAndAFailingFormulaBooksNothing()
        {
            // The salary books into calculation field 6501, the numeric value of the position's field 6001: what it holds plus the salary.
            var salary = Lohnart.Data(CalculatedRun.Salary);
            salary.lc_verbuchen_pers = 6501;
            // Only AnnaKey's position gets a starting value; BeatKey's field starts unset.
            Resfelder.SetWert(_run.AnnaPosition, 6001, ReserveFeldTyp.Num, 24000);
            // A formula that fails books nothing and stops the booking.
            salary.verbuchungsformel = "RESN_S(1) + UNBEKANNT(1000)";
            salary.Save();
            // The formula error surfaces from VerbucheAlle as a BerechnungErrorException.
            Assert.Throws<BerechnungErrorException>(() => Bootstrapper.GetInstance<Lohnlauf>().VerbucheAlle());
            // The field still holds 24000, so the failed attempt booked nothing.
            Assert.Equal(24000.0, Resfelder.GetWert(_run.AnnaPosition, 6001, ReserveFeldTyp.Num));

            salary.verbuchungsformel = "RESN_S(1) + B_P(1000)";
            salary.Save();
            // Booking must still work after the failed attempt, because that attempt left nothing
            // booked or fixed.
            Bootstrapper.GetInstance<Lohnlauf>().VerbucheAlle();

            // AnnaKey: 24000 + 6000 salary = 30000. BeatKey: unset field + 15000 salary = 15000.
            Assert.Equal(30000.0, Resfelder.GetWert(_run.AnnaPosition, 6001, ReserveFeldTyp.Num));
            Assert.Equal(15000.0, Resfelder.GetWert(_run.BeatPosition, 6001, ReserveFeldTyp.Num));
            // Booking also fixes every January row.
            Assert.All(Runs.Rows(_run.RunKey), j => Assert.Equal('1', j.Fixiert));
        }
    }

    public class YearEndTests : IClassFixture<CalculatedRun>
    {
        const int Thirteenth = 1200;
        readonly CalculatedRun _run;

        public YearEndTests(CalculatedRun run) => _run = run;

        [Fact]
        public void YearEndCalculatesOnlyTheFlaggedWageTypeFromTheMonthlySalaries()
        {
            // February is calculated for both employees, so the year holds two monthly salaries
            // for the year-end formula to sum.
            Runs.February(_run.AnnaKey, _run.BeatKey);
            // The 13th month's salary: a twelfth of the year's salary, flagged for the year-end.
            Bootstrapper.GetInstance<Lohnart>().Save(new LoaStruct
            {
                Key_Lohnart = Thirteenth, Loa_Nr = Thirteenth.ToString(), Bezeichnung0 = "13. Monatslohn", loastatus = 2, einheit = "1",
                ansatz = "JLOHN_S(1000) / 12", rundung = 2, aufabrundungsdelta = 0.05, b_betrag = 1, Jahresabschluss = true
            }, true);
            var runs = Bootstrapper.GetInstance<Lohnlauf>();
            // The run is created for the year's end and marked as a year-end run before it is
            // stored. GetLastLL with that type then returns it.
            var yearEnd = runs.CreateLL(new DateTime(2024, 12, 31));
            yearEnd.lohnlauftyp = Lohnlauf.LohnlaufTyp.JAHRESABSCHLUSS;
            runs.AddSalaryCycle(yearEnd);
            var run = runs.GetLastLL(Lohnlauf.LohnlaufTyp.JAHRESABSCHLUSS);

            // The current run is a monthly one (AktuellerLL); the year-end run is made current through the override.
            Lohnlauf.AktuellerLLOverride = run;
            List<LohnLaufErrorDao.LohnlaufError> errors;
            try
            {
                // Only the two listed position and employee pairs are calculated, and the returned
                // list holds any errors.
                errors = Bootstrapper.GetInstance<Loer>().BerechneJahresLohnlauf(run, new List<StellPersKey>
                {
                    new StellPersKey(_run.AnnaPosition, _run.AnnaKey), new StellPersKey(_run.BeatPosition, _run.BeatKey)
                });
            }
            finally
            {
                // The override is static, so finally clears it; otherwise a failing calculation
                // would leave the year-end run current for later tests in the process.
                Lohnlauf.AktuellerLLOverride = null;
            }

            // Anna: (6'000 + 6'000) / 12, Beat: (15'000 + 15'000) / 12.
            Assert.Equal(new Dictionary<(int, int), double> { [(_run.AnnaKey, Thirteenth)] = 1000, [(_run.BeatKey, Thirteenth)] = 2500 }, Runs.Amounts(run.key_Lohnlauf));
            // Comparing the whole dictionary also shows that the year-end run holds only 1200 rows
            // and none for the monthly wage types.
            Assert.Empty(errors);
        }
    }

    public class PreEntryImportTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public PreEntryImportTests(CalculatedRun run) => _run = run;

        [Fact]
        public void ImportedPreEntryReplacesTheBonusOfTheRunItIsImportedInto()
        {
            // February is carried into and activated but not calculated, so the import lands in
            // the run that is active.
            var february = Runs.February();
            var import = Bootstrapper.GetInstance<VorerfassungImport>();
            // ReadData parses the single import line, and hatFehler must stay false before the
            // rows are saved.
            var rows = import.ReadData(new[] { "1;1100;1;800" }, false, null, out var hatFehler);

            Assert.False(hatFehler);
            // Save returns the number of pre-entries stored, here one.
            Assert.Equal(1, import.Save(rows, false));

            // Calculating AnnaKey's employee in February applies the imported pre-entry.
            Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(new List<PersBrowserStruct> { new PersBrowserStruct { key_mitarbeiter = _run.AnnaKey } }, february);

            // 800 in place of the 500 that Anna's years of service give; gross, the ALV deduction (1.1 %) and net follow.
            var anna = _run.AnnaKey;
            Assert.Equal(new Dictionary<(int, int), double>
            {
                // 6000 + 800 = 6800 gross, and 1.1 % of 6800 = 74.80 is deducted, leaving 6725.20
                // net. The ALV wage equals the full 6800 base.
                [(anna, CalculatedRun.Salary)] = 6000, [(anna, CalculatedRun.Bonus)] = 800, [(anna, CalculatedRun.Gross)] = 6800,
                [(anna, CalculatedRun.Alv)] = -74.80, [(anna, CalculatedRun.Net)] = 6725.20,
                [(anna, CalculatedRun.AlvBase)] = 6800, [(anna, CalculatedRun.AlvWage)] = 6800,
            }, Runs.Amounts(february));
        }
    }
}
