/*
 * A withholding-tax (QST) branch with its address (sal_qstfiliale), as QstFilialeDao reads and writes it.
 */
using System;
using Payroll.Model.API;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class TaxAtSourceBranch : ModelBase<int>, ITaxAtSourceBranch
    {
        public override int Id { get; set; }
        public string SslNr { get; set; }
        public string CompanyCode { get; set; }
        public string Company { get; set; }
        public IAddress Address { get; set; }
        public int FkInsuranceId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }
    }
}
