/*
 * A period of an employee's wage-code history (sal_lohncodeHist), as ModelConverter builds it.
 */
using System;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class SalaryCodeHistory : ISalaryCodeHistory
    {
        public int Id { get; set; }
        public int EmployeeId { get; set; }
        public string Comment { get; set; }
        public DateTime From { get; set; }
        public DateTime? Till { get; set; }
    }
}
