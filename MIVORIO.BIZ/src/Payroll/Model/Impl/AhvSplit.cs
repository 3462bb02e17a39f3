/*
 * An old-age insurance (AHV) income split for one employee and position (sal_ahvsplit), as AhvSplitDao reads it.
 */
using System;
using System.Collections.Generic;
using Payroll.Model.API;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class AhvSplit : ModelBase<int>, IAhvSplit
    {
        public override int Id { get; set; }
        public string Bemerkung0 { get; set; }
        public string Bemerkung1 { get; set; }
        public string Bemerkung2 { get; set; }
        public string Bemerkung3 { get; set; }
        public int FkEmployeeId { get; set; }
        public int FkEmploymentId { get; set; }
        /// <summary>
        /// Income of the whole split; the dated parts in SplitItems carry their own Income.
        /// </summary>
        public decimal Income { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Null when no additional delivery date is set.
        /// </summary>
        public DateTime? Additionaldeliverydate { get; set; }
        /// <summary>
        /// Not initialized here, so it is null until a reader fills it.
        /// </summary>
        public List<IAhvSplitItem> SplitItems { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        /// <summary>
        /// Nullable here, unlike CreatedBy of AhvHistory.
        /// </summary>
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
    }
}
