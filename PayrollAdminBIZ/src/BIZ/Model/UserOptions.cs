/*
 * Plain data class for one user's options, with the common audit fields. IUserOptionsService.GetBy
 * takes the user id held in FKUserId.
 */
using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class UserOptions : IUserOptions
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public int Language { get; set; }
        public string ReportFavorites { get; set; }
        /// <summary>
        /// Id of the user these options belong to.
        /// </summary>
        public int FKUserId { get; set; }
        public bool UseLastClient { get; set; }
    }
}
