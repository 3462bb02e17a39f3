/*
 * Builds the ElmProxy used to send salary messages. Build() reads the stored ELM configuration,
 * imports both certificates, picks the endpoint URL and passes an ElmProxySettings to
 * Build(settings). That overload sets encryption, schema validation and message logging into a
 * per-user folder. It binds both certificates by thumbprint, sets the URI and installs a transport
 * proxy only for an active manual proxy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Schema;
using Commons.Exceptions;
using NLog;
using MIVORIO.BIZ.Properties;
using Swissdec.Elm.Transmitter;

namespace MIVORIO.BIZ.Elm {
    public class ElmProxyFactory {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Request and response are logged to these fixed files under the user's local application
        /// data folder; ElmMessages is their parent and must exist before the proxy writes.
        /// </summary>
        private static readonly string RequestFileName = Path.Combine(Application.LocalUserAppDataPath, @"ELMMessages\request.xml");

        private static readonly string ResponseFileName = Path.Combine(Application.LocalUserAppDataPath, @"ELMMessages\response.xml");

        private static readonly string ElmMessages = Path.Combine(Application.LocalUserAppDataPath, "ELMMessages");

        public static ElmProxy Build() {
            var settings = ELMConfig.Data();
            var clientCertificate = new X509Certificate2();
            // The imported certificates only supply thumbprints; Build(settings) loads the real
            // certificates from the user's certificate stores.
            clientCertificate.Import(settings.clientcertificate);
            var serviceCertificate = new X509Certificate2();
            serviceCertificate.Import(settings.servicecertificate);

            // ProxyAktiv gives Manual and otherwise NoProxy, while Typ selects the URL in
            // ElmServerProvider; the proxy Host is filled from ProxyPort.
            var elmSettings = new ElmProxySettings {
                ClientCertificate = clientCertificate,
                ServiceCertificate = serviceCertificate,
                URL = ElmServerProvider.GetURL(),
                ProxyType = settings.ProxyAktiv ? ProxyType.Manual : ProxyType.NoProxy,
                ProxyActive = settings.ProxyAktiv,
                ElmWebProxy = new ElmWebProxy {
                    Host = settings.ProxyPort,
                    User = settings.ProxyUser,
                    Password = settings.ProxyPW
                }
            };

            return Build(elmSettings);
        }

        public static ElmProxy Build(ElmProxySettings settings) {
            Logger.Debug("Creating Elm Proxy");

            if (settings.ClientCertificate == null) {
                throw new ManagedException(Resources.ElmProxyFactory_Build_Client_Zertifikat_ist_nicht_gesetzt__bitte_ELM_Konfiguration_anpassen);
            }

            if (settings.ServiceCertificate == null) {
                throw new ManagedException(Resources.ElmProxyFactory_Build_Service_Zertifikat_ist_nicht_gesetzt___bitte_ELM_Konfiguration_anpassen);
            }

            try {
                // EncryptAndSign replaces the library default, and the handler turns every
                // reported schema problem into an XmlSchemaValidationException.
                var proxy = new ElmProxy {
                    //Default ElmProtectionLevel is not OK ...
                    ProtectionLevel = ProtectionLevel.EncryptAndSign,
                    ValidationHandler = (sender, args) => { throw new XmlSchemaValidationException(args.Message, args.Exception); },
                    LogMessages = true
                };

                if (!Directory.Exists(ElmMessages)) {
                    Logger.Debug("Creating directory " + ElmMessages);
                    Directory.CreateDirectory(ElmMessages);
                }
                proxy.RequestFilename = RequestFileName;
                proxy.ResponseFilename = ResponseFileName;

                if (settings.ClientCertificate != null) {
                    Logger.Debug("Setting Client Certificate: " + settings.ClientCertificate.Thumbprint);
                    // Only the thumbprint is passed on, so the client certificate must be in
                    // CurrentUser\My and the service certificate below in
                    // CurrentUser\TrustedPeople.
                    proxy.SetClientCertificate(StoreLocation.CurrentUser, StoreName.My, X509FindType.FindByThumbprint, settings.ClientCertificate.Thumbprint);
                } else {
                    Logger.Warn("No Client Certificate");
                }

                if (settings.ServiceCertificate != null) {
                    Logger.Debug("Setting Service Certificate: " + settings.ServiceCertificate.Thumbprint);
                    proxy.SetServiceCertificate(StoreLocation.CurrentUser, StoreName.TrustedPeople, X509FindType.FindByThumbprint, settings.ServiceCertificate.Thumbprint);
                } else {
                    Logger.Warn("No Service Certificate");
                }

                Logger.Debug("Set URL " + settings.URL);

                // A null URL, which ElmServerProvider returns for an unknown Typ, makes UriBuilder
                // throw; the catch rethrows it as ManagedException.
                proxy.Uri = new UriBuilder(settings.URL).Uri;

                // Without an active manual proxy any earlier static transport proxy is cleared.
                if (!settings.ProxyActive || settings.ProxyType == ProxyType.NoProxy) {
                    ElmProxy.TransportProxy = null;
                    Logger.Debug("No proxy or automatical proxy set,finished");
                    return proxy;
                }

                Logger.Debug("Setting manual proxy");
                // TransportProxy is static, so it applies to every ElmProxy; local addresses
                // bypass it, and an empty User falls back to the Windows user's default network
                // credentials.
                ElmProxy.TransportProxy = new WebProxy(settings.ElmWebProxy.Host, true) {
                    Credentials = !string.IsNullOrEmpty(settings.ElmWebProxy.User) ? (ICredentials)new NetworkCredential(settings.ElmWebProxy.User, settings.ElmWebProxy.Password) : CredentialCache.DefaultNetworkCredentials
                };
                Logger.Debug("Mmanual proxy st, finished");

                return proxy;
            } catch (Exception ex) {
                // ManagedExceptions thrown before the try are not wrapped a second time.
                throw new ManagedException(ex);
            }
        }
    }
}
