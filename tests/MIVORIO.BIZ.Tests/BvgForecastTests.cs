/*
 * Checks the pension forecast that one employee gets from a single January run. The constructor
 * points XPO's default data layer and session at a fresh test database and seeds it in one unit of
 * work. The test asks the service from the container for the forecast at a date, then compares its
 * sum, its wage types and its periods. Dispose clears the XPO defaults before it drops the
 * database.
 */
using System;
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
    /// The pension (BVG) forecast of an employee from the January run through <see cref="BvgDataService"/> as
    /// <see cref="Bootstrapper"/> hands it out, on MariaDB in a database of the test's own.
    /// </summary>
    public class BvgForecastTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own database and the
        /// seeded rows never carry over between tests.
        /// </summary>
        readonly TestDatabase _database = new TestDatabase();

        public BvgForecastTests()
        {
            // DatabaseAndSchema lets XPO create the tables for the persistent classes on first
            // use, so the empty database needs no script.
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            // Nothing reaches the database until CommitChanges; until then the service would read
            // an empty table.
            using (var uow = new UnitOfWork())
            {
                var firma = new sal_firma(uow) { key_firma = Firma.STD_FIRMA_KEY };
                var employee = new sal_mitarbeiter(uow) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", FK_Firma = firma };
                // The position runs from 2020 to 2030, so it covers all of 2024, the year being
                // forecast.
                var position = new sal_xxmitarbeiterstelle(uow)
                {
                    Key_MaStelle = 3, fk_mitarbeiter = employee, Stelle_Eintritt = new DateTime(2020, 1, 1),
                    Stelle_Austritt = new DateTime(2030, 1, 1), FK_Lohnstatus = 1
                };
                var january = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 1, abrechnungsdatum = new DateTime(2024, 1, 31) };
                // The monthly salary carries factor 13, so the test expects this single row of
                // 5000 to count as 5000 * 13 = 65000.
                new sal_lohnarten(uow) { key = new LohnartenKey(100, firma), bezeichnung0 = "Monatslohn", b_pflichtbvg = 1, FaktorBVG = 13 };
                // This wage type is pension-liable but has no FaktorBVG, and the test expects it
                // to be left out of the forecast.
                new sal_lohnarten(uow) { key = new LohnartenKey(200, firma), bezeichnung0 = "Zulage", b_pflichtbvg = 1 };
                // b_BVGRueck marks this wage type as retroactive: its 400 is expected once and
                // unmultiplied, for a total of 65000 + 400 = 65400.
                new sal_lohnarten(uow) { key = new LohnartenKey(300, firma), bezeichnung0 = "Überstunden", b_pflichtbvg = 1, b_BVGRueck = 1 };
                new sal_jahr(uow) { Key_Jahr = 1, FK_Pers = employee, FK_PersStelle = position, FK_LohnLauf = january, FK_Lohnart = 100, Betrag = 5000 };
                new sal_jahr(uow) { Key_Jahr = 2, FK_Pers = employee, FK_PersStelle = position, FK_LohnLauf = january, FK_Lohnart = 200, Betrag = 300 };
                new sal_jahr(uow) { Key_Jahr = 3, FK_Pers = employee, FK_PersStelle = position, FK_LohnLauf = january, FK_Lohnart = 300, Betrag = 400 };
                uow.CommitChanges();
            }
        }

        public void Dispose()
        {
            // Resetting the shared static defaults keeps a later test from reaching this test's
            // dropped database through them.
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void ForecastCountsAWageTypeTimesItsFactorARetroactiveOneOnceAndLeavesOutOneWithoutFactor()
        {
            // The forecast is taken at 1 March 2024 with key 1, and Assert.Single requires exactly
            // one forecast row.
            var forecast = Assert.Single(Bootstrapper.GetInstance<BvgDataService>().ByDate(new DateTime(2024, 3, 1), 1));

            Assert.Equal(5000 * 13 + 400, forecast.Forecast);
            // The keys are sorted before the comparison, so the order the service returns does not
            // matter; wage type 200 must be absent.
            Assert.Equal(new[] { 100, 300 }, forecast.DataItems.Select(x => x.FkLohnartId).OrderBy(x => x));
            // Every item is expected to span from the forecast date to the end of that year, as
            // dd.MM.yyyy text.
            Assert.All(forecast.DataItems, x => Assert.Equal("01.03.2024 - 31.12.2024", x.Periods));
        }
    }
}
