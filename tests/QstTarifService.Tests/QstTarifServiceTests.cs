/*
 * Tests the QST tariff service built from its StructureMap registry, with the connection provider
 * swapped for one on a fresh MariaDB database. xUnit makes a new instance per test, so each test
 * gets its own database and temp file, both removed in Dispose. Import writes a fixed-width file
 * with a ZH and a BE block, each framed by header and closing records, and passes it to
 * ImportQstTarife.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.API.Model;
using Commons.DAL;
using DevExpress.Xpo.DB;
using Moq;
using QstTarifService.API.Model;
using QstTarifService.API.Service;
using QstTarifService.IOC;
using StructureMap;
using Xunit;
using Payroll.Tests;

namespace QstTarifService.Tests
{
    /// <summary>
    /// The tariff service from its registry against MariaDB (server from PAYROLL_TEST_DB_SERVER, default 127.0.0.1,
    /// login payroll/payroll), in a database of its own that is dropped afterwards; the tariff files are written here.
    /// </summary>
    public class QstTarifServiceTests : IDisposable
    {
        readonly TestDatabase _database = new TestDatabase();
        readonly string _file = Path.GetTempFileName();
        readonly ConnectionProvider _provider = new ConnectionProvider();
        readonly IQstTarifService _service;
        readonly IUser _user = Mock.Of<IUser>(u => u.Id == 7);

        public QstTarifServiceTests()
        {
            _provider.AddConnection(new ConnectionConfig
            {
                Database = Database.ADM,
                Assemblies = new List<System.Reflection.Assembly> { typeof(AdmQstTarif).Assembly },
                ConnectionString = _database.ConnectionString,
                AutoCreateOption = AutoCreateOption.DatabaseAndSchema
            });
            // The provider is registered after the registry, and in StructureMap the later Use
            // becomes the default, so the service works on the test database.
            var container = new Container(c =>
            {
                c.AddRegistry<QstTarifServiceRegistry>();
                c.For<IConnectionProvider>().Use(_provider);
            });
            _service = container.GetInstance<IQstTarifService>();
        }

        public void Dispose()
        {
            _provider.Dispose();
            File.Delete(_file);
            _database.Dispose();
        }

        static string Header(string kanton) => "00" + kanton + "Steuerverwaltung".PadRight(40) + "20231115";

        /// <summary>
        /// Income goes in hundredths over nine digits and the percent in hundredths over five:
        /// Band("ZH", "A0N", 3000, 2.5) holds "000300000" and "00250".
        /// </summary>
        static string Band(string kanton, string code, long einkommenAb, double prozent) =>
            "0601" + kanton + code.PadRight(10) + "20240101" + (einkommenAb * 100).ToString("D9") + 10000.ToString("D9")
            + " 00" + 0.ToString("D9") + ((long)Math.Round(prozent * 100)).ToString("D5") + "   ";

        /// <summary>
        /// The count includes header and closing: the ZH block has 7 records, five bands plus both,
        /// and BE has 4.
        /// </summary>
        static string Closing(string kanton, int records) => "99" + kanton + records.ToString("D8");

        bool Import(double zh3000, out List<string> errors)
        {
            // ZH's A0N bands start at 0, 3000 and 5000; the 3000 band's percent comes from the
            // argument, so a second import can change it.
            File.WriteAllLines(_file, new[]
            {
                Header("ZH"), Band("ZH", "A0N", 0, 0), Band("ZH", "A0N", 3000, zh3000), Band("ZH", "A0N", 5000, 4),
                Band("ZH", "B0N", 0, 0), Band("ZH", "B0N", 4000, 1.5), Closing("ZH", 7),
                Header("BE"), Band("BE", "A0N", 0, 0), Band("BE", "A0N", 2500, 3), Closing("BE", 4)
            });
            return _service.ImportQstTarife(_file, 2024, null, _user, out errors);
        }

        [Fact]
        public void Import_then_rate_inside_a_band_at_its_edge_and_for_a_missing_code()
        {
            Assert.True(Import(2.5, out var errors), string.Join("; ", errors));
            Assert.Empty(errors);

            // 4200 falls in the band starting at 3000, exactly 5000 already takes the 5000 band's
            // 4, and a code without bands returns false with null.
            Assert.True(_service.TryGetQstTarif(2024, "A0N", "ZH", 4200, out IQstTarif inside));
            Assert.Equal(3000, inside.Einkommenab);
            Assert.Equal(2.5, inside.Steuerpr);

            Assert.True(_service.TryGetQstTarif(2024, "A0N", "ZH", 5000, out IQstTarif edge));
            Assert.Equal(4, edge.Steuerpr);

            Assert.True(_service.TryGetQstTarif(2024, "A0N", "BE", 4200, out IQstTarif otherCanton));
            Assert.Equal(3, otherCanton.Steuerpr);

            Assert.False(_service.TryGetQstTarif(2024, "C0N", "ZH", 4200, out IQstTarif missing));
            Assert.Null(missing);
        }

        [Fact]
        public void Second_import_of_the_same_year_replaces_the_first()
        {
            Assert.True(Import(2.5, out _));
            Assert.True(Import(2.75, out _));

            Assert.True(_service.TryGetQstTarif(2024, "A0N", "ZH", 4200, out IQstTarif tarif));
            Assert.Equal(2.75, tarif.Steuerpr);
            // 5 ZH rows, three A0N and two B0N, not 10, plus a single update entry, show the
            // second import replaced the first.
            Assert.Equal(5, _service.GetTarifeByKanton(2024, "ZH").Count);
            Assert.Equal(new List<string> { "A0N", "B0N" }, _service.GetTarifCodesByKanton(2024, "ZH"));
            var update = Assert.Single(_service.GetLastUpdates());
            Assert.Equal(_file, update.Filename);
        }

        [Fact]
        public void A_line_that_cannot_be_read_fails_the_import_and_leaves_the_year_empty()
        {
            Assert.True(Import(2.5, out _));
            // The damaged band is the file's second line, which the error names; the failed import
            // removes the earlier ZH rows and update entry too.
            File.WriteAllLines(_file, new[] { Header("ZH"), Band("ZH", "A0N", 0, 0).Replace("20240101", "2024XX01") });

            Assert.False(_service.ImportQstTarife(_file, 2024, null, _user, out var errors));
            Assert.Contains(errors, e => e.StartsWith("Zeile 2"));
            Assert.Empty(_service.GetTarifeByKanton(2024, "ZH"));
            Assert.Empty(_service.GetLastUpdates());
        }
    }
}
