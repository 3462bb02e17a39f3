using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A database server that holds client databases; the password is kept as UTF-8 bytes.
    /// </summary>
    [Persistent("adm_dbserver")]
    public class AdmDbserver : XPLiteObject, IMdo
    {
        public AdmDbserver(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        public string Name { get; set; }
        public string User { get; set; }
        public byte[] Pwd { get; set; }
        public bool IntegratedSecurity { get; set; }
        public int? FKClientId { get; set; }
    }
}
