/*
 * Same four numbered Bezeichnung slots, but with lowercase property names, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nBezeichnungLowerCase
    {
        string bezeichnung0 { get; set; }

        string bezeichnung1 { get; set; }

        string bezeichnung2 { get; set; }

        string bezeichnung3 { get; set; }

    }
}
