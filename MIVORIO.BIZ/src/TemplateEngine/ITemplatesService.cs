/*
 * Renders a named template with a model, optionally under a given culture.
 */
using System.Globalization;

namespace MIVORIO.BIZ.TemplateEngine
{
    public interface ITemplatesService
    {
        string Parse(string templateName, object model, CultureInfo cultureInfo = null);
    }
}
