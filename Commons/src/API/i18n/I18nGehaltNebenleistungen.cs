/*
 * GehaltNebenleistungen text held in four numbered string properties, indexed from 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nGehaltNebenleistungen
    {

        string GehaltNebenleistungen0 { get; set; }

        string GehaltNebenleistungen1 { get; set; }

        string GehaltNebenleistungen2 { get; set; }

        string GehaltNebenleistungen3 { get; set; }

    }
}
