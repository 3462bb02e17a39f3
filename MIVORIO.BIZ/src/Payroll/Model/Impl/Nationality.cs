/*
 * A country with its names and ISO code, as the model converters and QstFilialeDao build it.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class Nationality : INationality
    {
        public int Id { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
        public string ShortName { get; set; }
        public string IsoCode { get; set; }
    }
}
