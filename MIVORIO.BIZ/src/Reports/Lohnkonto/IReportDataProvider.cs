/*
 * Contract for the report data source: two methods return Company lists for one year's Lohnkonto
 * data, only one of them taking mitRekap, and a third returns KurzarbeitEntry rows for a single
 * lohnlauf, all filtered by mitarbeiterSelection and optional abteilung, arbeitsort and
 * lohnstatus.
 */
using System.Collections.Generic;
using Commons;
using Commons.API.Model.Reports;
using MIVORIO.BIZ.Reports.KurzarbeitEntschädigung;

namespace MIVORIO.BIZ.Reports.Lohnkonto
{
    public interface IReportDataProvider
    {
        List<Company> GetLohnkontoData(Language language, int year, List<int> mitarbeiterSelection, bool mitRekap, int? abteilung, int? arbeitsort, int? lohnstatus, bool showZero, bool showHilfslohnarten);

        List<Company> GetLohnkontoDataRekap(Language language, int year, List<int> mitarbeiterSelection, int? abteilung, int? arbeitsort, int? lohnstatus, bool showZero, bool showHilfslohnarten);
        List<KurzarbeitEntry> GetKurzarbeitEntschädigungsList(Language language, List<int> mitarbeiterSelection, int lohnlauf, int? abteilung, int? arbeitsort, int? lohnstatus);
    }

}
