/*
 * The family allowance association numbers of one canton (sal_fakverband_details), as
 * FamilyAllowanceAssociationDetailsDao reads and writes them.
 */
using System;
using Commons;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class FamilyAllowanceAssociationDetails : ModelBase<int>
    {
        public override int Id { get; set; }
        public Canton Canton { get; set; }
        public string CantonalNr { get; set; }
        public string CantonalSubNr { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
    }
}
