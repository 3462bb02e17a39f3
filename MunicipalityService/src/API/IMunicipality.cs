/*
 * Contract for one locality record, whose six properties are filled from one spreadsheet row.
 */
namespace MunicipalityService.API
{
    public interface IMunicipality
    {
        string Ortschaftsname { get; set; }
        int PLZ { get; set; }
        int Zusatzziffer { get; set; }
        string Gemeindename { get; set; }
        int BFSNr { get; set; }
        string Kantonskürzel { get; set; }
    }
}
