/*
 * Finds the certificates used for ELM communication in the current user's certificate stores,
 * choosing them by subject name according to the DEMO or PROD configuration. Client certificates
 * come from the personal (My) store and service certificates from TrustedPeople. Two switch
 * methods map the configuration type to the subject name, and any other type throws
 * ArgumentOutOfRangeException. InstallCertificates places the certificates bundled as resources
 * into those stores, plus a CA certificate into AuthRoot, so the lookups can find them.
 */
using System.Security.Cryptography.X509Certificates;
using Commons;
using Payroll.Swissdec.Common;
using Utils = Payroll.Swissdec.Common.Utils;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using NLog;

namespace MIVORIO.BIZ.Elm
{
    internal class CertificateService
    {
        #region constants 

        private const string _clientTestCertificateFilePwd = "<test-certificate-password>";
        private const string _topalCertificatePw = "<certificate-password>";
        private const string _certDemoClientName = "Test";
        private const string _certProdClientName = "Topal Payroll";
        private const string _certDemoServiceName = "RefApp Receiver";
        private const string _certProdServiceName = "Distributor";

        #endregion

        /// <summary>
        /// Liefer die Zertifikate für den Service in Abhängigkeit der Konfiguration Demo oder Prod.
        /// </summary>
        /// <returns></returns>
        public X509Certificate2Collection GetInstalledServiceCertificate(ElmConfigTyp typ)
        {
            // The subject name depends on the configuration type, for example "Distributor" for
            // PROD.
            var certServiceName = GetCertServiceName(typ);

            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly); // by default throws CryptographicException if store cannot be opened 
            // validOnly is false, so certificates are returned even if they are expired or do not
            // chain to a trusted root; the result may be empty or hold several matches, and
            // callers must handle both.
            var collection = store.Certificates.Find(X509FindType.FindBySubjectName, certServiceName, false);
            store.Close();
            return collection;
        }

        /// <summary>
        /// Liefert die Zertifikate für Demo oder Prod
        /// </summary>
        /// <returns></returns>
        public X509Certificate2Collection GetInstalledClientCertificate(ElmConfigTyp typ)
        {
            // For example, DEMO looks for subject name "Test" in the personal store.
            var certName = GetCertClientName(typ);
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly); // by default throws CryptographicException if store cannot be opened 
            var collection = store.Certificates.Find(X509FindType.FindBySubjectName, certName, false);
            store.Close();
            return collection;
        }

        string GetCertClientName(ElmConfigTyp typ)
        {
            switch (typ)
            {
                case ElmConfigTyp.DEMO:
                    return _certDemoClientName;
                case ElmConfigTyp.PROD:
                    return _certProdClientName;
            }

            // Reached for any ElmConfigTyp value other than DEMO and PROD.
            throw new System.ArgumentOutOfRangeException("typ", typ, default(string));
        }

        string GetCertServiceName(ElmConfigTyp typ)
        {
            switch (typ)
            {
                case ElmConfigTyp.DEMO:
                    return _certDemoServiceName;
                case ElmConfigTyp.PROD:
                    return _certProdServiceName;
            }

            // Same rule as for client names: only DEMO and PROD have a service certificate name.
            throw new System.ArgumentOutOfRangeException("typ", typ, default(string));
        }

        /// <summary>
        /// Installiert die Zertifikate
        /// </summary>
        void InstallCertificates()
        {
            // The two client certificates are loaded with their private keys from
            // password-protected resources. UserKeySet with PersistKeySet keeps those keys in the
            // current user's key store after the process ends. The service certificates go to
            // TrustedPeople, where GetInstalledServiceCertificate looks for them, and the CA
            // certificate goes to AuthRoot.
            Logger.Debug("Installing ELM certificates");

            // Certifikate für die Kommunikation installieren
            Utils.InstallCertificate(StoreName.My, StoreLocation.CurrentUser,
                Resources.test_client, _clientTestCertificateFilePwd,
                X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.PersistKeySet);
            Utils.InstallCertificate(StoreName.My, StoreLocation.CurrentUser,
                Resources.Topal_Payroll, _topalCertificatePw,
                X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.PersistKeySet);
            Utils.InstallCertificate(StoreName.TrustedPeople, StoreLocation.CurrentUser, Resources.Distributor);
            Utils.InstallCertificate(StoreName.TrustedPeople, StoreLocation.CurrentUser, Resources.refapps2);
            Utils.InstallCertificate(StoreName.AuthRoot, StoreLocation.CurrentUser, Resources.cacert);

            Logger.Debug("ELM certificates insttalled");
        }

        private readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
