/*
 * Checks how the BVG DAO picks one record for an employee and a cut-off date, over a fresh
 * database bound to XPO's global data layer and session for the life of the test instance. Four
 * records across two employees separate the two rules. A sent record on or before the date wins.
 * Otherwise the latest record of any state before the date is taken.
 */
using System;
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
    /// Pension (BVG) data through <see cref="BvgDataDao"/> as <see cref="Bootstrapper"/> hands it out, on MariaDB in a
    /// database of the test's own.
    /// </summary>
    public class PensionDataTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public PensionDataTests()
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
        public void LatestByDateTakesTheLatestSentRecordElseTheLatestOfAny()
        {
            var data = Bootstrapper.GetInstance<BvgDataDao>();
            data.Save(new BvgData { FkMitarbeiterId = 5, Date = new DateTime(2024, 1, 1), Value = 1, Sent = true });
            data.Save(new BvgData { FkMitarbeiterId = 5, Date = new DateTime(2024, 3, 1), Value = 3 });
            data.Save(new BvgData { FkMitarbeiterId = 6, Date = new DateTime(2024, 2, 1), Value = 2 });
            data.Save(new BvgData { FkMitarbeiterId = 6, Date = new DateTime(2024, 4, 1), Value = 4, Sent = true });

            // Employee 5 has an unsent record in March that is later, but the sent record of
            // January wins, so Value is 1.
            Assert.Equal(1, data.LatestByDate(new DateTime(2024, 3, 31), 5).Value);
            // The only sent record of employee 6, in April, lies after 31 March. The fallback
            // therefore takes the latest record of any state, February, with Value 2.
            Assert.Equal(2, data.LatestByDate(new DateTime(2024, 3, 31), 6).Value);
        }
    }
}
