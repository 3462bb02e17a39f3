using Commons;

namespace Payroll.Model.API
{
    /// <summary>
    /// One insurance that a wage-code history entry is mapped to, under a control type.
    /// </summary>
    public interface ISalaryCodeInsuranceMapping
    {
        string Description { get; set; }
        string Code { get; set; }
        LohncodePerson Ctrl { get; set; }
        int? Typ { get; set; }
        int? Row { get; set; }
        bool IsBaseSalary { get; set; }
        bool IsSurplus { get; set; }
    }
}
