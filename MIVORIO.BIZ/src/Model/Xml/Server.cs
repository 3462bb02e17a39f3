/*
 * Describes a database server and its login, either integrated or by user and password. ToString
 * shows only the name and user.
 */
using System.Xml.Serialization;

namespace MIVORIO.BIZ.Model.Xml
{
    public class Server
    {
        public string Name { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string DBUser { get; set; }
        public string DBPassword { get; set; }

        public override string ToString()
        {
            return "Server[Name:" + Name + ", DBUser:" + DBUser + "]";
        }
    }
}
