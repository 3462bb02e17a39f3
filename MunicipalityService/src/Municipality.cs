/*
 * Settable data holder for one locality record; the loader builds these from spreadsheet rows.
 */
namespace MunicipalityService
{
    using API;

    internal class Municipality : IMunicipality
    {
        public string Ortschaftsname { get; set; }
        public int PLZ { get; set; }
        public int Zusatzziffer { get; set; }
        public string Gemeindename { get; set; }
        public int BFSNr { get; set; }
        public string Kantonskürzel { get; set; }

        /// <summary>
        /// Shows only postal code and place name, e.g. PLZ 3000 and Bern give
        /// Municipality[3000,Bern].
        /// </summary>
        public override string ToString()
        {
            return $"Municipality[{PLZ},{Ortschaftsname}]";
        }
    }
}
