/*
 * Holds one month's entry of a salary code row: a month number with Unity, Valuation and a
 * nullable Amount, which SalaryCode<T>.Sum skips when null.
 */
using System.Xml.Serialization;

namespace Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;

public class SalaryItem
{
    /// <summary>
    /// Leaves Month at 0 and Amount null.
    /// </summary>
    public SalaryItem()
    {
    }

    public SalaryItem(int month)
    {
        Month = month;
    }

    public SalaryItem(SalaryItem source)
    {
        Month = source.Month;
        Unity = source.Unity;
        Valuation = source.Valuation;
        Amount = source.Amount;
    }

    public int Month { get; set; }
    public double Unity { get; set; }
    public double Valuation { get; set; }
    public double? Amount { get; set; }

    public override string ToString()
    {
        return string.Format("SalaryItem[{0},: Amount:{1}, Valuation:{2}, Unity:{3}]", Month, Amount, Valuation, Unity);
    }
}
