/*
 * A position as a history row holds it for one salary cycle (sal_xxmitarbeiterstelle_h), as ModelConverter
 * builds it.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class EmploymentHistory : IEmploymentHistory
    {
        public ISalaryCycle SalaryCycle { get; set; }
        public IEmployment Employment { get; set; }
    }
}
