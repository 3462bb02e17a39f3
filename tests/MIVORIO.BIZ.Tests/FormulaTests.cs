using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Parser;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The formula parser of the container evaluates a wage-type formula and reports a faulty one as an error.
    /// </summary>
    public class FormulaTests : IDisposable
    {
        public void Dispose() => Bootstrapper.Dispose();

        [Fact]
        public void FormulaIsEvaluatedAndAFaultyOneGivesAnError()
        {
            var parser = Bootstrapper.GetInstance<IParser>();

            Assert.Equal(6.0, Convert.ToDouble(parser.TryGetValue("IF(3 > 2, MAX(2, 3), 0) * 2", null, out var error)));
            Assert.Null(error);
            Assert.Null(parser.TryGetValue("MAX(2,", null, out error));
            Assert.NotNull(error);
        }
    }

    /// <summary>
    /// Withholding-tax formulas evaluated in the run of <see cref="CalculatedRun"/>.
    /// </summary>
    public class WithholdingTaxFormulaTests : IClassFixture<CalculatedRun>
    {
        readonly CalculatedRun _run;

        public WithholdingTaxFormulaTests(CalculatedRun run) => _run = run;

        [Fact]
        public void FixedAmountFlagIsZeroWhenTheEntryOfTheMonthHasNoRate()
        {
            // Anna is taxed at source, but her code of January is not liable (FK_qst 0), so the model's entry gets no rate.
            // The model reads the position history and its wage basis; it is built after the gross, so the wage type comes after 50000.
            var anna = XpoDefault.Session.GetObjectByKey<sal_mitarbeiter>(_run.AnnaKey);
            anna.fk_qst = 1;
            anna.Save();
            Bootstrapper.GetInstance<Dao.MitarbQstCodeHistDao>().Save(new MitQstCodeHistoryModel { Fklohnlauf = _run.RunKey, FkMitarbeiter = _run.AnnaKey, QstCode = "A0N", FkQstort = 8000, FK_qst = 0 });
            var position = XpoDefault.Session.GetObjectByKey<sal_xxmitarbeiterstelle>(_run.AnnaPosition);
            position.FK_Lohnstatus = 0;
            position.Save();
            Bootstrapper.GetInstance<Service.HistoryService>().AddHistory(_run.RunKey);
            Bootstrapper.GetInstance<Lohnart>().Save(new LoaStruct
            {
                Key_Lohnart = 51000, Loa_Nr = "51000", Bezeichnung0 = "QST Fixbetrag", loastatus = 2, einheit = "1", ansatz = "QSTABZUG_SFR() + 7",
                rundung = 2, aufabrundungsdelta = 0.01, b_betrag = 1
            }, true);

            Bootstrapper.GetInstance<Loer>().BerechneLohnLaufUI(new List<PersBrowserStruct> { new PersBrowserStruct { key_mitarbeiter = _run.AnnaKey } }, _run.RunKey);

            var session = new Session();
            Assert.Empty(new XPQuery<sal_lohnlauferrors>(session).Where(e => e.FK_Lohnlauf.key_Lohnlauf == _run.RunKey).ToList().Select(e => e.ErrorTyp + " " + e.Details));
            Assert.Equal(7.0, new XPQuery<sal_jahr>(session).Single(j => j.FK_LohnLauf.key_Lohnlauf == _run.RunKey && j.FK_Pers.key_mitarbeiter == _run.AnnaKey && j.FK_Lohnart == 51000).Betrag);
        }
    }
}
