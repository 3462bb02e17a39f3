/*
 * Data-access objects are created with new and used on a fresh MariaDB database per test, whose
 * schema XPO creates on demand. After each write, the test replaces XpoDefault.Session, so reads
 * go through a session that did not hold the written objects. The assembly attribute turns off
 * parallel test runs, because every test class here swaps the process-wide XpoDefault data layer
 * and session.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using Payroll.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// 004's DAOs, constructed directly, on the default XPO data layer against MariaDB (server from
    /// PAYROLL_TEST_DB_SERVER, default 127.0.0.1, login payroll/payroll), in a database of their own that is
    /// created with the schema and dropped afterwards.
    /// </summary>
    public class DataLayerTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public DataLayerTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void LanguageIsSavedReadBackAndOnlyFlaggedWhenDeleted()
        {
            var dao = new SpracheDao();
            dao.Save(new sal_Sprachen(XpoDefault.Session) { Key_Sprache = 5, kuerzel = "RM", Bezeichnung0 = "Rätoromanisch" });
            // A new default session makes GetKuerzel and GetAll read what Save stored rather than
            // objects the earlier session still holds.
            XpoDefault.Session = new Session();

            Assert.Equal("RM", dao.GetKuerzel(5));
            Assert.Contains(dao.GetAll(), s => s.Id == 5 && s.Bezeichnung0 == "Rätoromanisch");

            // Delete keeps the row: ByPk still finds key 5 afterwards, with only its deleted flag
            // set.
            dao.Delete(5);

            using (var session = new Session())
            {
                var row = dao.ByPk(session, 5);
                Assert.NotNull(row);
                Assert.True(row.deleted);
            }
        }

        [Fact]
        public void ModelDaoSavesWithTheDatabaseKeyReadsBackAndDeletes()
        {
            var dao = new ELMDialogDao();
            // StoryID carries a trailing space, and the read-back value is expected trimmed to
            // "story".
            var model = new ElmDialogModel { StoryID = "story ", RequestID = "req-1", ResponseID = "resp-1", Data = new byte[] { 1, 2, 3 } };

            dao.Save(model);
            // Id must be positive after Save, so Save writes the key the database assigned back
            // into the model.
            Assert.True(model.Id > 0);
            XpoDefault.Session = new Session();

            var read = dao.GetModel(model.Id);
            Assert.Equal("story", read.StoryID);
            Assert.Equal("req-1", read.RequestID);
            Assert.Equal(new byte[] { 1, 2, 3 }, read.Data);

            using (var session = new Session())
            {
                // The delete runs on a separate session, and the default session is replaced
                // afterwards, so GetModel has to reach the database and finds nothing.
                dao.Delete(session, read);
            }
            XpoDefault.Session = new Session();
            Assert.Null(dao.GetModel(model.Id));
        }
    }
}
