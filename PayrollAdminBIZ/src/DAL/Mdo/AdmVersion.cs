/*
 * XPO mapping of adm_version: a version string with a description.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A version of the master database.
    /// </summary>
    [Persistent("adm_version")]
    public class AdmVersion : XPLiteObject, IMdo
    {
        public AdmVersion(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        /// <summary>
        /// A free-form string; comparing versions as text puts "3.10" before "3.9".
        /// </summary>
        public string Version { get; set; }
        public string Description { get; set; }
    }
}
