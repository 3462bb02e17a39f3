/*
 * Checks the status that a person's payroll runs get and what deleting a calculation removes. The
 * constructor seeds runs for January to March 2024, marks February active, and adds a fixed
 * January row and an open February row for employee 1. It then loads the three runs from the
 * default session for the tests to use. One test asks the service for the status of each run and
 * of a list of runs. The other adds a second employee with an open February row and settled tax
 * corrections, calls Jahr.Delete with no arguments, and reads what remains through a new session.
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
    /// The calculation state of a person's payroll runs through <see cref="BerechnungsDatenService"/> as
    /// <see cref="Bootstrapper"/> hands it out, on MariaDB in a database of the test's own.
    /// </summary>
    public class CalculationStatusTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();
        /// <summary>
        /// These fields are loaded after the commit from the default session, so the tests pass
        /// persisted runs rather than objects of the disposed unit of work.
        /// </summary>
        readonly sal_firmaLohnlaeufe _january, _february, _march;

        public CalculationStatusTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                var employee = new sal_mitarbeiter(uow) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster" };
                var position = new sal_xxmitarbeiterstelle(uow) { Key_MaStelle = 3, fk_mitarbeiter = employee };
                var january = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 1, abrechnungsdatum = new DateTime(2024, 1, 31) };
                // aktiv = 1 makes February the current run, which is the one the delete test
                // expects to lose its open rows.
                var february = new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 2, abrechnungsdatum = new DateTime(2024, 2, 29), aktiv = 1 };
                new sal_firmaLohnlaeufe(uow) { key_Lohnlauf = 3, abrechnungsdatum = new DateTime(2024, 3, 31) };
                // January is fixed, February (the current run) calculated, March not calculated.
                new sal_jahr(uow) { Key_Jahr = 1, FK_Pers = employee, FK_PersStelle = position, FK_LohnLauf = january, datum = january.abrechnungsdatum, FK_Lohnart = 100, Fixiert = '1' };
                // Fixiert '0' leaves this February row open, while the January row's '1' marks it
                // as fixed.
                new sal_jahr(uow) { Key_Jahr = 2, FK_Pers = employee, FK_PersStelle = position, FK_LohnLauf = february, datum = february.abrechnungsdatum, FK_Lohnart = 100, Fixiert = '0' };
                uow.CommitChanges();
            }
            // GetObjectByKey on the default session returns the rows just committed, keyed 1, 2
            // and 3.
            _january = XpoDefault.Session.GetObjectByKey<sal_firmaLohnlaeufe>(1);
            _february = XpoDefault.Session.GetObjectByKey<sal_firmaLohnlaeufe>(2);
            _march = XpoDefault.Session.GetObjectByKey<sal_firmaLohnlaeufe>(3);
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void ARunWithALaterCalculationIsClosedTheLastCalculatedOneActiveOneWithoutCalculationDisabled()
        {
            var service = Bootstrapper.GetInstance<BerechnungsDatenService>();

            // January has a later calculation after it, so it is Closed. February holds the last
            // calculation, so it is Active. March has no calculation, so it is Disabled.
            Assert.Equal((BarStatus.Closed, BarStatus.Active, BarStatus.Disabled),
                (service.GetBerechnungsStatus(1, _january), service.GetBerechnungsStatus(1, _february), service.GetBerechnungsStatus(1, _march)));
            // The runs are passed out of date order, and the list is still expected to report
            // Active.
            Assert.Equal(BarStatus.Active, service.GetBerechnungsStatus(1, new List<sal_firmaLohnlaeufe> { _january, _march, _february }));
        }

        [Fact]
        public void DeletingWithoutPositionOrEmployeeDeletesOnlyTheCurrentRunsOpenRowsAndReopensEachEmployeesTaxCorrections()
        {
            // The extra rows are committed before Delete, so Delete sees both employees.
            using (var uow = new UnitOfWork())
            {
                var february = uow.GetObjectByKey<sal_firmaLohnlaeufe>(2);
                var other = new sal_mitarbeiter(uow) { key_mitarbeiter = 2, PersNr = "2", Name = "Beispiel" };
                var position = new sal_xxmitarbeiterstelle(uow) { Key_MaStelle = 4, fk_mitarbeiter = other };
                // A second open February row shows that Delete reaches every employee's rows, not
                // only those of employee 1.
                new sal_jahr(uow) { Key_Jahr = 3, FK_Pers = other, FK_PersStelle = position, FK_LohnLauf = february, datum = february.abrechnungsdatum, FK_Lohnart = 100, Fixiert = '0' };
                // Both corrections start as settled, so the test can see that Delete reopens each
                // one.
                foreach (var employee in new[] { uow.GetObjectByKey<sal_mitarbeiter>(1), other })
                    new sal_mitarbQstKorr(uow) { FK_Mitarbeiter = employee, fk_lohnlauf = february, Abgerechnet = true };
                uow.CommitChanges();
            }

            Bootstrapper.GetInstance<Jahr>().Delete();

            // A new session reads from the database instead of the objects cached in the default
            // session.
            var session = new Session();
            // Only January's fixed row 1 may remain, because rows 2 and 3 were open and belonged
            // to the current run.
            Assert.Equal(new[] { 1 }, new XPQuery<sal_jahr>(session).Select(j => j.Key_Jahr).ToList());
            // Every tax correction, whichever employee it belongs to, must come back with
            // Abgerechnet false.
            Assert.All(new XPQuery<sal_mitarbQstKorr>(session).ToList(), k => Assert.False(k.Abgerechnet));
        }
    }
}
