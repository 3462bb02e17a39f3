using RazorEngine;
using RazorEngine.Templating;

namespace Payroll.EmailServiceMIVORIO.BIZ.TemplateEngine
{
    public class RazorTemplateEngine : ITemplateEngine
    {
        private readonly IRazorEngineService _service;

        public RazorTemplateEngine(IRazorEngineService service)
        {
            _service = service;
        }

        /// <summary>
        /// Resolves the stored template key by name and compiles it against the model's static type
        /// T.
        /// </summary>
        public string Parse<T>(string templateName, T model)
        {
            var templateKey = _service.GetKey(templateName);
            return _service.RunCompile(templateKey, typeof(T), model);
        }

        /// <summary>
        /// Uses the static Engine.Razor instead of the injected service, always with the key
        /// "templateKey" and no model type.
        /// </summary>
        public string ParseDirect<T>(string template, T model)
        {
            return Engine.Razor.RunCompile(template, "templateKey", null, model);
        }

        public override string ToString()
        {
            return string.Format("RazorTemplateEngine[ service:'{0}']", this._service);
        }
    }
}
