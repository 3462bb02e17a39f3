/*
 * Checks a wage type's life cycle through the container-supplied Lohnart service against a
 * database of the test's own. The constructor points XPO's default data layer and session at that
 * database, seeds the standard firm and opens a session context for user "tester". The test then
 * saves, reads back and deletes wage type 505. Dispose clears these process-wide defaults before
 * disposing the database, so later tests do not reuse them.
 */
using System;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using PayrollAdminBIZ.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// A wage type through <see cref="Lohnart"/> as <see cref="Bootstrapper"/> hands it out, on MariaDB in a database
    /// of the test's own.
    /// </summary>
    public class WageTypeTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public WageTypeTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            new sal_firma(XpoDefault.Session) { key_firma = Firma.STD_FIRMA_KEY, bezeichnung = "Muster AG" }.Save();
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
        public void WageTypeIsSavedReadBackAndRemovedOnDelete()
        {
            var wageTypes = Bootstrapper.GetInstance<Lohnart>();

            Assert.Equal(505, wageTypes.Save(new LoaStruct { Key_Lohnart = 505, Bezeichnung0 = " Bonus ", loastatus = 1, fk_loaklasse = 9 }, bNeu: true));
            // A new default session makes the reads below go to the database rather than to
            // objects still held by the session that saved.
            XpoDefault.Session = new Session();

            var wageType = wageTypes.DataStru(505);
            Assert.Equal("Bonus", wageType.Bezeichnung0);
            Assert.Equal(505, wageType.fk_loaklasse);
            Assert.Equal(Firma.STD_FIRMA_KEY, wageType.FK_Firma);
            Assert.Equal("tester", Lohnart.Data(505).insertuser);

            wageTypes.Delete(505);

            // The row is looked up by its composite key of number and standard firm in yet another
            // session, so no cached object can hide the deletion.
            Assert.Null(new Session().GetObjectByKey<sal_lohnarten>(new LohnartenKey(505, Firma.StandardFirmaData(new Session()))));
        }
    }
}
