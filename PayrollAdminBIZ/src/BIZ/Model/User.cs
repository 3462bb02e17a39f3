/*
 * Plain data class for a user of the administration. It holds the login, names, a salted password
 * hash, the failed-login count, state flags, contact data and a role id, plus the common audit
 * fields.
 */
using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class User : IUser
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public string Login { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        /// <summary>
        /// Salt and hash are stored as raw bytes, and the password itself is not a field here.
        /// </summary>
        public byte[] PwdSalt { get; set; }
        public byte[] PwdHash { get; set; }
        public int NrFailedLogins { get; set; }
        public bool InitialPasswort { get; set; }
        public bool Deactivated { get; set; }
        /// <summary>
        /// Id of the user's role, kept as an int.
        /// </summary>
        public int Role { get; set; }
        public string PrivateEmail { get; set; }
        public string CompanyEmail { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public bool Locked { get; set; }
        public bool Deleted { get; set; }
    }
}
