/*
 * Describes a place by zip and name, with optional canton, a country object and an optional
 * municipality number.
 */
using Commons;
using Commons.API.i18n;

namespace Payroll.Model.API
{
    public interface ILocality
    {
        int Id { get; set; }
        string Zip { get; set; }
        string Location { get; set; }
        Canton? Canton { get; set; }
        INationality Country { get; set; }
        int? MunicipalityNr { get; set; }
    }
}
