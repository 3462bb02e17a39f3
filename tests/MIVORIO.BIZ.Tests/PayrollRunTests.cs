using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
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
}
