/*
 * Names a client database by catalog on a server. FullName joins the name and catalog with the
 * server's ToString text, e.g. A=B@Server[Name:S, DBUser:U].
 */
using System.Xml.Serialization;

namespace MIVORIO.BIZ.Model.Xml
{
    public class Client
    {
        public string Name { get; set; }
        public string Catalog { get; set; }
        public Server DBServer { get; set; }
        public string FullName => $"{Name}={Catalog}@{DBServer}";

        public override string ToString()
        {
            return $"Client[Name:{Name}, Catalog:{Catalog}, DBServer:{DBServer}]";
        }
    }
}
