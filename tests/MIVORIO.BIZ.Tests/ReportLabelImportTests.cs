/*
 * Checks importing report labels. A label marked standard keeps its text when an import brings the
 * same key, and the import reports it as skipped while it saves the rest. The Payroll connection
 * is registered on the container's connection provider for the test's database and removed again
 * in Dispose. The services from the container therefore read and write that database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons.API.DAL;
using Commons.DAL;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Service;
using Payroll.Tests;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// Report labels through <see cref="ReportLabelsService"/> as <see cref="Bootstrapper"/> hands it out, with the
    /// company database on the connection provider that the container hands on (012's), on MariaDB in a database of
    /// the test's own.
    /// </summary>
    public class ReportLabelImportTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();
        readonly ConnectionProvider _provider = (ConnectionProvider)Bootstrapper.GetInstance<IConnectionProvider>();

        public ReportLabelImportTests()
        {
            _provider.AddConnection(new ConnectionConfig
            {
                Database = Database.Payroll,
                Assemblies = new List<System.Reflection.Assembly> { typeof(sal_report_label).Assembly },
                ConnectionString = _database.ConnectionString,
                AutoCreateOption = AutoCreateOption.DatabaseAndSchema
            });
        }

        public void Dispose()
        {
            _provider.RemoveConnection(Database.Payroll);
            _database.Dispose();
        }

        [Fact]
        public void ImportSkipsAProtectedStandardLabelAndSavesTheOthers()
        {
            // Seeds the protected label, with the same key as the first imported one and Standard
            // set.
            Bootstrapper.GetInstance<ReportLabelsService>().Save(new ReportLabel { Key = "Lohnblatt.Titel", Standard = true, Bezeichnung0 = "Lohnabrechnung" });

            // Neither imported label sets Standard. The existing standard row on Lohnblatt.Titel
            // is what makes the first one skipped.
            Bootstrapper.GetInstance<ReportLabelsService>().ImportAll(new List<ReportLabel>
            {
                new ReportLabel { Key = "Lohnblatt.Titel", Bezeichnung0 = "Neu" },
                new ReportLabel { Key = "Lohnblatt.Datum", Bezeichnung0 = "Datum" }
            }, true, out var skipped);

            Assert.Equal("Lohnblatt.Titel", Assert.Single(skipped).Key);
            // ToDictionary would throw on a repeated key, so this read also shows that the import
            // added no second Lohnblatt.Titel row.
            var labels = Bootstrapper.GetInstance<ReportLabelsService>().GetAll().ToDictionary(x => x.Key, x => x.Bezeichnung0);
            Assert.Equal("Lohnabrechnung", labels["Lohnblatt.Titel"]);
            Assert.Equal("Datum", labels["Lohnblatt.Datum"]);
        }
    }
}
