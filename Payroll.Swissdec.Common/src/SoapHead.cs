/*
 * Gives the SOAP Header element its own XmlElement subtype, which SoapMessage builds for each new
 * envelope.
 */
using System.Xml;

namespace Payroll.Swissdec.Common
{
    internal class SoapHead : XmlElement
    {
        protected internal SoapHead(string prefix, string localName, string namespaceUri, XmlDocument doc) : base(prefix, localName, namespaceUri, doc)
        {
        }
    }
}
