/*
 * Builds DeepL translation clients, either from a given configuration or from the URL and API key
 * stored in configuration.
 */
using Commons;
using Commons.API.Translator;
using Commons.Service.Translator.Deepl;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;


namespace MIVORIO.BIZ.Service;

public class TranslatorProvider
{
   public static ITranslator GetDeeplTranslator(DeeplConfiguration configuration)
   {
      return new DeeplTranslator(configuration);
   }

   public static ITranslator? GetDeeplTranslator()
   {
      var configDao = Bootstrapper.GetInstance<IConfigDao>();
      
      var url = configDao.GetModel(ConfigKeys.TranslatorDeeplUrlKey);
      var apiKey = configDao.GetModel(ConfigKeys.TranslatorDeeplApiKeyKey);

      // Both values must be non-empty; if either is missing the method returns null instead of a
      // client, so callers must handle null.
      if ((url?.Value).IsNotNullOrEmpty() && (apiKey?.Value).IsNotNullOrEmpty())
      {
         return GetDeeplTranslator(new DeeplConfiguration
                                   {
                                      URL = url.Value,
                                      APIKey = apiKey.Value
                                   });
      }

      return null;
   }
}
