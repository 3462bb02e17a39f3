/*
 * XPO mapping of adm_db_template2: audit columns, a template name and its digest bytes.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A database template with the MD5 of its content.
    /// </summary>
    [Persistent("adm_db_template2")]
    public class AdmDbTemplate2 : XPLiteObject, IMdo
    {
        public AdmDbTemplate2(Session session) : base(session) { }

        /// <summary>
        /// Persistent maps Id to the adm_db_template_id column instead of a column named after the
        /// property.
        /// </summary>
        [Key(true), Persistent("adm_db_template_id")]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// Raw digest bytes; Utils.ToHex can render them as text, two hex digits per byte.
        /// </summary>
        public byte[] MD5 { get; set; }
    }
}
