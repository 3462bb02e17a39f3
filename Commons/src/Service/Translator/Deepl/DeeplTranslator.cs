using System.Threading.Tasks;
using Commons.API.Translator;

namespace Commons.Service.Translator.Deepl
{
    /// <summary>
    /// Translator backed by the DeepL service of the given configuration, through the DeepL client (DeepL.net); the
    /// client's errors (connection, authorisation, quota) reach the caller as it raises them.
    /// </summary>
    public class DeeplTranslator : ITranslator
    {
        private readonly DeeplConfiguration _configuration;

        public DeeplTranslator(DeeplConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task<string> TranslateAsync(string text, string sourceLanguageCode, string targetLanguageCode)
        {
            using (var translator = new global::DeepL.Translator(_configuration.APIKey, new global::DeepL.TranslatorOptions { ServerUrl = _configuration.URL }))
            {
                return (await translator.TranslateTextAsync(text, sourceLanguageCode, targetLanguageCode).ConfigureAwait(false)).Text;
            }
        }
    }
}
