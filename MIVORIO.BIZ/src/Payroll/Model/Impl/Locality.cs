/*
 * A place (zip, location, canton, country, municipality number), as the model converters and QstFilialeDao build it.
 */
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class Locality : ILocality
    {
        public int Id { get; set; }
        public string Zip { get; set; }
        public string Location { get; set; }
        public Canton? Canton { get; set; }
        public INationality Country { get; set; }
        public int? MunicipalityNr { get; set; }
    }
}
