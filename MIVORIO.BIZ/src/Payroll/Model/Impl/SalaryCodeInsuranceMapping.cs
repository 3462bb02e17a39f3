/*
 * One insurance a wage-code history entry is mapped to (LohncodeHistMappingModelEntry), as ModelConverter builds it.
 */
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class SalaryCodeInsuranceMapping : ISalaryCodeInsuranceMapping
    {
        public string Description { get; set; }
        public string Code { get; set; }
        public LohncodePerson Ctrl { get; set; }
        public int? Typ { get; set; }
        public int? Row { get; set; }
        public bool IsBaseSalary { get; set; }
        public bool IsSurplus { get; set; }
    }
}
