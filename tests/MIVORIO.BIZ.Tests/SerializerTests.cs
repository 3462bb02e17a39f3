/*
 * Writes data to a temporary file or a string and reads it back, checking that values survive the
 * round trip. Two tests cover zip archives: a report version, and a wage-type export whose name
 * contains a character that XML must escape. The third checks JSON text, and shows that reading it
 * as object does not rebuild the exported model type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Service;
using Payroll.Serializers;
using Payroll.Serializers.Enums;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The report archive's version entry (XmlVersionConverter over the Payroll.Serializers XML tree) and the wage-type
    /// archive (ZipService over the XML DataImportExportService), each written to a zip file and read back; the JSON
    /// serializer's text read back.
    /// </summary>
    public class SerializerTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file. xUnit makes a new instance for each test, so each
        /// test gets its own file, which Dispose deletes.
        /// </summary>
        readonly string _zipFile = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_zipFile);
        }

        [Fact]
        public void ReportArchiveReadsBackTheVersionItWrote()
        {
            var archiv = new ReportArchiv();
            // The using block closes the zip stream, which finishes the archive before
            // GetReportVersion opens the same file.
            using (var zip = new ZipOutputStream(File.Create(_zipFile)))
            {
                archiv.ExportVersion(zip, 3.25);
            }

            Assert.Equal(3.25, archiv.GetReportVersion(_zipFile));
        }

        [Fact]
        public void WageTypeArchiveReadsBackTheWageTypesItWrote()
        {
            var zipService = ZipServiceProvider.GetLohnartenZipService();
            // Writes the archive over the empty temporary file, and ImportZip then reads it back
            // from the same path.
            zipService.ExportZip(new SalaryItemExportModel
            {
                Date = new DateTime(2026, 1, 1),
                Version = 4.5,
                SalaryItems = new List<SalaryItem> { new SalaryItem { Key_Lohnart = 1000, Loa_Nr = "1000", bezeichnung0 = "Monatslohn & Zulagen" } }
            }, _zipFile);

            var read = zipService.ImportZip(_zipFile);

            Assert.Equal(4.5, read.Version);
            Assert.Equal("Monatslohn & Zulagen", Assert.Single(read.SalaryItems).bezeichnung0);
        }

        [Fact]
        public void JsonReadsBackWhatItWroteButBuildsNoTypeTheTextNames()
        {
            var model = PayrollStringSerializerFactory.Create<SalaryItemExportModel>(SerializerType.Json);
            var json = model.Serialize(new SalaryItemExportModel { Version = 4.5, SalaryItems = new List<SalaryItem> { new SalaryItem { Loa_Nr = "1000" } } });

            Assert.Equal("1000", Assert.Single(model.Deserialize(json).SalaryItems).Loa_Nr);
            // The same text is read with an object-typed serializer, and the result must not be a
            // SalaryItemExportModel.
            Assert.IsNotType<SalaryItemExportModel>(PayrollStringSerializerFactory.Create<object>(SerializerType.Json).Deserialize(json));
        }
    }
}
