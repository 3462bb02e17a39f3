/*
 * Each test registers every persistent class of the model assembly with the data layer and
 * installs spu_GetUniqueNumber. It then checks that SynchronizeCounters raises a counter row
 * lagging behind the stored keys to the highest key. After that, DBHelper.GetUNIQUEKey hands out
 * the next key. Every test runs on a database of its own. Dispose resets the XPO defaults and the
 * container, then drops the database.
 */
using System;
using System.Data.SqlClient;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Service;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The id counters (<c>sal_xxcounters</c>) through <see cref="CounterService"/> as <see cref="Bootstrapper"/> hands
    /// it out, on MariaDB in a database of the test's own with the whole schema and the key procedure installed.
    /// </summary>
    public class CounterTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public CounterTests()
        {
            var dictionary = new ReflectionDictionary();
            // Registers all persistent classes of the model assembly with the data layer, not only
            // the ones a test touches.
            dictionary.GetDataStoreSchema(new[] { typeof(sal_familienak).Assembly });
            XpoDefault.DataLayer = new SimpleDataLayer(dictionary, new MSSqlConnectionProvider(new SqlConnection(_database.ConnectionString), AutoCreateOption.DatabaseAndSchema));
            _database.RunScript("spu_GetUniqueNumber.sql");
            XpoDefault.Session = new Session();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            Bootstrapper.Dispose();
            _database.Dispose();
        }

        [Fact]
        public void SynchronizeBringsACounterBehindUpToTheHighestKeySoTheNextKeyFollowsIt()
        {
            using (var session = new Session())
            {
                new sal_familienak(session) { key_familienak = 3, bezeichnung = "FAK ZH" }.Save();
                new sal_familienak(session) { key_familienak = 7, bezeichnung = "FAK BE" }.Save();
                // Counter 2 trails the keys 3 and 7 saved above, so after synchronizing it should
                // read 7, and the next unique key should be 8.
                session.ExecuteNonQuery("INSERT INTO sal_xxcounters (key_counter, counter) VALUES ('sal_familienak', 2)");
            }

            Bootstrapper.GetInstance<CounterService>().SynchronizeCounters();

            using (var session = new Session())
                Assert.Equal(7, session.ExecuteScalar("SELECT counter FROM sal_xxcounters WHERE key_counter = 'sal_familienak'"));
            Assert.Equal(8, DBHelper.GetUNIQUEKey("sal_familienak"));
        }
    }
}
