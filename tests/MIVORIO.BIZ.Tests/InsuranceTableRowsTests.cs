/*
 * Checks that saving a chosen set of table rows for one insurance period deletes the period's
 * other rows. It also checks that GetKTGItems labels each remaining row with its number less one
 * and its name. The constructor seeds one period from 2024 with rows 2 and 3 and keeps the
 * period's key. The test reloads the period through a fresh default session before checking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The daily-allowance insurance rows of an insurance period through <see cref="DynKTG"/> as
    /// <see cref="Bootstrapper"/> hands it out, on MariaDB in a database of the test's own.
    /// </summary>
    public class InsuranceTableRowsTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();
        readonly int _periodKey;

        public InsuranceTableRowsTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                var period = new sal_versicherungenHist(uow) { Von = new DateTime(2024, 1, 1) };
                new sal_dynahv(uow) { fk_versichhist = period, Zeile = 2, Code = "A1", Bezeichnung0 = "Basis" };
                new sal_dynahv(uow) { fk_versichhist = period, Zeile = 3, Code = "A2", Bezeichnung0 = "Zusatz" };
                uow.CommitChanges();
                // The key is read after CommitChanges, once the new period has its stored id.
                _periodKey = period.Id;
            }
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void SavingTheWantedRowsDeletesTheOthersAndLabelsARowByItsNumberLessOne()
        {
            var period = XpoDefault.Session.GetObjectByKey<sal_versicherungenHist>(_periodKey);
            var kept = DynKTG.Data(period).Single(x => x.Zeile == 3);
            kept.Bezeichnung0 = "Taggeld";

            // Only row 3, with its new name, is passed, so row 2 is expected to be deleted.
            Bootstrapper.GetInstance<DynKTG>().Save(period, new List<sal_dynahv> { kept });

            // A fresh default session makes the check load the period and its rows again rather
            // than reuse the objects of the session the save used.
            XpoDefault.Session = new Session();
            var item = Assert.Single(DynKTG.GetKTGItems(XpoDefault.Session.GetObjectByKey<sal_versicherungenHist>(_periodKey)));
            // Row 3 named "Taggeld" gives "2, Taggeld": 3 less 1, a comma, then the edited name.
            Assert.Equal("2, Taggeld", item.Code);
        }
    }
}
