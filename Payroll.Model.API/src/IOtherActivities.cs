/*
 * Records an employee's other activity for a salary cycle: an int type plus optional total rate
 * and salary.
 */
using System;

namespace Payroll.Model.API
{
    public interface IOtherActivities
    {
        int EmployeeId { get; set; }
        ISalaryCycle SalaryCycle { get; set; }        
        decimal? TotalActivityRate { get; set; }
        decimal? TotalSalaryValue { get; set; }
        int Type { get; set; }
    }    
}
