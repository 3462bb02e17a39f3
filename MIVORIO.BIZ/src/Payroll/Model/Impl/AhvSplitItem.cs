/*
 * One dated part of an AHV income split (sal_ahvsplititem), as AhvSplitItemDao reads and writes it.
 */
using System;
using Payroll.Model.API;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class AhvSplitItem : ModelBase<int>, IAhvSplitItem
    {
        public override int Id { get; set; }
        public IAhvSplit FkAhvSplit { get; set; }
        public DateTime Date { get; set; }
        public decimal Income { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
    }
}
