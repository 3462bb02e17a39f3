/*
 * Each test gets a fresh MariaDB database with the XPO schema, the spu_GetUniqueNumber script, the
 * standard firm row and a logged-in session user. It then works on cost centres or the account
 * import through the container. Results are read back through the static list methods. Dispose
 * clears the session user and the XPO defaults before the database is dropped, so no test sees
 * another's rows.
 */
using System;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using PayrollAdminBIZ.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// Cost centres and accounts of a payroll run through <see cref="Kostenstelle"/> and <see cref="FibuKonto"/> as
    /// <see cref="Bootstrapper"/> hands them out, on MariaDB in a database of the test's own.
    /// </summary>
    public class CostCentreTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public CostCentreTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            _database.RunScript("spu_GetUniqueNumber.sql");
            XpoDefault.Session = new Session();
            new sal_firma(XpoDefault.Session) { key_firma = Firma.STD_FIRMA_KEY }.Save();
            // The first test expects this login in the created cost centre's insertuser, compared
            // after Trim.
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
        public void RunWithoutCostCentreGetsOneThatIsCopiedWithItsKeyToTheNextRun()
        {
            var costCentres = Bootstrapper.GetInstance<Kostenstelle>();

            // CheckData is called twice for run 1, yet the asserts expect a single cost centre, so
            // a second call must not add another one.
            costCentres.CheckData(1);
            costCentres.CheckData(1);
            // Copying run 1 into run 2 is expected to keep both key_kst and kstnr, not only the
            // number.
            Kostenstelle.Copy(1, 2);

            var created = Assert.Single(Kostenstelle.DataList(1));
            var copy = Assert.Single(Kostenstelle.DataList(2));
            Assert.Equal(created.key.key_kst, copy.key.key_kst);
            Assert.Equal(created.kstnr, copy.kstnr);
            Assert.Equal("tester", created.insertuser.Trim());
        }

        [Fact]
        public void StandardChartOfAccountsIsImportedWithEveryAccountAndItsCurrency()
        {
            // The currency rows are saved before the import, which is expected to link account
            // 1001 to key 2 and account 8900 to key 1.
            foreach (var key in new[] { 1, 2, 16, 26 })
                new sal_waehrungen(XpoDefault.Session) { key_waehrung = key }.Save();

            Bootstrapper.GetInstance<FibuKonto>().ImportStandardKontoplan(1);

            var accounts = FibuKonto.DataList2(1);
            Assert.Equal(185, accounts.Count);
            Assert.Equal(2, accounts.Single(x => x.fibukontonr == "1001").fk_waehrung.key_waehrung);
            Assert.Equal(1, accounts.Single(x => x.fibukontonr == "8900").fk_waehrung.key_waehrung);
        }
    }
}
