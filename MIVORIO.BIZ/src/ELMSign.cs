/*
 * SignXml returns the same XmlDocument instance it is given, unchanged.
 */
namespace MIVORIO.BIZ
{
    using System.Security.Cryptography.X509Certificates;
    using System.Xml;

  public class ELMSign
    {
        public static XmlDocument SignXml(XmlDocument Doc, X509Certificate2 cert, XmlElement securityHeaderXmlElement)
        {
            return Doc;
        }
    }
}
