/*
 * Builds the family allowance totals for one insurer. It splits the salaries by workplace canton
 * and sums the contributory salary and the per-person family income supplement of each canton.
 * Salaries with no canton set fall into no canton total.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;
using Commons;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders
{
  internal class FakTotalBuilder : TotalBuilderBase<FAK_CAF_Salary, FAK_CAF_Totals>
  {
    public FakTotalBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData) : base(dataProvider, salaryData) { }

    public override FAK_CAF_Totals Build(string instIdRef, List<FAK_CAF_Salary> salaries)
    {
      Logger.Debug("Building FAK_CAF_Totals for versicherungsinstitut " + instIdRef);

      // Each canton is listed once, however many salaries share it.
      var cantonList = salaries.Where(x => x.FAK_CAF_WorkplaceCanton.HasValue)
        .Select(x => x.FAK_CAF_WorkplaceCanton.Value).Distinct().ToList();

      var totalPerCantonList = new List<Total_FAK_CAF_PerCanton>(cantonList.Count);

      Logger.Debug($"{cantonList.Count} Kantonen gefunden");
      foreach (var canton in cantonList)
      {
        Logger.Debug($"Adding Canton {canton}");
        // Nullable comparison: only salaries whose canton equals this value are taken, never those
        // with no canton.
        var cantonSalaries = salaries.Where(x => x.FAK_CAF_WorkplaceCanton == canton).ToList();

        if (cantonSalaries.IsNullOrEmpty())
        {
          Logger.Debug("Keine Berechnungen, skipping");
          continue;
        }

        var totalContributorySalary = Utils.SumAndFormat(cantonSalaries, a => a.FAK_CAF_ContributorySalary);
        // A salary without a FamilyIncomeSupplement object yields null here, which Utils counts as
        // 0.
        var totalFamilyIncomeSupplement = Utils.SumAndFormat(cantonSalaries, a => a.FAK_CAF_FamilyIncomeSupplement?.FAK_CAF_FamilyIncomeSupplementPerPerson);


        totalPerCantonList.Add(new Total_FAK_CAF_PerCanton
        {
          Canton = canton,
          Total_FAK_CAF_ContributorySalary = totalContributorySalary,
          Total_FAK_CAF_FamilyIncomeSupplement = totalFamilyIncomeSupplement
        });
        Logger.Debug($"Canton {canton} added");
      }

      // If no salary has a canton, the per-canton list is empty.
      return new FAK_CAF_Totals
      {
        InstitutionIDRef = instIdRef,
        Total_FAK_CAF_PerCanton = totalPerCantonList
      };
    }

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
  }
}
