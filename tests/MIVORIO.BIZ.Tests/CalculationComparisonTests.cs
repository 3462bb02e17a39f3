/*
 * Checks that the lines of a payroll run are set beside those of the run before. The constructor
 * seeds wage type 505 with one line of 20 in run 1 and lines of 30 and 10 in run 2. The test then
 * reads the lines through the service that the container hands out.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// A payroll run's lines beside the run before through <see cref="BerechnungDataService"/> as
    /// <see cref="Bootstrapper"/> hands it out, on MariaDB in a database of the test's own.
    /// </summary>
    public class CalculationComparisonTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public CalculationComparisonTests()
        {
            // The test database starts empty; XPO creates the schema from the persistent classes
            // when it first touches it.
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                var firma = new sal_firma(uow) { key_firma = Firma.STD_FIRMA_KEY };
                var employee = new sal_mitarbeiter(uow) { key_mitarbeiter = 1, PersNr = "1", FK_Firma = firma };
                // "Bonus" is the label that every compared line must carry as Bezeichnung0.
                new sal_lohnarten(uow) { key = new LohnartenKey(505, firma), Loa_Nr = "505", bezeichnung0 = "Bonus" };
                var previous = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 1 };
                var current = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 2 };
                // This is the only line in the previous run, so only one current line can be
                // matched against it.
                new sal_jahr(uow) { Key_Jahr = 1, FK_Pers = employee, FK_LohnLauf = previous, FK_Lohnart = 505, Betrag = 20 };
                new sal_jahr(uow) { Key_Jahr = 2, FK_Pers = employee, FK_LohnLauf = current, FK_Lohnart = 505, Betrag = 30 };
                // The second current line has no partner in the previous run.
                new sal_jahr(uow) { Key_Jahr = 3, FK_Pers = employee, FK_LohnLauf = current, FK_Lohnart = 505, Betrag = 10 };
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
        public void LinesOfAWageTypePairBySizeAndASurplusCurrentLineHasNoPreviousAmount()
        {
            var lines = Bootstrapper.GetInstance<BerechnungDataService>().GetCalculations(1, 2, 1);

            // Pairing by size matches the smaller current amount, 10, with the previous 20. The
            // surplus 30 then gets a previous amount of 0 rather than null.
            Assert.Equal(new (double?, double?)[] { (10, 20), (30, 0) }, lines.Select(x => (x.Betrag, x.PreviousBetrag)).ToArray());
            Assert.All(lines, x => Assert.Equal("Bonus", x.Bezeichnung0));
        }
    }
}
