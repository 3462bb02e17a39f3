/*
 * Plain data class for one coded value of an insurance history. It holds the value and its
 * optional date range, an archive flag, Pg, the owning history id, the code number, and four
 * comments and four descriptions.
 */
using System;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class VersicherungData : IVersicherungData
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public double? Value { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public bool Archived { get; set; }
        public string Pg { get; set; }
        /// <summary>
        /// Id of the owning history; IVersDataService.Get takes this history together with a
        /// CodeNr.
        /// </summary>
        public int VersicherungHistory { get; set; }
        public int CodeNr { get; set; }
        public string Comment0 { get; set; }
        public string Comment1 { get; set; }
        public string Comment2 { get; set; }
        public string Comment3 { get; set; }
        public string Description0 { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
    }
}
