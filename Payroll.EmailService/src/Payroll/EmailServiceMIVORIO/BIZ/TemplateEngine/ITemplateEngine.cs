/*
 * Fills a template string from a typed model, through either Parse or ParseDirect.
 */
namespace Payroll.EmailServiceMIVORIO.BIZ.TemplateEngine
{
    public interface ITemplateEngine
    {
        string Parse<T>(string template, T model);

        string ParseDirect<T>(string template, T model);
    }
}
