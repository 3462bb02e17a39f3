/*
 * Kommentar text held in four numbered string properties, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nKommentar
    {
        string Kommentar0 { get; set; }

        string Kommentar1 { get; set; }

        string Kommentar2 { get; set; }

        string Kommentar3 { get; set; }

    }
}
