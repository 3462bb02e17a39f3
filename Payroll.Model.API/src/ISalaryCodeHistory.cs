using System;

namespace Payroll.Model.API
{
    /// <summary>
    /// A period of an employee's wage-code history, with its remark.
    /// </summary>
    public interface ISalaryCodeHistory
    {
        int Id { get; set; }
        int EmployeeId { get; set; }
        string Comment { get; set; }
        DateTime From { get; set; }
        DateTime? Till { get; set; }
    }
}
