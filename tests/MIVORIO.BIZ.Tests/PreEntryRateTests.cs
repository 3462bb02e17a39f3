/*
 * Exercises the pre-entry services on a seeded run: filling rates from the wage type's formula,
 * reading the run's pre-entry list, and importing a row that picks a second position. The
 * constructor seeds one company and employee 61 with position 61. It adds active run 1, an hourly
 * salary field of 40, and wage type 1100 with formula STDANSATZ() * 1.25. It also adds two
 * pre-entries without a rate, one for 1100 and one for 1200, which has no wage-type row. Tests
 * read results through a new Session so they come from the database.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Service;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// Pre-entered wage items of the current run without a rate, brought up to date by <see cref="VorerfassungUpdater"/>
    /// as <see cref="Bootstrapper"/> hands it out, on MariaDB in a database of the test's own.
    /// </summary>
    public class PreEntryRateTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public PreEntryRateTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                // Keys are set by hand so the tests can refer to them: company, employee and
                // position 61, run 1.
                var firma = new sal_firma(uow) { key_firma = Firma.STD_FIRMA_KEY };
                var employee = new sal_mitarbeiter(uow) { key_mitarbeiter = 61, PersNr = "61", Name = "Muster", FK_Firma = firma };
                var position = new sal_xxmitarbeiterstelle(uow) { Key_MaStelle = 61, fk_mitarbeiter = employee, Stelle_Eintritt = new DateTime(2020, 1, 1) };
                var run = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 1, abrechnungsdatum = new DateTime(2024, 3, 31), aktiv = 1 };
                // The hourly rate of the position (salary field 5) and overtime at 125 % of it.
                new sal_mitarbeitersalaer(uow) { key = new SalaerKey(position, 5005), Wert = 40 };
                // The formula reads the position's hourly rate, so 40 * 1.25 gives the 50 that the
                // first test expects as the rate.
                new sal_lohnarten(uow) { key = new LohnartenKey(1100, firma), Loa_Nr = "1100", bezeichnung0 = "Überstunden 125%", loastatus = 1, ansatz = "STDANSATZ() * 1.25" };
                new sal_vorerfassung(uow) { key_vorerfassung = 1, FK_LohnLauf = run, fk_mastelle = position, FK_Firma = firma, fk_lohnart = 1100, einheit = 6 };
                // No wage-type row exists for 1200, which produces the not-found error. The second
                // test adds one with a formula that fails.
                new sal_vorerfassung(uow) { key_vorerfassung = 2, FK_LohnLauf = run, fk_mastelle = position, FK_Firma = firma, fk_lohnart = 1200, einheit = 1, Bezeichnung = "Prämie" };
                // One commit writes the whole seed. Until then none of these objects is in the
                // database.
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
        public void RateComesFromTheWageTypeFormulaAndAMissingWageTypeIsReported()
        {
            // The update collects the errors it meets and returns them. Item 1 still gets its rate
            // although item 2 fails.
            var errors = Bootstrapper.GetInstance<VorerfassungUpdater>().UpdateAnsatzVorerfassungen();

            Assert.Equal("Lohnart 1200 nicht gefunden (gelöscht oder inaktiv)", Assert.Single(errors).Error);
            var items = new XPCollection<sal_vorerfassung>(new Session()).OrderBy(x => x.key_vorerfassung).ToList();
            // Besides the rate, the update copies the short code and the label from wage type
            // 1100.
            Assert.Equal((50.0, "1100", "Überstunden 125%"), (items[0].ansatz, items[0].kuerzel, items[0].Bezeichnung));
            // The item whose wage type is missing keeps a null rate, not zero.
            Assert.Null(items[1].ansatz);
        }

        [Fact]
        public void AWageTypeFormulaThatFailsIsReportedAndLeavesTheRateOpen()
        {
            using (var uow = new UnitOfWork())
            {
                // The formula here makes the rate calculation fail, as the assertion below
                // expects.
                new sal_lohnarten(uow) { key = new LohnartenKey(1200, uow.GetObjectByKey<sal_firma>(Firma.STD_FIRMA_KEY)), Loa_Nr = "1200", bezeichnung0 = "Prämie", loastatus = 1, ansatz = "UNBEKANNT()" };
                uow.CommitChanges();
            }

            var errors = Bootstrapper.GetInstance<VorerfassungUpdater>().UpdateAnsatzVorerfassungen();

            // StartsWith, because the message goes on with text that this test does not fix.
            Assert.StartsWith("Ansatz der Lohnart 1200 konnte nicht berechnet werden: ", Assert.Single(errors).Error);
            Assert.Null(new XPCollection<sal_vorerfassung>(new Session()).Single(x => x.key_vorerfassung == 2).ansatz);
        }

        [Fact]
        public void TheRunsPreEntryListReadsEachColumnIntoItsField()
        {
            var items = Bootstrapper.GetInstance<Vorerfassung>().DataBList(1).OrderBy(x => x.key_vorerfassung);

            // Each tuple is pre-entry key, wage type, units and employee key as seeded: 6 and 1
            // units, both for employee 61.
            Assert.Equal(new[] { (1, 1100, (double?)6, 61), (2, 1200, (double?)1, 61) }, items.Select(x => (x.key_vorerfassung, x.fk_lohnart, x.einheit, x.key_mitarbeiter)).ToArray());
        }

        [Fact]
        public void AHeaderRowForTheSecondPositionTakesTheRateFromThatPositionsFormula()
        {
            using (var uow = new UnitOfWork())
            {
                var main = uow.GetObjectByKey<sal_xxmitarbeiterstelle>(61);
                // StelleSortierung numbers the employee's positions: the main one becomes 1 and
                // the new one 2. The import's StelleSortierung column selects by this number.
                main.StelleSortierung = 1;
                var second = new sal_xxmitarbeiterstelle(uow) { Key_MaStelle = 62, fk_mitarbeiter = main.fk_mitarbeiter, Stelle_Eintritt = new DateTime(2020, 1, 1), StelleSortierung = 2 };
                // Hourly rate 60 for the second position, against 40 on the main one.
                new sal_mitarbeitersalaer(uow) { key = new SalaerKey(second, 5005), Wert = 60 };
                uow.CommitChanges();
            }
            // The key procedure, its counter standing at the highest pre-entry key.
            _database.RunScript("spu_GetUniqueNumber.sql");
            // With the counter at 2, the imported pre-entry gets a key above 2. The lookup below
            // finds it by that.
            XpoDefault.Session.ExecuteNonQuery("INSERT INTO sal_xxcounters (key_counter, counter) VALUES ('sal_vorerfassung', 2)");
            var import = Bootstrapper.GetInstance<VorerfassungImport>();
            // The first line is the header naming the columns. The data row asks for employee 61,
            // wage type 1100, 3 units, on the position sorted 2. hatFehler comes back false when
            // the rows read without error.
            var rows = import.ReadData(new[] { "PersNr;Lohnart;Einheit;StelleSortierung", "61;1100;3;2" }, true, null, out var hatFehler);
            Assert.False(hatFehler);
            // Every read row is ticked before Save, which then reports one saved row.
            rows.ForEach(x => x.Check = true);

            Assert.Equal(1, import.Save(rows, true));

            // 125 % of the second position's hourly rate of 60, not of the main position's 40.
            var item = new XPCollection<sal_vorerfassung>(new Session()).Single(x => x.key_vorerfassung > 2);
            Assert.Equal((62, 75.0), (item.fk_mastelle.Key_MaStelle, item.ansatz));
        }
    }
}
