/*
 * Gives each test a new MariaDB database seeded through XPO. The seed holds the standard company,
 * a client wage type 1010 of that company, the tables the import uses and a single version row
 * holding null. The host connection is built only after this seeding. Each test writes the
 * standard zip into the STDLohnarten folder beside the program and runs ImportStandardLohnarten
 * from the Bootstrapper. It then replaces the default session before reading results back. Dispose
 * removes the folder, the connection, the XPO defaults and the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Service;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The standard wage types from their zip beside the program through <see cref="LohnartImportService"/> as
    /// <see cref="Bootstrapper"/> hands it out, over the connection the host builds, on MariaDB in a database of the
    /// test's own. The zip is written as the export writes it.
    /// </summary>
    public class StandardWageTypeImportTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();
        readonly string _folder = Path.Combine(Application.StartupPath, "STDLohnarten");

        public StandardWageTypeImportTests()
        {
            // With DatabaseAndSchema, XPO creates tables for the persistent classes as they are
            // used in this data layer.
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            var firma = new sal_firma(XpoDefault.Session) { key_firma = Firma.STD_FIRMA_KEY };
            firma.Save();
            new sal_lohnarten(XpoDefault.Session) { key = new LohnartenKey(1010, firma), bezeichnung0 = "Eigener Lohn" }.Save();
            // The host's connection creates no tables: they are made here as the data layer above maps them.
            _ = new XPCollection<sal_lauweis_loa>().Count + new XPCollection<sal_lohnartenIndividuelleBasen>().Count;
            // The single version row starts with a null LohnartVersion, which stands for no import
            // yet. float(53) holds a double, so values such as 2.1 read back as written.
            XpoDefault.Session.ExecuteNonQuery("create table sal_version (LohnartVersion float(53))");
            XpoDefault.Session.ExecuteNonQuery("insert into sal_version (LohnartVersion) values (null)");
            // Built after the seeding so that the host connection works on the tables and rows
            // created above.
            ConnectionFactory.Build(new Model.Xml.Client
            {
                Catalog = _database.Name,
                DBServer = new Model.Xml.Server { Name = TestDatabase.Server, DBUser = "payroll", DBPassword = "payroll" }
            });
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
            ConnectionFactory.Dispose();
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        /// <summary>
        /// Writes the zip through the same ZipService the export uses, under the file name
        /// STDLohnarten.zip in the folder the import reads from.
        /// </summary>
        void WriteZip(double version, params SalaryItem[] items) => ZipServiceProvider.GetLohnartenZipService()
            .ExportZip(new SalaryItemExportModel { Version = version, SalaryItems = items.ToList() }, Path.Combine(_folder, "STDLohnarten.zip"));

        [Fact]
        public void StandardWageTypesAreImportedOnceForAVersion()
        {
            WriteZip(2.1, new SalaryItem { Key_Lohnart = 1000, Standard = true, bezeichnung0 = "Monatslohn", loastatus = 1 });
            var import = Bootstrapper.GetInstance<LohnartImportService>();

            import.ImportStandardLohnarten();
            // A new default session, so the checks below do not reuse objects held by the session
            // that did the seeding.
            XpoDefault.Session = new Session();
            Assert.Equal("Monatslohn", Lohnart.Data(1000).bezeichnung0);
            Assert.Equal(2.1, Bootstrapper.GetInstance<Version>().LohnartVersion);
            Assert.True(import.IsStandard(1000));

            // After 1000 is deleted, a second import of the same zip finds version 2.1 already
            // stored and must not bring the wage type back.
            Bootstrapper.GetInstance<Lohnart>().Delete(1000);
            import.ImportStandardLohnarten();

            Assert.Null(Lohnart.Data(1000));
        }

        [Fact]
        public void ANewerVersionAddsItsWageTypesAndLeavesAClientsOwnWageTypeOfTheSameNumber()
        {
            // The stored version is set to 2.1 before a 2.2 zip is written, so the import sees a
            // newer version.
            Bootstrapper.GetInstance<Version>().LohnartVersion = 2.1;
            WriteZip(2.2, new SalaryItem { Key_Lohnart = 1000, Standard = true, bezeichnung0 = "Monatslohn" },
                new SalaryItem { Key_Lohnart = 1010, Standard = true, bezeichnung0 = "Stundenlohn" });

            Bootstrapper.GetInstance<LohnartImportService>().ImportStandardLohnarten();

            XpoDefault.Session = new Session();
            Assert.Equal("Monatslohn", Lohnart.Data(1000).bezeichnung0);
            // The zip carries "Stundenlohn" for 1010, but the client's own wage type, seeded in
            // the constructor, keeps its name.
            Assert.Equal("Eigener Lohn", Lohnart.Data(1010).bezeichnung0);
            Assert.Equal(2.2, Bootstrapper.GetInstance<Version>().LohnartVersion);
        }
    }
}
