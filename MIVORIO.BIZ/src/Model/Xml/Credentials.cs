/*
 * Holds one saved login: master database, client, payroll user and password, whether to keep the
 * password, a skin colour and the time of last use. ToString leaves the password out.
 */
using System;
using System.Xml.Serialization;

namespace MIVORIO.BIZ.Model.Xml
{
    public class Credentials
    {
        public string MasterDatabase { get; set; }
        public Client Client { get; set; }

        public string PayrollLogin { get; set; }
        public string PayrollPassword { get; set; }
        public bool SavePassword { get; set; }
        public string SkinColor { get; set; }
        public DateTime? LastUsed { get; set; }

        public override string ToString()
        {
            return $"Credentials[Master:{MasterDatabase}, Client:{Client}, PayrollLogin:{PayrollLogin}]";
        }
    }
}
