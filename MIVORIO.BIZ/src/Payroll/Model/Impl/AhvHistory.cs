/*
 * Snapshot of the old-age insurance (AHV) policy details for one payroll run (sal_ahv_h), as AhvHistoryDao
 * reads and writes it.
 */
using System;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class AhvHistory : ModelBase<int>
    {
        public override int Id { get; set; }
        public int CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        /// <summary>
        /// Key of the payroll run whose policy data this row keeps.
        /// </summary>
        public int FkLohnlauf { get; set; }
        /// <summary>
        /// A second set of audit fields beside CreatedOn and UpdatedOn; Modified and ModifiedFrom
        /// are nullable, so an unchanged row can leave them empty.
        /// </summary>
        public DateTime Inserted { get; set; }
        public int InsertedBy { get; set; }
        public DateTime? Modified { get; set; }
        public int? ModifiedFrom { get; set; }
        public string Gesellschaft { get; set; }
        public string Policeabrnr { get; set; }
        public string Policename { get; set; }
        public string Policenr { get; set; }
        /// <summary>
        /// Four separate number fields, each stored as text.
        /// </summary>
        public string Versnr1 { get; set; }
        public string Versnr2 { get; set; }
        public string Versnr3 { get; set; }
        public string Versnr4 { get; set; }
        public string Uid { get; set; }
    }
}
