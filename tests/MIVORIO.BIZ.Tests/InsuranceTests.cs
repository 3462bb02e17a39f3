/*
 * Checks that saving a new period for an insurance copies the firm codes of the period before it,
 * except archived ones. The constructor seeds a PK insurance with a 2020 period holding codes 3
 * and 4, with 4 archived. It commits them and opens a SessionManager session for a test user.
 * Dispose clears that session and the XPO defaults before dropping the database.
 */
using System;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using PayrollAdminBIZ.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// An insurance's history through <see cref="IVersicherungsHistory"/> as <see cref="Bootstrapper"/> hands it out, on
    /// MariaDB in a database of the test's own.
    /// </summary>
    public class InsuranceTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public InsuranceTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            using (var uow = new UnitOfWork())
            {
                var insurance = new sal_versicherungen(uow) { key_versicherung = 1, VersTyp = (int)VersicherungType.PK };
                var period = new sal_versicherungenHist(uow) { fk_versicherung = insurance, Von = new DateTime(2020, 1, 1) };
                new sal_firmaversicherungen(uow) { key = new FirmaversicherungenKey(7, 3), fk_versicherungenHist = period, Bezeichnung0 = "Code 3" };
                // Code 4 is archived, so the new period is expected to receive only code 3.
                new sal_firmaversicherungen(uow) { key = new FirmaversicherungenKey(7, 4), fk_versicherungenHist = period, Bezeichnung0 = "Alt", Archived = true };
                uow.CommitChanges();
            }
            // The save in the test runs while this session is current; Dispose sets
            // SessionManager.Current back to null.
            SessionManager.NewSession(null, new UserAuthContext { User = new User { Login = "tester" } });
        }

        public void Dispose()
        {
            SessionManager.Current = null;
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void NewPeriodTakesTheCompanyCodesOfThePeriodBeforeButNotTheArchivedOnes()
        {
            // The new period starts in 2021, after the 2020 one, which makes 2020 the period whose
            // codes are copied.
            Bootstrapper.GetInstance<IVersicherungsHistory>().Save(new VersHistory { FkVersicherung = 1, Von = new DateTime(2021, 1, 1), Bemerkung = "2021" });

            var periods = VersicherungsHistory.Data(new Session(), 1);
            Assert.Equal(2, periods.Count);
            var newPeriod = periods.Single(p => p.Bemerkung == "2021");
            var codes = Bootstrapper.GetInstance<FirmaVersicherungDao>().GetData(newPeriod.key_versicherungshist);
            var code = Assert.Single(codes);
            // The copy of code 3 is expected under key (8, 3), where the original has (7, 3), with
            // its label unchanged.
            Assert.Equal(new FirmaversicherungenKey(8, 3), code.Id);
            Assert.Equal("Code 3", code.Bezeichnung0);
        }
    }
}
