/*
 * Holds what ElmProxyFactory.Build(settings) needs; the certificates only supply thumbprints, and
 * a manual proxy is used only when ProxyActive is true and ProxyType is not NoProxy.
 */
using System.Security.Cryptography.X509Certificates;

namespace MIVORIO.BIZ.Elm {
    public class ElmProxySettings {
        public ElmWebProxy ElmWebProxy {
            get;
            set;
        }

        public ProxyType ProxyType {
            get;
            set;
        }

        public bool ProxyActive {
            get;
            set;
        }

        public string URL {
            get;
            set;
        }

        public X509Certificate2 ClientCertificate {
            get;
            set;
        }

        public X509Certificate2 ServiceCertificate {
            get;
            set;
        }
    }
}
