/*
 * NoneReason text held in four numbered string properties, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nNoneReason
    {

        string NoneReason0 { get; set; }

        string NoneReason1 { get; set; }

        string NoneReason2 { get; set; }

        string NoneReason3 { get; set; }

    }
}
