/*
 * Gives the SOAP Body element its own XmlElement subtype, which SoapMessage creates.
 */
using System.Xml;

namespace Payroll.Swissdec.Common
{
    internal class SoapBody : XmlElement
    {
        protected internal SoapBody(string prefix, string localName, string namespaceUri, XmlDocument doc) : base(prefix, localName, namespaceUri, doc)
        {
        }
    }
}
