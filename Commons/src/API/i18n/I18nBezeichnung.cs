/*
 * Bezeichnung text held in four numbered string properties, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nBezeichnung
    {
        string Bezeichnung0 { get; set; }

        string Bezeichnung1 { get; set; }

        string Bezeichnung2 { get; set; }

        string Bezeichnung3 { get; set; }

    }
}
