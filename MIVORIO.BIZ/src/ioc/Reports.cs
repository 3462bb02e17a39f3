/*
 * Container registry for reporting: the Lohnkonto IReportDataProvider resolves to
 * ReportDataProvider and ReportBookmarksService to itself. A failure is logged as fatal and
 * rethrown, so container setup stops.
 */
using NLog;
using MIVORIO.BIZ.Reports;
using StructureMap;

namespace MIVORIO.BIZ.ioc
{
    class Reports : Registry
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        public Reports()
        {
            Logger.Debug("Scanning Reports");
            try
            {
                For<MIVORIO.BIZ.Reports.Lohnkonto.IReportDataProvider>().Use<ReportDataProvider>();
                For<ReportBookmarksService>().Use<ReportBookmarksService>();
            }
            catch (System.Exception exc)
            {
                Logger.Fatal(exc);
                throw;
            }
            Logger.Debug("Reports successfully scanned");
        }
    }
}
