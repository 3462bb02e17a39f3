/*
 * Saves an employee, two addresses and a position through the Mitarbeiter, MitarbeiterAdressen and
 * MitarbeiterStelle services from the bootstrapper. It then converts that position with
 * ModelConverter and checks the resulting employment. The constructor sets XPO's default data
 * layer and session on the test database, runs a SQL script and opens a user session for the login
 * tester. Dispose clears the user session and XPO defaults before dropping the database. The
 * asserted values show names trimmed and each address type mapped to one of the employee's two
 * addresses.
 */
using System;
using System.Collections.Generic;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using PayrollAdminBIZ.BIZ.Model;
using WorkingType = Payroll.Enums.WorkingType;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// Persistent rows to the API models through <see cref="ModelConverter"/> as <see cref="Bootstrapper"/> hands it
    /// out, on MariaDB in a database of the test's own.
    /// </summary>
    public class ModelConverterTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public ModelConverterTests()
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
        public void PositionIsConvertedWithItsEmployeeAndTheAddressesByTheirType()
        {
            var session = XpoDefault.Session;
            var firma = new sal_firma(session) { key_firma = Firma.STD_FIRMA_KEY };
            firma.Save();
            // Both addresses refer to locality key 10 through fk_plzort.
            new sal_ortschaften(session) { key_plzortnr = 10, plz = "8000", ort = "Zürich", land = "CH" }.Save();
            // The position's name is stored with a trailing space, as the employee's name is
            // below.
            new sal_Stellen(session) { Key_Stelle = 5, FK_Firma = firma, Bezeichnung0 = "Lehrer " }.Save();
            new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "1", FK_Firma = firma }.Save();
            // Name is saved with a trailing space, and the conversion is expected to yield Muster
            // without it.
            Bootstrapper.GetInstance<Mitarbeiter>().Save(new PersStruct { Key_mitarbeiter = 1, PersNr = "1", Name = "Muster ", Vorname = "Anna" });
            // Type 1, with lohnblattadresse set, is expected as EmploymentDomicileAddress and type
            // 2 as HometownAddress. Each street is joined with its house number, for example
            // Dorfweg and 3 give "Dorfweg 3".
            Bootstrapper.GetInstance<MitarbeiterAdressen>().Save(new List<MitarbeiterAdressenStruct>
            {
                new MitarbeiterAdressenStruct { adressnr = 1, strasse = "Dorfweg", houseNr = "3", fk_plzort = 10, fk_adresstyp = 2 },
                new MitarbeiterAdressenStruct { adressnr = 2, strasse = "Bahnhofstrasse", houseNr = "1", fk_plzort = 10, fk_adresstyp = 1, lohnblattadresse = 1 }
            }, 1);
            // Save's return value is the key that is later passed to MitarbeiterStelle.DataStruct.
            var positionKey = Bootstrapper.GetInstance<MitarbeiterStelle>().Save(new StelleStruct
            {
                Key_MaStelle = -1, fk_mitarbeiter = 1, FK_Stelle = 5, Stelle_Eintritt = new DateTime(2020, 1, 1), Stelle_Pensum = 80
            }, ohneBUR: true);
            // A fresh default session makes the converter read the saved rows rather than objects
            // cached by the session that wrote them.
            XpoDefault.Session = new Session();
            var converter = Bootstrapper.GetInstance<ModelConverter>();
            converter.Init();

            var employment = converter.Convert(MitarbeiterStelle.DataStruct(positionKey));

            Assert.Equal(new DateTime(2020, 1, 1), employment.EntryDate);
            Assert.Equal(80, employment.ActivityRate);
            Assert.Equal(WorkingType.Fixed, employment.WorkingType);
            Assert.Equal("Muster", employment.Employee.LastName);
            Assert.Equal("Bahnhofstrasse 1", employment.Employee.EmploymentDomicileAddress.Street);
            Assert.Equal("8000", employment.Employee.EmploymentDomicileAddress.Locality.Zip);
            Assert.Equal("Dorfweg 3", employment.Employee.HometownAddress.Street);
        }
    }
}
