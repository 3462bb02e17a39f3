/*
 * Builds translators backed by DeepL. One overload wraps a configuration it is given. The other
 * reads the service URL and API key from application configuration, resolved through the
 * bootstrapper, and returns null unless both are non-empty. Callers therefore must handle the case
 * where no translator is returned.
 */
using Commons;
using Commons.API.Translator;
using MIVORIO.BIZ.ioc;
using StructureMap;
using Commons.Service.Translator.Deepl;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Service
{
    public class TranslatorProvider
    {
        public static ITranslator GetDeeplTranslator(DeeplConfiguration configuration)
        {
            return new DeeplTranslator(configuration);
        }

        public static ITranslator GetDeeplTranslator()
        {
            var configDao = Bootstrapper.GetInstance<IConfigDao>();
            var url = configDao.GetModel(ConfigKeys.TranslatorDeeplUrlKey);
            var key = configDao.GetModel(ConfigKeys.TranslatorDeeplApiKeyKey);

            if (url.Value.IsNotNullOrEmpty() && key.Value.IsNotNullOrEmpty())
            {
                return GetDeeplTranslator(new DeeplConfiguration()
                {
                    URL = url.Value,
                    APIKey = key.Value,
                });
            }

            return null;
        }
    }
}
