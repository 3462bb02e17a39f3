/*
 * Turns a template string and a typed model into output text.
 */
namespace MIVORIO.BIZ.TemplateEngine
{
    public interface ITemplateEngine
    {
        string Parse<T>(string template, T model);
        string ParseDirect<T>(string template, T model);
    }
}
