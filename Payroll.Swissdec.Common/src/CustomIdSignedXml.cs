/*
 * Lets XML signature processing resolve a Reference URI to an element whose Id attribute sits in
 * any namespace. GetIdElement first uses the SignedXml lookup. Only when that finds nothing does
 * it scan the whole document for an attribute whose local name is in IdAttrs and whose value
 * equals the id.
 */
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Payroll.Swissdec.Common
{
    internal class CustomIdSignedXml : SignedXml
    {
        private static readonly string[] IdAttrs = {"Id"};

        public CustomIdSignedXml(XmlDocument doc) : base(doc)
        {
        }

        public override XmlElement GetIdElement(XmlDocument doc, string id)
        {
            XmlElement retVal = base.GetIdElement(doc, id);
            if (retVal != null)
            {
                return retVal;
            }
            foreach (string s in IdAttrs)
            {
                retVal = FindElementByIdAttribute(doc, s, id);
                if (retVal != null)
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Matches on the local name alone, so a prefixed attribute such as wsu:Id counts. An id
        /// carried by two elements yields null rather than either element. The break only stops
        /// scanning the current element's attributes.
        /// </summary>
        private static XmlElement FindElementByIdAttribute(XmlDocument doc, string localName, string id)
        {
            XmlElement found = null;
            foreach (XmlElement element in doc.GetElementsByTagName("*"))
            {
                foreach (XmlAttribute attr in element.Attributes)
                {
                    if (attr.LocalName == localName && attr.Value == id)
                    {
                        if (found != null)
                            return null;
                        found = element;
                        break;
                    }
                }
            }
            return found;
        }
    }
}
