using System.IO;
using RazorEngine;
using RazorEngine.Templating;

namespace Payroll.EmailServiceMIVORIO.BIZ.TemplateEngine
{
    public class RazorTemplateEngine : ITemplateEngine
    {
        private readonly ITemplateService _service;

        public RazorTemplateEngine(ITemplateService service)
        {
            _service = service;
        }

        /// <summary>
        /// Reads the template file by its path and compiles it against the model, cached under the path.
        /// </summary>
        public string Parse<T>(string templateName, T model)
        {
            return _service.Parse<T>(File.ReadAllText(templateName), model, null, templateName);
        }

        /// <summary>
        /// Uses the static Razor engine instead of the injected service, without caching.
        /// </summary>
        public string ParseDirect<T>(string template, T model)
        {
            return Razor.Parse(template, model);
        }

        public override string ToString()
        {
            return string.Format("RazorTemplateEngine[ service:'{0}']", this._service);
        }
    }
}
