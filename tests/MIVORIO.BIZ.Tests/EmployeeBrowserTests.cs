/*
 * The tests seed a firm with two employees, a template and positions, then read browser rows
 * through the Mitarbeiter the container hands out. The first test checks AllePersonenData:
 * templates are left out, names come back trimmed and each row carries the later of the employee's
 * positions. The second test rebuilds the data layer with the whole model schema and checks
 * GetBrowserItems. That list keeps templates under a flag and adds salary fields and the
 * nationality. Dispose clears the XPO defaults and the container before the database is dropped.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using System.Data.SqlClient;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MIVORIO.BIZ.ioc;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The employees' browser rows (Mitarbeiter.AllePersonenData, DataBrowser2, as the container hands Mitarbeiter out) against MariaDB, in a database of
    /// its own that is created with the schema and dropped afterwards.
    /// </summary>
    public class EmployeeBrowserTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();

        public EmployeeBrowserTests()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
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
        public void BrowserRowsListTheFirmsEmployeesWithTheirLatestPositionButNoTemplates()
        {
            using (var session = new Session())
            {
                var firma = new sal_firma(session) { key_firma = 1 };
                firma.Save();
                // PersNr and Name carry trailing spaces, and the rows are expected to come back as
                // "2" and "Muster".
                var anna = new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "2 ", Name = "Muster ", Vorname = "Anna", GebDatum = new DateTime(1980, 5, 1), FK_Firma = firma };
                anna.Save();
                new sal_mitarbeiter(session) { key_mitarbeiter = 2, PersNr = "1", Name = "Beispiel", Vorname = "Ben", FK_Firma = firma }.Save();
                // template = 1 marks the row that AllePersonenData is expected to leave out.
                new sal_mitarbeiter(session) { key_mitarbeiter = 3, PersNr = "9", Name = "Vorlage", FK_Firma = firma, template = 1 }.Save();
                new sal_xxmitarbeiterstelle(session) { Key_MaStelle = 10, fk_mitarbeiter = anna, Stelle_Eintritt = new DateTime(2010, 1, 1) }.Save();
                new sal_xxmitarbeiterstelle(session) { Key_MaStelle = 11, fk_mitarbeiter = anna, Stelle_Eintritt = new DateTime(2020, 1, 1) }.Save();
            }

            var rows = Bootstrapper.GetInstance<Mitarbeiter>().AllePersonenData(false);

            // The asserts expect Ben (PersNr 1) first and Anna (PersNr 2) second.
            Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.PersNr));
            // Ben has no position, so his FK_Stelle_Key is null. Anna's is 11, the one of her two
            // positions with the later entry in 2020.
            Assert.Null(rows[0].FK_Stelle_Key);
            Assert.Equal(11, rows[1].FK_Stelle_Key);
            Assert.Equal("Muster", rows[1].Name);
            Assert.Equal(new DateTime(1980, 5, 1), rows[1].GebDatum);
        }

        [Fact]
        public void BrowserItemsCarryTheLatestPositionsSalaryFieldsAndTheNationality()
        {
            // The browser query joins many tables, so every table of the part is created first.
            var dictionary = new ReflectionDictionary();
            // Replaces the data layer set in the constructor with one that knows every persistent
            // class of the model assembly.
            dictionary.GetDataStoreSchema(new[] { typeof(sal_mitarbeiter).Assembly });
            XpoDefault.DataLayer = new SimpleDataLayer(dictionary, new MSSqlConnectionProvider(new SqlConnection(_database.ConnectionString), AutoCreateOption.DatabaseAndSchema));
            // A new default session is needed because the old one was bound to the constructor's
            // data layer.
            XpoDefault.Session = new Session();
            using (var session = new Session())
            {
                var firma = new sal_firma(session) { key_firma = 1 };
                firma.Save();
                var ch = new sal_nationalitaeten(session) { key_nationalitaet = 1, isocode = "CH", bezeichnung0 = "Schweiz " };
                ch.Save();
                var anna = new sal_mitarbeiter(session) { key_mitarbeiter = 1, PersNr = "2", Name = "Muster ", FK_Firma = firma, FK_Nationalitaet = ch };
                anna.Save();
                new sal_mitarbeiter(session) { key_mitarbeiter = 2, PersNr = "9", Name = "Vorlage", FK_Firma = firma, template = 1 }.Save();
                new sal_xxmitarbeiterstelle(session) { Key_MaStelle = 10, fk_mitarbeiter = anna, Stelle_Eintritt = new DateTime(2010, 1, 1) }.Save();
                // Only the later position is active, and the test expects Aktiv true from it.
                var stelle = new sal_xxmitarbeiterstelle(session) { Key_MaStelle = 11, fk_mitarbeiter = anna, Stelle_Eintritt = new DateTime(2020, 1, 1), Stelle_Aktiv = 1 };
                stelle.Save();
                // The value 4200 under code 5004 on position 11 is expected in SalaerFeld4, while
                // SalaerFeld1 stays null.
                new sal_mitarbeitersalaer(session) { key = new SalaerKey(stelle, 5004), Wert = 4200 }.Save();
            }

            var rows = Bootstrapper.GetInstance<Mitarbeiter>().GetBrowserItems();

            // Unlike AllePersonenData, GetBrowserItems keeps the template and marks it through
            // IsTemplate.
            Assert.Equal(new[] { "2", "9" }, rows.Select(r => r.PersNr));
            Assert.Equal(new[] { false, true }, rows.Select(r => r.IsTemplate));
            Assert.Equal("Muster", rows[0].Name);
            Assert.Equal(11, rows[0].FK_Stelle_Key);
            Assert.True(rows[0].Aktiv);
            Assert.Equal(4200, rows[0].SalaerFeld4);
            Assert.Null(rows[0].SalaerFeld1);
            // The country code and the German name come from the nationality row, with the name
            // trimmed.
            Assert.Equal("CH", rows[0].CountryIso);
            Assert.Equal("Schweiz", rows[0].CountryDE);
        }
    }
}
