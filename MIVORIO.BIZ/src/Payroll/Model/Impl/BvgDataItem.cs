/*
 * One wage type's part of a pension (BVG) calculation (sal_bvgdataitem), as BvgDataItemDao and BvgDataService read
 * and write it.
 */
using System;
using Commons;
using Payroll.Model.API;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class BvgDataItem : ModelBase<int>, IBvgDataItem
    {
        public override int Id { get; set; }
        public IBvgData FkBvgdata { get; set; }
        public int FkLohnartId { get; set; }
        public BvgCalculationType Type { get; set; }
        public double? Monthlyamount { get; set; }
        public double? Yearlyamount { get; set; }
        public double? Bvgfactor { get; set; }
        public int? Nrdays { get; set; }
        public string Periods { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
    }
}
