/*
 * Maps the configured Typ, 0 to 3, to one of four endpoint URLs kept in resources; the
 * parameterless GetURL reads Typ from ELMConfig.
 */
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Elm {
    public class ElmServerProvider {
        public static string GetURL() {
            var cfg = ELMConfig.Data();
            return GetURL(cfg.Typ);
        }

        public static string GetURL(int typ) {
            switch (typ) {
                case 0:
                    return Resources.ELM_ShowCase_URL;

                case 1:
                    return Resources.ELM_Prod_URL;

                case 2:
                    return Resources.ELM_Endpoint_URL;

                case 3:
                    return Resources.ELM_Prod_URL2;

                // Any other Typ yields null, which makes the UriBuilder in ElmProxyFactory.Build
                // throw.
                default:
                    return null;
            }
        }
    }
}
