/*
 * Buchungstext held in four numbered string properties, indexed 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nBuchungstext
    {

        string Buchungstext0 { get; set; }

        string Buchungstext1 { get; set; }

        string Buchungstext2 { get; set; }

        string Buchungstext3 { get; set; }
    }
}
