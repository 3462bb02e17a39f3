using System;
using System.Data.SqlClient;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Qst2021.API;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The withholding-tax model (<see cref="IQstModelService"/> as <see cref="Bootstrapper"/> hands it out, the
    /// service the payroll run asks) against MariaDB, in a database of its own that is created with the schema and
    /// dropped afterwards.
    /// </summary>
    public class QstModelTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public QstModelTests()
        {
            // The model reads many tables, so every table of the part is created first.
            var dictionary = new ReflectionDictionary();
            dictionary.GetDataStoreSchema(new[] { typeof(sal_mitarbeiter).Assembly });
            XpoDefault.DataLayer = new SimpleDataLayer(dictionary, new MSSqlConnectionProvider(new SqlConnection(_database.ConnectionString), AutoCreateOption.DatabaseAndSchema));
            XpoDefault.Session = new Session();
        }

        public void Dispose()
        {
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void EmployeeTaxedInGenevaGetsTheAnnualModelForEachMonthUpToTheRun()
        {
            using (var session = new Session())
            {
                var firma = new sal_firma(session) { key_firma = Firma.STD_FIRMA_KEY };
                firma.Save();
                var jahr = new sal_firmaLohnlaufjahr(session) { key_jahr = 2024, fk_firma = firma };
                jahr.Save();
                var run = new sal_firmaLohnlaeufe(session) { key_Lohnlauf = 1, fk_jahr = jahr, aktiv = 1, abrechnungsdatum = new DateTime(2024, 2, 29) };
                run.Save();
                var anna = new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "1", Name = "Muster", FK_Firma = firma };
                anna.Save();
                new sal_mitarbQstCodeHist(session) { FK_Mitarbeiter = anna, fk_lohnlauf = run, fk_kanton = (int)Canton.GE, QstCode = "A0N" }.Save();
            }

            var model = Bootstrapper.GetInstance<IQstModelService>().Get(Mitarbeiter.Data(1));

            Assert.Collection(model.Data,
                january => Assert.Equal((new DateTime(2024, 1, 1), ModelType.Jahresmodell, "GE"), (january.Date, january.ModelType, january.Canton)),
                february => Assert.Equal((new DateTime(2024, 2, 1), ModelType.Jahresmodell, "GE"), (february.Date, february.ModelType, february.Canton)));
        }
    }
}
