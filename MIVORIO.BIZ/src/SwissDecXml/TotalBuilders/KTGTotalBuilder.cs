/*
 * Builds the sickness insurance totals for one insurer. These are a master total of all
 * contributory salaries plus, per category code, separate totals for male and female employees.
 * The category totals are sorted by code before they are returned.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders
{
  internal class KTGTotalBuilder : TotalBuilderBase<KTG_AMC_Salary_Ext, KTG_AMC_Totals>
  {
    public KTGTotalBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData) : base(dataProvider, salaryData) { }

    public override KTG_AMC_Totals Build(string instIdRef, List<KTG_AMC_Salary_Ext> salaries)
    {
      Logger.Debug("Building KTG_AMC_Totals for versicherungsinstitut " + instIdRef);
      // The master total covers every salary, whatever its gender or category.
      var totalMasterTotal = Utils.SumAndFormat(salaries, a => a.KTG_AMC_ContributorySalary);

      return new KTG_AMC_Totals
      {
        InstitutionIDRef = instIdRef,
        KTG_AMC_CategoryTotals = new KTG_AMC_CategoryTotals
        {
          KTG_AMC_CategoryTotal = KTG_AMC_CategoryTotal(salaries)
        },
        KTG_AMC_MasterTotal = totalMasterTotal
      };
    }

    private static List<GenericCategoryTotal> KTG_AMC_CategoryTotal(IEnumerable<KTG_AMC_Salary_Ext> salaries)
    {
      Logger.Debug("Building KTG_AMC_CategoryTotal");
      // GroupBy accepts a null code, but ToDictionary throws on a null key, so every salary needs
      // a KTG_AMC_Code.
      var salariesByKtgCategory = salaries.GroupBy(a => a.KTG_AMC_Code).ToDictionary(g => g.Key, g => g.ToList());
      var categoryTotalList = new List<GenericCategoryTotal>(salariesByKtgCategory.Count);
      foreach (var keyValuePair in salariesByKtgCategory)
      {
        var ktgCategory = keyValuePair.Key;
        // An employee whose gender is neither Male nor Female counts in the master total but in
        // neither sex here. Example: category A with one man at 3000 and no women gives Male_Total
        // "3000.00" and Female_Total "0.00".
        var maleTotal = Utils.SumAndFormat(keyValuePair.Value.Where(a => a.MitarbeiterGender == Sex.Male), a => a.KTG_AMC_ContributorySalary);
        var femaleTotal = Utils.SumAndFormat(keyValuePair.Value.Where(a => a.MitarbeiterGender == Sex.Female), a => a.KTG_AMC_ContributorySalary);
        categoryTotalList.Add(new GenericCategoryTotal
        {
          CategoryCode = ktgCategory,
          Male_Total = maleTotal,
          Female_Total = femaleTotal
        });
      }

      // Sorting after the loop makes the output order independent of the dictionary's order.
      return categoryTotalList.OrderBy(x => x.CategoryCode).ToList();
    }

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
  }
}
