/*
 * Reads configuration values by fixed key names through an IConfigService resolved from
 * Bootstrapper. It also picks the wage-certificate guidance URL key that matches a language.
 */
using Commons;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.IOC;
using StructureMap;

namespace MIVORIO.BIZ
{

    [Singleton]
    public class ParamConfig
    {
        /// <summary>
        /// These key names are public and mutable, so changing one changes the key that every later
        /// lookup uses.
        /// </summary>
        public static string Lohnausweis_DE_URL_Key = "Lohnausweis_Wegleitung_DE_Url";
        public static string Lohnausweis_FR_URL_Key = "Lohnausweis_Wegleitung_FR_Url";
        public static string Lohnausweis_IT_URL_Key = "Lohnausweis_Wegleitung_IT_Url";
        public static string Währungskurs_URL_Key = "Currency_Daily_Url";
        public static string Municipalities_URL_Key = "Municipalities_Url";
        public static string Bankenstamm_URL_Key = "Banks_Url";

        private readonly IConfigService _configService = Bootstrapper.GetInstance<IConfigService>();

        /// <summary>
        /// Turns a null config value into string.Empty, so callers never receive null.
        /// </summary>
        public string GetParam(string key)
        {
            string value = _configService.GetValue(key);
            if (!string.IsNullOrEmpty(value))
                return value;
            return string.Empty;
        }


        public string GetLohnausweisUrl(Language language)
        {
            switch (language)
            {
                case Language.Deutsch:
                    return GetParam(Lohnausweis_DE_URL_Key);
                case Language.Französisch:
                    return GetParam(Lohnausweis_FR_URL_Key);
                case Language.Italienisch:
                    return GetParam(Lohnausweis_IT_URL_Key);
                // Any other language falls back to the German URL.
                default:
                    return GetParam(Lohnausweis_DE_URL_Key);
            }
        }
    }
}
