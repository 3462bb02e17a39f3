/*
 * Tests that read employees from a payroll database and export them, joining reader, data
 * provider, validator and export service the same way in every test. The constructor creates the
 * whole schema of the persistent classes in a fresh MariaDB database through XPO. It then writes
 * one firm, one bank and three employees, each with address, position with salary, child and
 * payout. Read runs the validating reader over a login to that database. Export writes the first
 * two items to a temp file that the tests deserialize.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ImportExportService.API.Definitions;
using ImportExportService.API.Model;
using ImportExportService.API.Service;
using ImportExportService.PersonenData;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Connection;
using Newtonsoft.Json;
using TopalLohnDataExporter.Connections;
using TopalLohnDataExporter.Reader;
using Xunit;
using Payroll.Tests;

namespace TopalLohnDataExporter.Tests
{
    /// <summary>
    /// Read and export as the window joins them (reader, provider, 005's builder, export service) against MariaDB
    /// (server from PAYROLL_TEST_DB_SERVER, default 127.0.0.1, login payroll/payroll), in a database of its own
    /// that is created through the XPO stand-in and dropped afterwards. The firm's key is 7 (the exporter opens no
    /// session, so no firm is chosen). P001 and P002 are complete; P003 has no pay-slip address.
    /// </summary>
    public class ExporterTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();
        readonly string _file = Path.GetTempFileName();
        readonly DbConnection _login;

        public ExporterTests()
        {
            _login = new DbConnection { ServerName = TestDatabase.Server, Catalog = _database.Name, DBUser = "payroll", DBPassword = "payroll" };
            // The whole schema of 004's persistent classes, as a payroll database holds it.
            var dictionary = new ReflectionDictionary();
            // Every persistent class of the assembly enters the dictionary, so auto-create builds
            // all its tables, not only the ones written below.
            dictionary.GetDataStoreSchema(new[] { typeof(sal_mitarbeiter).Assembly });
            using (var layer = new SimpleDataLayer(dictionary, new MSSqlConnectionProvider(new SqlConnection(_database.ConnectionString), AutoCreateOption.DatabaseAndSchema)))
            using (var uow = new UnitOfWork(layer))
            {
                var firma = new sal_firma(uow) { key_firma = 7 };
                var bank = new sal_bankenstamm(uow) { key_bank = 1, ort = "Zürich", bcnummer = "700", Swift = "ZKBKCHZZ80A" };
                Employee(uow, firma, bank, 1, "P001", "Muster", "Hans", true);
                Employee(uow, firma, bank, 2, "P002", "Beispiel", "Eva", true);
                Employee(uow, firma, bank, 3, "P003", "Fehler", "Max", false);
                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Most values derive from key so the asserts can tell employees apart: key 1 gives salary
        /// 5001, child "Kind1" and birth day 1; key 2 gives account "CH002". The position's key is
        /// 10 + key, and lohnblatt false stores the address with lohnblattadresse 0.
        /// </summary>
        static void Employee(UnitOfWork uow, sal_firma firma, sal_bankenstamm bank, int key, string persNr, string name, string vorname, bool lohnblatt)
        {
            var ma = new sal_mitarbeiter(uow) { key_mitarbeiter = key, FK_Firma = firma, template = 0, PersNr = persNr, Name = name, Vorname = vorname, GebDatum = new DateTime(1980, 1, key) };
            new sal_mitarbeiteradressen(uow) { key = new MitarbeiteradressenKey(ma, 1), strasse = "Bahnhofstrasse " + key, lohnblattadresse = lohnblatt ? 1 : 0 };
            var stelle = new sal_xxmitarbeiterstelle(uow) { Key_MaStelle = 10 + key, fk_mitarbeiter = ma, Stelle_Eintritt = new DateTime(2020, 1, 1), Stelle_Aktiv = 1, Stelle_Pensum = 100,
                FK_EinAustritt = new sal_mitarbeitereinaustritt(uow) { key_eintritt = key }, FK_Stelle = new sal_Stellen(uow) { Key_Stelle = key } };
            new sal_mitarbeitersalaer(uow) { key = new SalaerKey(stelle, 1), Wert = 5000 + key };
            new sal_mitarbeiterkinder(uow) { key = new MitarbeiterkinderKey(ma, 1), name = name, vorname = "Kind" + key, gebdatum = new DateTime(2010, 1, key) };
            new sal_mitarbeiterauszahlung(uow) { key = new MitarbeiterauszahlungKey(ma, 1), prioritaet = 1, kontonr = "CH00" + key, fk_clearingnr = bank };
        }

        public void Dispose()
        {
            // The process-wide connection closes before its database is dropped.
            ConnectionFactory.Dispose();
            File.Delete(_file);
            _database.Dispose();
        }

        List<ImportExportDataItem> Read(out List<IErrorLog> errors) =>
            new TopalLohnDataReader().DataProvider(new TopalLohnDataProvider(new ConnectionService(_login)))
                .ModelValidator(new PersonDataValidator()).Read(null, out errors);

        List<ImportExportDataItem> Export(Format format)
        {
            var items = Read(out _);
            // Take(2) exports only the two complete employees; the export must succeed with an
            // empty error list, while the read's errors are ignored.
            Assert.True(ImpExpServiceProvider.GetPersonenDataExportService(format).Export(new WriterOptions { File = _file }, items.Take(2).ToList(), out var errors));
            Assert.Empty(errors);
            return items;
        }

        [Fact]
        public void ReadsEveryEmployeeWithNestedDataAndFlagsTheOneWithoutPaySlipAddress()
        {
            var items = Read(out var errors);

            // P003 is still read and listed although it gets an error.
            Assert.Equal(new[] { "P001", "P002", "P003" }, items.Select(x => x.Person.PersNr));
            var hans = items[0];
            Assert.Equal("Bahnhofstrasse 1", hans.Person.Lohnblattadresse.Strasse);
            Assert.Equal("Kind1", hans.Person.Kinder.Single().Vorname);
            Assert.Equal("ZKBKCHZZ80A", hans.Person.Auszahlungen.Single().Konto.Clearing);
            Assert.Equal(5001, hans.Stelle.SalärData.Single().Value);
            // The single validation error carries the person's PersNr as Source.
            Assert.Equal("P003", errors.Single().Source);
        }

        [Fact]
        public void ExportsTheSelectionAsJson()
        {
            Export(Format.Json);

            // Read back with Json.NET directly, type names handled, not through the service.
            var written = JsonConvert.DeserializeObject<List<ImportExportDataItem>>(File.ReadAllText(_file), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
            Assert.Equal(new[] { "P001", "P002" }, written.Select(x => x.Person.PersNr));
            Assert.Equal("Kind2", written[1].Person.Kinder.Single().Vorname);
        }

        [Fact]
        public void ExportsTheSelectionAsXml()
        {
            Export(Format.Xml);

            List<ImportExportDataItem> written;
            using (var reader = new StreamReader(_file))
                written = (List<ImportExportDataItem>)new XmlSerializer(typeof(List<ImportExportDataItem>)).Deserialize(reader);
            Assert.Equal(new[] { "P001", "P002" }, written.Select(x => x.Person.PersNr));
            // "CH00" plus key 2 of the second employee.
            Assert.Equal("CH002", written[1].Person.Auszahlungen.Single().Konto.KontoNr);
        }
    }
}
