/*
 * Plain in-memory data holder for an address, with no persistence attributes; Id and Kanton are
 * nullable, so null marks "not set" rather than 0.
 */
namespace MIVORIO.BIZ.Model
{
    public class AdressOrtschaft
    {

        public int? Id { get; set; }
        public int? Kanton { get; set; }
        public string Strasse { get; set; }
        public string HausNr { get; set; }
        public string PLZ { get; set; }
        public string Ort { get; set; }
        public string Land { get; set; }
    }
}
