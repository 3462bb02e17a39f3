/*
 * Kürzel held in four numbered string properties, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nKürzel
    {
        string Kürzel0 { get; set; }

        string Kürzel1 { get; set; }

        string Kürzel2 { get; set; }

        string Kürzel3 { get; set; }

    }
}
