/*
 * Renders a named template with a model; the culture argument is optional and defaults to null.
 */
using System.Globalization;

namespace Payroll.EmailService.API
{
    public interface ITemplatesService
    {
        string Parse(string templateName, object model , CultureInfo cultureInfo = null);
    }
}
