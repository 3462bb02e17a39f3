/*
 * Demo transmitter configuration that points to a fixed test receiver endpoint with type DEMO and
 * a localized display name. It loads its client certificate, with private key, and its service
 * certificate straight from bundled resources rather than from the certificate store.
 */
using System.Security.Cryptography.X509Certificates;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using Payroll.Swissdec.Transmitter;

namespace MIVORIO.BIZ.Elm
{
    /// <summary>
    /// InternalDemo do NOT use for productive environment
    /// </summary>
    internal sealed class TransmitterConfigDemo : TransmitterConfig
    {
        internal TransmitterConfigDemo()
        {
            Typ = ElmConfigTyp.DEMO;
            Name = Resources.TransmitterConfigDemo_TransmitterConfigDemo_Demo___Server;
            Url = @"https://tst.itserve.ch/swissdec/refapps/next/receiver/services/SalaryDeclarationService20200220";

            ClientCertificate = new X509Certificate2(Resources.test_client, "<test-certificate-password>");
            ServiceCertificate = new X509Certificate2(Resources.refapps2);
        }
    }
}
