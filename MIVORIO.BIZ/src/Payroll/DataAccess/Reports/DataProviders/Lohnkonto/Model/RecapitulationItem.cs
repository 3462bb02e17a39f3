/*
 * Holds a salary code row whose Parent is a Company; its copy constructor leaves all copying to
 * SalaryCode<T>, and ToString labels the fields for display.
 */
using System.Xml.Serialization;

namespace Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;

public class RecapitulationItem : SalaryCode<Company>
{
    public RecapitulationItem()
    {
    }

    public RecapitulationItem(RecapitulationItem source) : base(source)
    {
    }

    public override string ToString()
    {
        return string.Format("RecapitulationItem[{0}, Parent:{1}, Lohncode:{2}, Gender:{3}, Lohnart:{4}]", Id, Parent, InsuranceCode, Gender, Code);
    }
}
