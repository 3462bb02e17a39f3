/*
 * Checks the import into the bank master through the connection the host builds. The constructor
 * writes two banks through a data layer of its own, then builds the host connection to the test
 * database and opens a session for user "tester". Each test imports a list through
 * Clearing.UpdateOrInsert. It then sets the default session to one from ConnectionFactory and
 * reads the banks back. Dispose clears the session manager and the connection before it drops the
 * database.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model.API;
using PayrollAdminBIZ.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The bank master through the connection the host builds (<see cref="ConnectionFactory.Build"/> with a client
    /// whose server is the MariaDB on this machine): an import updates the banks it names and soft-deletes the others.
    /// </summary>
    public class ClearingTests : System.IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public ClearingTests()
        {
            // The seeding layer and its unit of work are disposed at the end of the block, so
            // their rows are committed before the host connection opens.
            using (var layer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema))
            using (var uow = new UnitOfWork(layer))
            {
                // Bank 1 (clearing number 230) is the one every import names. Bank 2 (700) is
                // never named.
                new sal_bankenstamm(uow) { key_bank = 1, bcnummer = "230", Swift = "UBSWCHZH80A", Bank_Institut = "Alt" };
                new sal_bankenstamm(uow) { key_bank = 2, bcnummer = "700", Swift = "ZKBKCHZZ80A", Bank_Institut = "Weg" };
                uow.CommitChanges();
            }
            ConnectionFactory.Build(new Model.Xml.Client
            {
                Catalog = _database.Name,
                DBServer = new Model.Xml.Server { Name = TestDatabase.Server, DBUser = "payroll", DBPassword = "payroll" }
            });
            // The login "tester" is what insertuser must show after an import.
            SessionManager.NewSession(null, new UserAuthContext { User = new User { Login = "tester" } });
        }

        public void Dispose()
        {
            SessionManager.Current = null;
            ConnectionFactory.Dispose();
            _database.Dispose();
        }

        [Fact]
        public void ImportUpdatesTheNamedBankAndSoftDeletesTheOthers()
        {
            var import = new List<IBankenstammModel> { new BankenstammModel { Bcnummer = "230", Swift = "UBSWCHZH80A", Bank_Institut = "Neu" } };

            new Clearing().UpdateOrInsert(import, null);

            // The default session is set only after the import, so the reads go through the host's
            // connection.
            XpoDefault.Session = ConnectionFactory.GetSession();
            var banks = new Clearing().Data().ToList();
            // Data() returns only banks that are not soft-deleted, which leaves just bank 230 with
            // its new name.
            Assert.Equal("Neu", Assert.Single(banks).Bank_Institut);
            // Bank 700 was missing from the import, so it stays in the table with isdeleted set.
            Assert.True(Clearing.Data(2).isdeleted);
            Assert.Equal("tester", Clearing.Data(1).insertuser);
        }

        [Fact]
        public void ABankImportedWithoutBcArtCanBeImportedAgain()
        {
            var import = new List<IBankenstammModel> { new BankenstammModel { Bcnummer = "230", Swift = "UBSWCHZH80A", Bank_Institut = "Neu" } };
            // The same import runs twice, and the second pass must succeed on the row the first
            // pass left without a bcart.
            new Clearing().UpdateOrInsert(import, null);

            new Clearing().UpdateOrInsert(import, null);

            XpoDefault.Session = ConnectionFactory.GetSession();
            // bcart is still null after both passes.
            Assert.Null(Clearing.Data(1).bcart);
        }

        [Fact]
        public void BanksSharingAClearingNumberAreToldApartByTheirSwiftCode()
        {
            // AutoCreateOption.None works on the schema that already exists; this layer only adds
            // a third bank that shares clearing number 230 with bank 1.
            using (var layer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.None))
            using (var uow = new UnitOfWork(layer))
            {
                new sal_bankenstamm(uow) { key_bank = 3, bcnummer = "230", Swift = "UBSWCHZH12A", Bank_Institut = "Filiale" };
                uow.CommitChanges();
            }
            var import = new List<IBankenstammModel> { new BankenstammModel { Bcnummer = "230", Swift = "UBSWCHZH12A", Bank_Institut = "Neu" } };

            new Clearing().UpdateOrInsert(import, null);

            XpoDefault.Session = ConnectionFactory.GetSession();
            // Only bank 3 is expected to stay active: its Swift code chose it over bank 1, which
            // shares the same clearing number.
            Assert.Equal(3, Assert.Single(new Clearing().Data()).key_bank);
            Assert.Equal("Neu", Clearing.Data(3).Bank_Institut);
            // Bank 1 keeps its old name, so the import did not touch it even though it has the
            // same clearing number.
            Assert.Equal("Alt", Clearing.Data(1).Bank_Institut);
        }
    }
}
