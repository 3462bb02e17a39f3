/*
 * Sums the old-age and unemployment insurance incomes and open amounts of one insurer's salaries
 * into a single totals record. Each total is formatted with two decimals.
 */
using System.Collections.Generic;
using NLog;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders
{
  internal class AHVTotalBuilder : TotalBuilderBase<AHV_AVS_Salary, AHV_AVS_Totals>
  {
    public AHVTotalBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData) : base(dataProvider, salaryData) { }

    /// <summary>
    /// Each total is a separate pass over the same list. A salary with a null field counts as 0 for
    /// that total, so an empty list gives "0.00" throughout.
    /// </summary>
    public override AHV_AVS_Totals Build(string instIdRef, List<AHV_AVS_Salary> salaries)
    {
      Logger.Debug("Building AHV_AVS_Totals for versicherungsinstitut " + instIdRef);
      return new AHV_AVS_Totals
      {
        InstitutionIDRef = instIdRef,
        Total_AHV_AVS_Incomes = Utils.SumAndFormat(salaries, a => a.AHV_AVS_Income),
        Total_AHV_AVS_Open = Utils.SumAndFormat(salaries, a => a.AHV_AVS_Open),
        Total_ALVZ_ACS_Incomes = Utils.SumAndFormat(salaries, a => a.ALVZ_ACS_Income),
        Total_ALV_AC_Incomes = Utils.SumAndFormat(salaries, a => a.ALV_AC_Income),
        Total_ALV_AC_Open = Utils.SumAndFormat(salaries, a => a.ALV_AC_Open)
      };
    }

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
  }
}
