/*
 * Checks that deleting entry/exit notices by a date removes every notice of that date's year and
 * keeps the rest. The constructor points XPO's default data layer and session at the test's own
 * database. The test saves and deletes through the container's EmaDao and reads the result back
 * through the same DAO. Dispose clears both XPO defaults before dropping the database, so later
 * test classes do not start on this connection.
 */
using System;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using Payroll.Model.Impl;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// Entry/exit notices through <see cref="EmaDao"/> as <see cref="Bootstrapper"/> hands it out, on MariaDB in a
    /// database of the test's own.
    /// </summary>
    public class EntryExitNoticeTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public EntryExitNoticeTests()
        {
            // DatabaseAndSchema lets XPO create the database and the notice tables on first use.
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
        public void DeleteByDateRemovesTheNoticesOfThatWholeYearOnly()
        {
            var notices = Bootstrapper.GetInstance<EmaDao>();
            notices.Save(new Ema { FkEmployeeId = 5, Date = new DateTime(2024, 1, 31), InsuranceType = EmaType.Ahv });
            notices.Save(new Ema { FkEmployeeId = 5, Date = new DateTime(2024, 11, 30), InsuranceType = EmaType.Bvg });
            notices.Save(new Ema { FkEmployeeId = 5, Date = new DateTime(2025, 1, 31), InsuranceType = EmaType.Fak });

            // The date is 30 June 2024, yet the test expects both the January and the November
            // 2024 notices to go and the January 2025 one to stay, so the year decides, not the
            // month.
            notices.Delete(new DateTime(2024, 6, 30));

            Assert.False(notices.HasData(new DateTime(2024, 1, 1)));
            var left = Assert.Single(notices.ByEmployee(5));
            Assert.Equal(EmaType.Fak, left.InsuranceType);
        }
    }
}
