/*
 * Holds a SOAP 1.1 envelope as an XmlDocument and keeps references to its Header and Body so
 * callers can add content before signing. A new instance starts as an empty Envelope holding a
 * Header followed by a Body. CreateFromString replaces that skeleton with parsed XML and re-points
 * both references.
 */
using System.Xml;

namespace Payroll.Swissdec.Common
{
    /// <summary>
    /// Erzeugt die SoapMessage, welche mit dem Signer signiert wird.
    /// </summary>
    public sealed class SoapMessage : XmlDocument
    {
        public const string SkiOid = "2.5.29.14";
        private XmlElement soapHead;
        private XmlElement soapBody;

        /// <summary>
        /// Zieht neue SoapMessage ohne HeaderDaten.
        /// </summary>
        public SoapMessage()
        {
            XmlElement soapEnvelope;
            soapEnvelope = CreateElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
            this.AppendChild(soapEnvelope);
            soapHead = new SoapHead("soap", "Header", "http://schemas.xmlsoap.org/soap/envelope/", this);
            soapEnvelope.AppendChild(soapHead);
            soapBody = new SoapBody("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/", this);
            soapEnvelope.AppendChild(soapBody);
        }

        public XmlElement SoapHead
        {
            get { return soapHead; }
        }

        public XmlElement SoapBody
        {
            get { return soapBody; }
        }

        /// <summary>
        /// Erstellt von einem XML String die SoapMessage.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static SoapMessage CreateFromString(string xml)
        {
            // Null or empty input returns the empty skeleton. Otherwise LoadXml discards the
            // skeleton, so both fields must be reassigned to the parsed elements. A missing Header
            // or Body leaves the matching property null, because the node list indexer returns
            // null past its end.
            SoapMessage soapMessage = new SoapMessage();
            if (!string.IsNullOrEmpty(xml))
            {
                soapMessage.LoadXml(xml);
                soapMessage.soapHead = (XmlElement) soapMessage.GetElementsByTagName("Header", "http://schemas.xmlsoap.org/soap/envelope/")[0];
                soapMessage.soapBody = (XmlElement) soapMessage.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0];
            }
            return soapMessage;
        }
    }
}
