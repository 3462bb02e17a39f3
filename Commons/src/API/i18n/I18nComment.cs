/*
 * Comment text held in four numbered string properties, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nComment
    {

        string Comment0 { get; set; }

        string Comment1 { get; set; }

        string Comment2 { get; set; }

        string Comment3 { get; set; }

    }
}
