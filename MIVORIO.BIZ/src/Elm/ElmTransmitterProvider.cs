/*
 * Lazily creates one Swissdec transmitter for each of the four ELM configuration types and hands
 * them out from a shared dictionary. GetElmTransmitters and GetActive both build the dictionary
 * under a static lock the first time they find it empty. GetActive then reads the active
 * configuration and picks the entry matching its type. Each TransmitterConfig subclass sets a
 * numeric type, display name, endpoint, client certificate and service certificate from embedded
 * resources, and receives the archiver the provider resolved. The production configuration loads
 * its certificates with logging and a second resource for the client certificate, while the test
 * configurations create theirs directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using NLog;
using MIVORIO.BIZ.ioc;
using Payroll.Swissdec.API;
using Payroll.Swissdec.Transmitter;
using MIVORIO.BIZ.Model;
using StructureMap;
using Commons;
using Commons.Exceptions;

namespace MIVORIO.BIZ.Elm
{
    /// <summary>
    /// Holds one transmitter per ElmConfigTyp, built once on first use and then reused.
    /// </summary>
    [Singleton]
    public sealed class ElmTransmitterProvider
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Static, so every provider instance locks on the same object even though each has its own
        /// dictionary.
        /// </summary>
        private static readonly object Lock = new object();

        /// <summary>
        /// Keyed by configuration type, filled in one BuildConfigurations run and only read
        /// afterwards.
        /// </summary>
        private readonly Dictionary<ElmConfigTyp, SwissdecTransmitter20200220> _instances =
            new Dictionary<ElmConfigTyp, SwissdecTransmitter20200220>();

        /// <summary>
        /// Both dependencies are resolved from the bootstrapper when the provider is constructed;
        /// the archiver is passed to every configuration that gets built.
        /// </summary>
        private readonly ELMConfig                  _elmConfigDao   = Bootstrapper.GetInstance<ELMConfig>();
        private readonly IElmDataArchiver           _archiver       = Bootstrapper.GetInstance<IElmDataArchiver>();

        public List<SwissdecTransmitter20200220> GetElmTransmitters()
        {
            // Building happens only while the dictionary is empty; BuildConfigurations uses Add,
            // so a second build would throw on duplicate keys.
            lock (Lock)
            {
                if (_instances.IsNullOrEmpty())
                {
                    BuildConfigurations();
                }
            }

            // ToList copies the values into a new list, so callers can change the list without
            // affecting the dictionary.
            return _instances.Values.ToList();
        }

        /// <summary>
        /// Returns null when no active configuration exists, otherwise the transmitter matching the
        /// configured type.
        /// </summary>
        public SwissdecTransmitter20200220 GetActive()
        {
            // With no active configuration, config is null, the null-conditional yields a null
            // type, and GetInstance returns null instead of throwing.
            var config = _elmConfigDao.GetActive();
            return GetInstance(config?.Typ);
        }

        private SwissdecTransmitter20200220 GetInstance(ElmConfigTyp? typ)
        {
            if (typ is null)
            {
                return null;
            }

            lock (Lock)
            {
                // This is the same lazy build as in GetElmTransmitters, so GetActive also works
                // when the list was never requested.
                if (_instances.IsNullOrEmpty())
                {
                    BuildConfigurations();
                }
            }

            Logger.Debug($"Accessing ELM Transmitter of type {typ}");

            // Example: an active configuration of type QUALITYTOOL finds the transmitter built
            // from TransmitterConfigQualityTool.
            if (_instances.TryGetValue(typ.Value, out var transmitter))
            {
                return transmitter;
            }
            else
            {
                // Every ElmConfigTyp that can be configured must have an entry in
                // BuildConfigurations, otherwise this throws.
                throw new ShouldNotHappenException($"ELM Transmitter of type {typ} was not found");
            }
        }

        private void BuildConfigurations()
        {
            // The lock serializes building; callers run the emptiness check under the same lock,
            // so only one caller that saw an empty dictionary reaches Add.
            lock (Lock)
            {
                // C# lock is reentrant, so taking it again here while the calling method already
                // holds it does not block.
                Logger.Debug("Building ELM Transmitter Configurations");

                // Each configuration constructor runs before its Add. If one throws, entries added
                // before it stay and later ones are never added, and the non-empty dictionary
                // means later calls do not build again. Exceptions propagate to GetElmTransmitters
                // or GetActive.
                _instances.Add(ElmConfigTyp.PROD,       new SwissdecTransmitter20200220(new TransmitterConfigProd(_archiver)));
                _instances.Add(ElmConfigTyp.DEMO_NEXT,  new SwissdecTransmitter20200220(new TransmitterConfigDemoNext(_archiver)));
                _instances.Add(ElmConfigTyp.DEMO_STABLE,new SwissdecTransmitter20200220(new TransmitterConfigDemoStable(_archiver)));
                _instances.Add(ElmConfigTyp.QUALITYTOOL,new SwissdecTransmitter20200220(new TransmitterConfigQualityTool(_archiver)));
            }
        }
    }

    /// <summary>
    /// Test endpoint configurations share the same test client certificate and refapps2 service
    /// certificate; only Typ, Name and Url differ.
    /// </summary>
    sealed class TransmitterConfigDemoStable : TransmitterConfig
    {
        internal TransmitterConfigDemoStable(IElmDataArchiver archiver)
        {
            // Typ is a number fixed per class (0 here, 1 production, 2 quality tool, 3 demo next).
            // The dictionary key is the ElmConfigTyp chosen in BuildConfigurations, not this
            // value.
            Typ                 = 0;
            Name                = Properties.Resources.TransmitterConfigDemo_TransmitterConfigDemo_Demo___ServerStable;
            Url                 = @"https://tst.itserve.ch/swissdec/refapps/stable/receiver/services/SalaryDeclarationService20200220";
            // New certificate objects are created for every configuration object, so each
            // transmitter holds its own instances.
            ClientCertificate   = new X509Certificate2(Properties.Resources.test_client, @"<test-certificate-password>");
            ServiceCertificate  = new X509Certificate2(Properties.Resources.refapps2);

            Archiver            = archiver;
        }
    }

    sealed class TransmitterConfigQualityTool : TransmitterConfig
    {
        internal TransmitterConfigQualityTool(IElmDataArchiver archiver)
        {
            // Constructed once per provider, during the single BuildConfigurations run.
            Typ                 = 2;
            Name                = Properties.Resources.TransmitterConfigQualityTool_TransmitterConfigQualityTool_QualityTool_Server;
            Url                 = @"https://tst.itserve.ch/swissdec/qualitytool/stable/services/SalaryDeclarationService20200220";
            ClientCertificate   = new X509Certificate2(Properties.Resources.test_client, @"<test-certificate-password>");
            ServiceCertificate  = new X509Certificate2(Properties.Resources.refapps2);

            Archiver            = archiver;
        }
    }

    sealed class TransmitterConfigProd : TransmitterConfig
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The same password is used for both client certificate resources, the primary one and the
        /// fallback one.
        /// </summary>
        private const string _topalCertificatePw = "<certificate-password>";
        private const string _url = "https://distributor.swissdec.ch/services/elm/SalaryDeclaration/20200220";

        internal TransmitterConfigProd(IElmDataArchiver archiver)
        {
            Typ                 = 1;
            Name                = Properties.Resources.TransmitterConfigProd_TransmitterConfigProd_Produktiver___Server;
            Url                 = _url;
            // Certificate loading happens inside the constructor, so an exception from either
            // getter surfaces at the Add in BuildConfigurations.
            ClientCertificate   = GetClientCertificate();
            ServiceCertificate  = GetServiceCertificate();

            Archiver            = archiver;
        }

        /// <summary>
        /// A failure loading the primary client certificate is logged and the second certificate
        /// resource is tried instead.
        /// </summary>
        private X509Certificate2 GetClientCertificate()
        {
            Logger.Debug("Initializing X509 client certificate");

            try
            {
                // Exportable allows the private key of the loaded certificate to be exported
                // later.
                var certificate = new X509Certificate2(Properties.Resources.TX_Topal_Prod_ELM5_Transmitter, _topalCertificatePw, X509KeyStorageFlags.Exportable);
                Logger.Debug("client certificate successfully initialized");
                return certificate;
            }
            catch (Exception ex)
            {
                Logger.Error("client certificate initialization faulted:" + ex.Message + "," + ex.InnerException?.Message);
                // Only the exception message and the inner exception message are logged before
                // switching to the second resource. An error that is absorbed here leaves the
                // configuration with the fallback certificate.
                return FallbackScenario();
            }
        }

        /// <summary>
        /// Any failure here is logged and rethrown, so constructing the production configuration,
        /// and with it BuildConfigurations, fails.
        /// </summary>
        private X509Certificate2 FallbackScenario()
        {
            Logger.Debug("Fallback scenario, initializing 3DES Key");

            X509Certificate2 certificate = null;
            try
            {
                // Reads a different resource from the primary attempt, using the same password and
                // flags.
                certificate = new X509Certificate2(Properties.Resources.TX_Topal_Prod_ELM5_Transmitter_pfx,
                    _topalCertificatePw,
                    X509KeyStorageFlags.Exportable);
                Logger.Debug("client certificate fallback successfully initialized");
            }
            catch (Exception ex)
            {
                Logger.Error("client certificate fallback initialization faulted:" + ex.Message + "," + ex.InnerException?.Message);
                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }

            return certificate;
        }

        /// <summary>
        /// Failures are rethrown after logging; there is no fallback for the service certificate.
        /// </summary>
        private X509Certificate2 GetServiceCertificate()
        {
            Logger.Debug("Initializing X509 service certificate");

            X509Certificate2 certificate = null;
            try
            {
                // Loaded without a password, from a different resource than the refapps2
                // certificate used by the test configurations.
                certificate = new X509Certificate2(Properties.Resources.distributor);
                Logger.Debug("service certificate successfully initialized");
            }
            catch (Exception ex)
            {
                Logger.Error("service certificate initialization faulted:" + ex.Message + "," + ex.InnerException?.Message);
                throw;
            }

            return certificate;
        }
    }

    sealed class TransmitterConfigDemoNext : TransmitterConfig
    {
        internal TransmitterConfigDemoNext(IElmDataArchiver archiver)
        {
            // Only Typ, Name and Url differ from the stable demo configuration. Both point at the
            // same host with different paths.
            Typ                 = 3;
            Name                = Properties.Resources.TransmitterConfigDemo_TransmitterConfigDemo_Demo___ServerNext;
            Url                 = @"https://tst.itserve.ch/swissdec/refapps/next/receiver/services/SalaryDeclarationService20200220";

            ClientCertificate   = new X509Certificate2(Properties.Resources.test_client, @"<test-certificate-password>");
            ServiceCertificate  = new X509Certificate2(Properties.Resources.refapps2);

            Archiver            = archiver;
        }
    }
}
