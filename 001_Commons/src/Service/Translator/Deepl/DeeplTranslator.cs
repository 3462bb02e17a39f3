using Commons.API.Translator;

namespace Commons.Service.Translator.Deepl
{
    /// <summary>
    /// Translator backed by the DeepL service of the given configuration.
    /// </summary>
    public class DeeplTranslator : ITranslator
    {
        private readonly DeeplConfiguration _configuration;

        public DeeplTranslator(DeeplConfiguration configuration)
        {
            _configuration = configuration;
        }
    }
}
