/*
 * Reportname held in four numbered string properties, 0 through 3.
 */
namespace Commons.API.i18n
{
    public interface I18nReportname
    {
        string Reportname0 { get; set; }

        string Reportname1 { get; set; }

        string Reportname2 { get; set; }

        string Reportname3 { get; set; }

    }
}
