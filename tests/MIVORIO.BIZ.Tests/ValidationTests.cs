using System;
using System.Linq;
using System.Data.SqlClient;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Validation.FkChecker;
using MIVORIO.BIZ.Validation.Services;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The delete-time usage checks (<see cref="FkCheckerProvider"/> as <see cref="Bootstrapper"/> hands it out)
    /// against MariaDB, in a database of its own that is created with the schema and dropped afterwards.
    /// </summary>
    public class ValidationTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public ValidationTests()
        {
            // The employee list and the DAOs read many tables, so every table of the part is created first.
            var dictionary = new ReflectionDictionary();
            dictionary.GetDataStoreSchema(new[] { typeof(sal_mitarbeiter).Assembly });
            using (var layer = new SimpleDataLayer(dictionary, new MSSqlConnectionProvider(new SqlConnection(_database.ConnectionString), AutoCreateOption.DatabaseAndSchema)))
            using (var session = new Session(layer))
            {
                Seed(session);
            }
            ConnectionFactory.Build(new Model.Xml.Client
            {
                Catalog = _database.Name,
                DBServer = new Model.Xml.Server { Name = TestDatabase.Server, DBUser = "payroll", DBPassword = "payroll" }
            });
        }

        public void Dispose()
        {
            ConnectionFactory.Dispose();
            _database.Dispose();
        }

        /// <summary>
        /// Departments 3 and 4 of the standard firm, whose active run is March 2024; an employee's position in
        /// department 3; a workplace (BUR) in order and one without hours whose number has a wrong check digit.
        /// </summary>
        static void Seed(Session session)
        {
            var firma = new sal_firma(session) { key_firma = Firma.STD_FIRMA_KEY };
            firma.Save();
            var jahr = new sal_firmaLohnlaufjahr(session) { key_jahr = 2024, fk_firma = firma };
            jahr.Save();
            new sal_firmaLohnlaeufe(session) { key_Lohnlauf = 1, fk_jahr = jahr, aktiv = 1, abrechnungsdatum = new DateTime(2024, 3, 31) }.Save();
            var abteilung = new sal_abteilungen(session) { key_abteilung = 3, fk_Firma = firma, Bezeichnung0 = "Buchhaltung" };
            abteilung.Save();
            new sal_abteilungen(session) { key_abteilung = 4, fk_Firma = firma, Bezeichnung0 = "Lager" }.Save();
            var stelle = new sal_Stellen(session) { Key_Stelle = 5, FK_Firma = firma };
            stelle.Save();
            var anna = new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", Vorname = "Anna", FK_Firma = firma };
            anna.Save();
            new sal_xxmitarbeiterstelle(session) { Key_MaStelle = 10, fk_mitarbeiter = anna, FK_Stelle = stelle, FK_Abteilung = abteilung, Stelle_Aktiv = 1, Stelle_Eintritt = new DateTime(2020, 1, 1) }.Save();
            new sal_bur(session) { BUR_ID = 1, Nr = "A12345677", PLZOrt_ID = 10, Stunden = 42, Lektionen = 1 }.Save();
            new sal_bur(session) { BUR_ID = 2, Nr = "A12345670", PLZOrt_ID = 10, Stunden = 0, Lektionen = 1 }.Save();
        }

        [Fact]
        public void DepartmentOfAnActivePositionMayNotBeDeleted()
        {
            var checker = Bootstrapper.GetInstance<FkCheckerProvider>().GetValidator(FkType.Abteilungen);

            var used = checker.CheckFk(3);
            Assert.False(used.Result);
            Assert.Contains("Muster", Assert.Single(used.errorMessage));
            Assert.True(checker.CheckFk(4).Result);
        }

        [Fact]
        public void WorkplaceWithoutHoursAndAWrongCheckDigitIsReported()
        {
            var result = Bootstrapper.GetInstance<BurValidatorService>().Validate().Result;

            Assert.False(result.IsSuccess);
            Assert.Equal(new[]
            {
                Resources.BurValidator_ValidateBur_Keine_Stunden_auf_BUR_definiert,
                string.Format(Resources.BurValidator_ValidateBur_Falsche_BUR_Nummer__0_, Resources.BUR_VAL_ERR_CHECKSUM)
            }, result.Error.Select(e => e.Error));
        }
    }
}
