/*
 * Stores report parameters keyed by report name and ReportDataType. It can list stored names for
 * one type and delete at three scopes: everything, one type, or one name.
 */
using Commons;
using System.Collections.Generic;

namespace CommonsUI.ReportInputStore
{
    public interface IReportInputStoreableController<T> where T : IStoreableParams
    {
        void Save(T reportParams, string reportName, ReportDataType reportType);
        T Load(string reportName, ReportDataType reportType);
        List<string> GetStoredInputNames(ReportDataType reportType);
        void DeleteAll();
        void Delete(ReportDataType reportType);
        void Delete(string reportName, ReportDataType reportType);
    }
}
