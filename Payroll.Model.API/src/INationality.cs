/*
 * Describes a country by id, short name and ISO code.
 */
using Commons.API.i18n;

namespace Payroll.Model.API
{
    public interface INationality: I18nBezeichnung
    {
        int Id { get; set; }
        string ShortName { get; set; }
        string IsoCode { get; set; }
    }
}
