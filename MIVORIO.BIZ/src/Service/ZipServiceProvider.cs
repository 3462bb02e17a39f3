/*
 * Static factories that each return a new ZipService, typed to one export model and tagged with
 * the matching ZipFileType (reports or salary items).
 */
using System.IO.Compression;
using NLog;
using MIVORIO.BIZ.Model;
using StructureMap;
using System.Xml.Serialization;

namespace MIVORIO.BIZ.Service
{
    public class ZipServiceProvider
    {
        public static ZipService<ReportExportModel> GetReportZipService()
        {
            return new ZipService<ReportExportModel>(ZipFileType.Reports);
        }

        public static ZipService<SalaryItemExportModel> GetLohnartenZipService()
        {
            return new ZipService<SalaryItemExportModel>(ZipFileType.LOHNARTEN);
        }
    }
}
