/*
 * XPO mapping of adm_role: a named role that users reference through FKRoleId and that
 * AdmRolePermission rows link to permissions.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A role with descriptions in German, English, French and Italian.
    /// </summary>
    [Persistent("adm_role")]
    public class AdmRole : XPLiteObject, IMdo
    {
        public AdmRole(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// One description column per language; no fallback between them is defined in this class.
        /// </summary>
        public string DescriptionDE { get; set; }
        public string DescriptionEN { get; set; }
        public string DescriptionFR { get; set; }
        public string DescriptionIT { get; set; }
    }
}
