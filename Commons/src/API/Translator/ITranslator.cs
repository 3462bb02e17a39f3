using System.Threading.Tasks;

namespace Commons.API.Translator
{
    /// <summary>
    /// A text translation service.
    /// </summary>
    public interface ITranslator
    {
        /// <summary>
        /// The text translated from the source into the target language (language codes as the service names them).
        /// </summary>
        Task<string> TranslateAsync(string text, string sourceLanguageCode, string targetLanguageCode);
    }
}
