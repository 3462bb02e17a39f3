namespace Payroll.Model.API
{
    /// <summary>
    /// The value of one reserve wage code of an employee's position.
    /// </summary>
    public interface IEmployeeSalaryCode
    {
        int Number { get; set; }
        int Value { get; set; }
        int EmployeeId { get; set; }
        int EmploymentId { get; set; }
    }
}
