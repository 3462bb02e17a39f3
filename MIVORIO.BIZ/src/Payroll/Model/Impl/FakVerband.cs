/*
 * Whether the family allowance association (FAK) was active in one payroll run (sal_fakverb), as FakVerbandDao
 * reads and writes it.
 */
using System;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class FakVerband : ModelBase<int>
    {
        public override int Id { get; set; }
        public bool IsActive { get; set; }
        public int SalaryCycleId { get; set; }
        public int CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
    }
}
