/*
 * XPO mapping of adm_company: the standard audit columns plus a name and a licence stored as
 * bytes.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A licensed company with its stored licence.
    /// </summary>
    [Persistent("adm_company")]
    public class AdmCompany : XPLiteObject, IMdo
    {
        public AdmCompany(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// Raw bytes as read from the column; nothing in this class decodes or checks them.
        /// </summary>
        public byte[] License { get; set; }
    }
}
