/*
 * XPO mapping of adm_usr_role_client: a three-way link of user, role and client ids, queried and
 * deleted by IUserRoleClientDao.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// Gives a user a role on a client.
    /// </summary>
    [Persistent("adm_usr_role_client")]
    public class AdmUsrRoleClient : XPLiteObject, IMdo
    {
        public AdmUsrRoleClient(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        /// <summary>
        /// All three ids are required ints; several rows can give one user different roles on
        /// different clients.
        /// </summary>
        public int FKClientId { get; set; }
        public int FKRoleId { get; set; }
        public int FKUserId { get; set; }
    }
}
