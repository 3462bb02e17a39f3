/*
 * Bemerkung text held in four numbered string properties, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nBemerkung
    {
        string Bemerkung0 { get; set; }

        string Bemerkung1 { get; set; }

        string Bemerkung2 { get; set; }

        string Bemerkung3 { get; set; }

    }
}
