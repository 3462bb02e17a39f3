/*
 * Plain data class for one assignment of a role to a user on a client, with all three held as int
 * ids, plus the common audit fields.
 */
using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class UserRoleClient : IUserRoleClient
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public int Client { get; set; }
        public int Role { get; set; }
        public int User { get; set; }
    }
}
