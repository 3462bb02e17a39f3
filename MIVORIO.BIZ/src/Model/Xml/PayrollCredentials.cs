/*
 * Root of the stored login list. XmlSerializer writes each entry as a repeated Credentials or
 * LastUsedItems element, and both lists start empty rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MIVORIO.BIZ.Model.Xml
{
    public class PayrollCredentials
    {
        [XmlElement(ElementName = "Credentials")]
        public List<Credentials> Credentials { get; set; } = new List<Credentials>();

        [XmlElement(ElementName = "LastUsedItems")]
        public List<LastUsedClient> LastUsedClients { get; set; } = new List<LastUsedClient>();
    }
}
