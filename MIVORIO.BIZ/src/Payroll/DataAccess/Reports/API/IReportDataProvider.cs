using System.Collections.Generic;
using Commons;
using Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs.Model;

namespace Payroll.DataAccess.Reports.API
{
    /// <summary>
    /// The report data of the PDF batch and mail path (written from its implementation, ReportDataProvider, and its
    /// registration): the yearly payroll account, its recapitulation, the short-time work compensation list and the
    /// personnel master data, each for the report data type that asks for it.
    /// </summary>
    public interface IReportDataProvider
    {
        List<DataProviders.Lohnkonto.Model.Company> GetLohnkontoData(ReportDataType reportDataType, Language language, int year, List<int> mitarbeiterSelection, bool mitRekap,
            int? abteilung, int? arbeitsort, int? lohnstatus, bool showZero, bool showHilfslohnarten);

        List<DataProviders.Lohnkonto.Model.Company> GetLohnkontoDataRekap(ReportDataType reportDataType, Language language, int year, List<int> mitarbeiterSelection,
            int? abteilung, int? arbeitsort, int? lohnstatus, bool showZero, bool showHilfslohnarten);

        List<KurzarbeitEntry> GetKurzarbeitEntschädigungsList(ReportDataType reportDataType, Language language, List<int> mitarbeiterSelection, int lohnlauf,
            int? abteilung, int? arbeitsort, int? lohnstatus);

        List<DataProviders.Personalstamm.Model.Company> GetPersonalStammData(ReportDataType reportDataType, Language language, List<int> mitarbeiterSelection);
    }
}
