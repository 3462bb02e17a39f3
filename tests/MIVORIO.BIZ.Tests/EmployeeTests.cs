/*
 * Each test gets its own MariaDB database with spu_GetUniqueNumber installed and a session user
 * logged in. It then works on an employee through the business objects from the container, or
 * through a DAO. SeedEmployee writes the firm, a postal place, a position and employee 1 straight
 * through the default session, so tests start from a stored employee. The tests cover reading
 * position statistics, saving and reading back an employee with an address and a position,
 * refusing to delete an employee with calculation rows, and spotting duplicate personnel numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using PayrollAdminBIZ.BIZ.Model;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The employee side of 004 against MariaDB, through the business objects as <see cref="Bootstrapper"/> hands
    /// them out, in a database of its own that is created with the schema and dropped afterwards. The employee row
    /// itself is seeded: creating one passes the licence check, which stays in force.
    /// </summary>
    public class EmployeeTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public EmployeeTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            _database.RunScript("spu_GetUniqueNumber.sql");
            XpoDefault.Session = new Session();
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
        public void PositionStatisticsAreReadWithTheirStoredCodesAndAnUnknownCodeAsNone()
        {
            using (var session = new Session())
            {
                new sal_stellestat(session)
                {
                    // Beruflichestellung 99 is stored directly, and the read-back is expected to
                    // give null for it, while Ausbildung keeps its stored code.
                    FkStelleKey = 7, Ausbildung = (int)Commons.Ausbildung.UniversityBachelor, Beruflichestellung = 99,
                    Monatslohn = true, Bezeichnung0 = "Statistik"
                }.Save();
            }

            var dao = new StelleStatisticDao();
            var statistic = dao.ByStelle(7);

            Assert.Equal(7, statistic.EmploymentId);
            Assert.Equal(Commons.Ausbildung.UniversityBachelor, statistic.Ausbildung);
            Assert.Null(statistic.BeruflicheStellung);
            Assert.True(statistic.Monatslohn);
            Assert.Equal("Statistik", statistic.Bezeichnung0);
            // ByStelle for a position without a stored row still returns an object carrying the
            // asked id, 8.
            Assert.Equal(8, dao.ByStelle(8).EmploymentId);
        }

        /// <summary>
        /// Saves on XpoDefault.Session and returns employee 1 so callers can attach rows to it.
        /// Place key 10 and position key 5 are the keys the save test refers to.
        /// </summary>
        static sal_mitarbeiter SeedEmployee()
        {
            var session = XpoDefault.Session;
            var firma = new sal_firma(session) { key_firma = Firma.STD_FIRMA_KEY };
            firma.Save();
            new sal_ortschaften(session) { key_plzortnr = 10, plz = "8000", ort = "Zürich", land = "CH" }.Save();
            new sal_Stellen(session) { Key_Stelle = 5, FK_Firma = firma }.Save();
            var employee = new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "1", FK_Firma = firma };
            employee.Save();
            return employee;
        }

        [Fact]
        public void EmployeeIsSavedWithAnAddressAndAPositionAndReadBack()
        {
            SeedEmployee();

            // PersNr and Name go in with surrounding spaces, and the read-back expects them
            // trimmed.
            Bootstrapper.GetInstance<Mitarbeiter>().Save(new PersStruct { Key_mitarbeiter = 1, PersNr = " 1 ", Name = "Muster ", Vorname = "Anna" });
            // The address is sent with adressnr 7, yet it is expected back with adressnr 1.
            Bootstrapper.GetInstance<MitarbeiterAdressen>().Save(new List<MitarbeiterAdressenStruct>
            {
                new MitarbeiterAdressenStruct { adressnr = 7, strasse = "Bahnhofstrasse", houseNr = "1", fk_plzort = 10, lohnblattadresse = 1 }
            }, 1);
            // The position goes in with Key_MaStelle -1, and Save returns the key it was stored
            // under, which DataStruct reads back below.
            var positionKey = Bootstrapper.GetInstance<MitarbeiterStelle>().Save(new StelleStruct
            {
                Key_MaStelle = -1, fk_mitarbeiter = 1, FK_Stelle = 5, Stelle_Eintritt = new DateTime(2020, 1, 1), Stelle_Pensum = 80
            }, ohneBUR: true);
            // A new default session, so the reads below come from the database rather than from
            // objects held in memory.
            XpoDefault.Session = new Session();

            var employee = Mitarbeiter.Data(1);
            Assert.Equal("Muster", employee.Name);
            Assert.Equal("1", employee.PersNr);
            var address = Assert.Single(Bootstrapper.GetInstance<MitarbeiterAdressen>().Data(1));
            Assert.Equal(1, address.adressnr);
            Assert.Equal(10, address.fk_plzort);
            Assert.Equal("Bahnhofstrasse", address.strasse);
            var position = MitarbeiterStelle.DataStruct(positionKey);
            Assert.Equal(1, position.fk_mitarbeiter);
            Assert.Equal(5, position.FK_Stelle);
            Assert.Equal(new DateTime(2020, 1, 1), position.Stelle_Eintritt);
            Assert.Equal(80, position.Stelle_Pensum);
        }

        [Fact]
        public void EmployeeWithCalculationsIsNotDeleted()
        {
            var employee = SeedEmployee();
            // A sal_jahr row for the employee makes Delete throw ManagedException, and a fresh
            // session still finds employee 1 afterwards.
            new sal_jahr(XpoDefault.Session) { Key_Jahr = 1, FK_Pers = employee }.Save();

            Assert.Throws<ManagedException>(() => Bootstrapper.GetInstance<Mitarbeiter>().Delete(1));
            Assert.NotNull(Mitarbeiter.DataClass(1, new Session()));
        }

        [Fact]
        public void PersonnelNumberOfAnotherEmployeeIsADuplicate()
        {
            var employee = SeedEmployee();
            // Employee 2 shares PersNr 1 within the same firm. Checking "1" for employee 1
            // therefore finds a duplicate, while checking "2" does not.
            new sal_mitarbeiter(XpoDefault.Session) { key_mitarbeiter = 2, PersNr = "1", FK_Firma = employee.FK_Firma }.Save();

            Assert.True(Mitarbeiter.CheckHatDuplicatePersNr("1", 1));
            Assert.False(Mitarbeiter.CheckHatDuplicatePersNr("2", 1));
        }
    }
}
