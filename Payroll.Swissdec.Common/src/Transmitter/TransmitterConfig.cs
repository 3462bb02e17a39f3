/*
 * The setup of one transmitter of salary declarations: its type number (as the configuration stores it), a
 * display name, the distributor's service address, the client certificate that signs and the service certificate
 * that encrypts, and the archiver that keeps the messages. Each environment sets these in its own subclass.
 */
using System.Security.Cryptography.X509Certificates;
using Payroll.Swissdec.API;

namespace Payroll.Swissdec.Transmitter
{
    public abstract class TransmitterConfig
    {
        public int Typ { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public X509Certificate2 ClientCertificate { get; set; }

        public X509Certificate2 ServiceCertificate { get; set; }

        public IElmDataArchiver Archiver { get; set; }
    }
}
