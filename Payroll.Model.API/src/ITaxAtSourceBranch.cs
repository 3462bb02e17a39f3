/*
 * Describes a branch record with SslNr, company code, address and the id of its insurance, plus
 * audit stamps.
 */
using System;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.API
{
    public interface ITaxAtSourceBranch : IModel<int>
    {
        string SslNr { get; set; }
        string CompanyCode { get; set; }
        IAddress Address { get; set; }        
        /// <summary>
        /// FkInsuranceId is a plain int, not an IInsurance object.
        /// </summary>
        int FkInsuranceId { get; set; }


        DateTime CreatedOn { get; set; }
        DateTime? UpdatedOn { get; set; }

        int? CreatedBy { get; set; }
        int? UpdatedBy { get; set; }
    }
}
