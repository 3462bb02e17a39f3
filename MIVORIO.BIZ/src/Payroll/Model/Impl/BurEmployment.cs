/*
 * A position assigned to a business unit from a date (sal_burstelle), as ModelConverter builds it.
 */
using System;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class BurEmployment : IBurEmployment
    {
        public int Id { get; set; }
        public IEmployment Employment { get; set; }
        public IBur Bur { get; set; }
        public DateTime From { get; set; }
        public bool IsFamilyCompensationFundReported { get; set; }
    }
}
