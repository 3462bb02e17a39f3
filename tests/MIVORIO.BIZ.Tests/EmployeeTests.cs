using System;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mdo;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The employee side of 004 against MariaDB, in a database of its own that is created with the schema and
    /// dropped afterwards.
    /// </summary>
    public class EmployeeTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public EmployeeTests()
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
        public void PositionStatisticsAreReadWithTheirStoredCodesAndAnUnknownCodeAsNone()
        {
            using (var session = new Session())
            {
                new sal_stellestat(session)
                {
                    FkStelleKey = 7, Ausbildung = (int)Ausbildung.UniversityBachelor, Beruflichestellung = 99,
                    Monatslohn = true, Bezeichnung0 = "Statistik"
                }.Save();
            }

            var dao = new StelleStatisticDao();
            var statistic = dao.ByStelle(7);

            Assert.Equal(7, statistic.EmploymentId);
            Assert.Equal(Ausbildung.UniversityBachelor, statistic.Ausbildung);
            Assert.Null(statistic.BeruflicheStellung);
            Assert.True(statistic.Monatslohn);
            Assert.Equal("Statistik", statistic.Bezeichnung0);
            Assert.Equal(8, dao.ByStelle(8).EmploymentId);
        }
    }
}
