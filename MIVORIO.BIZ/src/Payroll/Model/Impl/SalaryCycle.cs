/*
 * A salary run of the company (sal_firmaLohnlaeufe), as ModelConverter builds it.
 */
using System;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class SalaryCycle : ISalaryCycle
    {
        public int Id { get; set; }
        public DateTime AccountingDate { get; set; }
        public int SortKey { get; set; }
    }
}
