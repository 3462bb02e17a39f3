/*
 * Plain data class for a dated insurance history: its type, canton and start date Von, plus the
 * common audit fields.
 */
using System;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service.Enums;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class VersicherungHistory : IVersicherungHistory
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public VersicherungTyp Typ { get; set; }
        public string Canton { get; set; }
        /// <summary>
        /// GetHistory in VersHistService compares this date with the requested one.
        /// </summary>
        public DateTime Von { get; set; }
    }
}
