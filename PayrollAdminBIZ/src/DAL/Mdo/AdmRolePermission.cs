/*
 * XPO mapping of adm_role_permission, a link row between a role and a permission.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// Links a permission to a role.
    /// </summary>
    [Persistent("adm_role_permission")]
    public class AdmRolePermission : XPLiteObject, IMdo
    {
        public AdmRolePermission(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        /// <summary>
        /// Plain int ids rather than XPO references, so loading the role or the permission takes a
        /// separate query.
        /// </summary>
        public int FKRoleId { get; set; }
        public int FKPermissionId { get; set; }
    }
}
