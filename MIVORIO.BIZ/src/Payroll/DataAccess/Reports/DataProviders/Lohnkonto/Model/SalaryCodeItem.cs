/*
 * Holds a salary code row whose Parent is an Employee, exposed again as Employee. Copying goes
 * through SalaryCode<T>, and ToString matches RecapitulationItem's format apart from its prefix.
 */
using System.Xml.Serialization;

namespace Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;

public class SalaryCodeItem : SalaryCode<Employee>
{
    public SalaryCodeItem()
    {
    }

    public SalaryCodeItem(SalaryCodeItem source) : base(source)
    {
    }

    /// <summary>The employee the row belongs to: its Parent.</summary>
    [XmlIgnore]
    public Employee Employee { get => Parent; set => Parent = value; }

    public override string ToString()
    {
        return string.Format("SalaryCodeItem[{0}, Parent:{1}, Lohncode:{2}, Gender:{3}, Lohnart:{4}]", Id, Parent, InsuranceCode, Gender, Code);
    }
}
