/*
 * Base for history records, each tied to the salary cycle it belongs to.
 */
using Commons;
using Payroll.Enums;

namespace Payroll.Model.API
{
    public interface IHistory
    {        
        ISalaryCycle SalaryCycle { get; set; }
    }
}
