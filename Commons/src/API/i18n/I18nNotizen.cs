/*
 * Notizen text held in four numbered string properties, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nNotizen
    {

        string Notizen0 { get; set; }

        string Notizen1 { get; set; }

        string Notizen2 { get; set; }

        string Notizen3 { get; set; }

    }
}
