/*
 * Checks that the container-supplied JahrBerKoordRestorer, run for 2024, links the year's results
 * to the insurance codes in force. In one unit of work, the constructor seeds an employee with a
 * position, a run dated 31 March 2024, two wage types with one year result each, an ALV insurance,
 * and a code history from January 2024 mapped to code A1. The test restores and expects exactly
 * one link, for the gross-wage result, plus two progress texts in order. Dispose clears the XPO
 * defaults before disposing the database.
 */
using System;
using System.Collections.Generic;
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
    /// The links of a year's results to the insurance codes in force (sal_jahrberkoord) rebuilt by
    /// <see cref="JahrBerKoordRestorer"/> as <see cref="Bootstrapper"/> hands it out, on MariaDB in a database of the
    /// test's own.
    /// </summary>
    public class YearEvaluationLinkTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public YearEvaluationLinkTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                var firma = new sal_firma(uow) { key_firma = Firma.STD_FIRMA_KEY };
                var employee = new sal_mitarbeiter(uow) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", Vorname = "Anna", FK_Firma = firma };
                var position = new sal_xxmitarbeiterstelle(uow) { Key_MaStelle = 3, fk_mitarbeiter = employee };
                var run = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 1, abrechnungsdatum = new DateTime(2024, 3, 31) };
                // The gross wage counts for the unemployment insurance (ALV) code of the year-end evaluation; the
                // bonus has no evaluation type.
                new sal_lohnarten(uow) { key = new LohnartenKey(5000, firma), bezeichnung0 = "Bruttolohn", TypJahresAuswertung = (int)TypJahresAuswertung.Bruttolohn };
                new sal_lohnarten(uow) { key = new LohnartenKey(1100, firma), bezeichnung0 = "Prämie" };
                // Both results belong to the same run. Its date, 31 March 2024, falls inside the
                // code history that starts on 1 January 2024.
                new sal_jahr(uow) { Key_Jahr = 1, FK_Pers = employee, FK_PersStelle = position, FK_LohnLauf = run, FK_Lohnart = 5000, Betrag = 5200 };
                new sal_jahr(uow) { Key_Jahr = 2, FK_Pers = employee, FK_PersStelle = position, FK_LohnLauf = run, FK_Lohnart = 1100, Betrag = 200 };
                var alv = new sal_versicherungen(uow) { key_versicherung = 4, VersTyp = (int)LohncodePerson.ALV };
                var codes = new sal_lohncodeHist(uow) { fk_mitarbeiter = employee, Von = new DateTime(2024, 1, 1) };
                // This commit comes first so that the code history has its key. The mapping below
                // stores that key as a plain number in fk_lchist, not as a reference.
                uow.CommitChanges();
                new sal_LohncodeMAHistMapping(uow) { fk_lchist = codes.key_lohncodeHist, VersCtrl = LohncodePerson.ALV, fk_versich = alv, VersCode = "A1" };
                uow.CommitChanges();
            }
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void TheYearsResultsAreLinkedToTheInsuranceCodesInForceAtTheirRun()
        {
            var progress = new List<string>();
            // Only the text argument of each progress call is kept, so the order of the messages
            // can be compared as a list.
            var restorer = Bootstrapper.GetInstance<JahrBerKoordRestorer>().OverallProgressAction((i, n, text) => progress.Add(text));
            restorer.Year = 2024;

            restorer.Restore();

            var link = Assert.Single(new XPCollection<sal_jahrberkoord>(new Session()));
            // A single tuple comparison checks four values: year result 1, insurance key 4, code
            // A1, and the ALV control value taken from the seeded mapping.
            Assert.Equal((1, 4, "A1", (int)LohncodePerson.ALV), (link.fk_jahr, link.fk_vers, link.Lohncode, link.VersCtrl));
            Assert.Equal(new[] { "Daten werden vorbereitet", "Mitarbeiter: [1] Muster Anna" }, progress);
        }
    }
}
