/*
 * XPO mapping of adm_user: login name, salt and hash, status flags and a bad-password counter, a
 * role id, and contact and address fields; it implements ISoftDeleteable as well as IMdo.
 */
using System;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// A user of the payroll system; the password is kept as salt and hash only.
    /// </summary>
    [Persistent("adm_user")]
    public class AdmUser : XPLiteObject, IMdo, ISoftDeleteable
    {
        public AdmUser(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }

        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public bool InitialPwd { get; set; }
        public bool Deactivated { get; set; }
        /// <summary>
        /// A plain counter; this class neither increments nor resets it and sets no limit.
        /// </summary>
        public int BadPwCount { get; set; }
        public string Loginname { get; set; }
        /// <summary>
        /// Stored as given; no hashing or comparison happens in this class.
        /// </summary>
        public byte[] Hash { get; set; }
        public byte[] Salt { get; set; }
        /// <summary>
        /// Non-nullable, so every user has this role id, separate from the per-client roles in
        /// AdmUsrRoleClient.
        /// </summary>
        public int FKRoleId { get; set; }
        public string Phonenumber { get; set; }
        public string PrivateEmail { get; set; }
        public string CompanyEmail { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public bool Locked { get; set; }
        /// <summary>
        /// Deleted, Locked and Deactivated are independent flags; each can be set without the
        /// others.
        /// </summary>
        public bool Deleted { get; set; }
    }
}
