/*
 * A pension (BVG) calculation for one employee at a date (sal_bvgdata), as BvgDataDao and BvgDataService read and
 * write it; its items are the BvgDataItem records.
 */
using System;
using System.Collections.Generic;
using Payroll.Model.API;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class BvgData : ModelBase<int>, IBvgData
    {
        public override int Id { get; set; }
        public int FkMitarbeiterId { get; set; }
        public DateTime Date { get; set; }
        public DateTime? Calcdate { get; set; }
        public double? Forecast { get; set; }
        public double? Value { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public bool Sent { get; set; }
        public List<IBvgDataItem> DataItems { get; set; }
    }
}
