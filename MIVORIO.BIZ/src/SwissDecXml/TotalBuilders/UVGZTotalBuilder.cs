/*
 * Sums supplementary accident-insurance salaries for one institution into a master total and one
 * category total per distinct UVGZ_LAAC_Code, each with separate male and female sums. Unlike the
 * UVG builder, it groups by the full code rather than its first character and counts no persons.
 */
using MIVORIO.BIZ.SwissDecXml.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders
{
    internal class UVGZTotalBuilder : TotalBuilderBase<UVGZ_LAAC_Salary_Ext, UVGZ_LAAC_Totals>
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        #region members and constructor

        public UVGZTotalBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData)
            : base(dataProvider, salaryData)
        {
        }

        #endregion members and constructor

        public override UVGZ_LAAC_Totals Build(String instIdRef, List<UVGZ_LAAC_Salary_Ext> salaries)
        {
            Logger.Debug("Building UVGZ_LAAC_Totals for versicherungsinstitut " + instIdRef);

            String uvgzMasterTotal = Utils.SumAndFormat(salaries, a => a.UVGZ_LAAC_ContributorySalary);
            return new UVGZ_LAAC_Totals()
            {
                InstitutionIDRef = instIdRef,
                UVGZ_LAAC_CategoryTotals = new UVGZ_LAAC_CategoryTotals()
                {
                    UVGZ_LAAC_CategoryTotal = UVGZ_LAAC_CategoryTotal(salaries),
                },
                UVGZ_LAAC_MasterTotal = uvgzMasterTotal,
            };
        }

        private List<GenericCategoryTotal> UVGZ_LAAC_CategoryTotal(IEnumerable<UVGZ_LAAC_Salary_Ext> salaries)
        {
            Logger.Debug("Building UVGZ_LAAC_CategoryTotal");
            // Each distinct full code becomes its own category, so two codes that share a first
            // character still produce separate entries.
            var tmp = salaries.GroupBy(a => a.UVGZ_LAAC_Code)
                .ToDictionary(g => g.Key, g => g.ToList());

            var result = new List<GenericCategoryTotal>(tmp.Count);

            foreach (var kv in tmp)
            {
                var key = kv.Key;
                // Rows with a null gender go into neither sum, although they still count toward
                // the master total.
                string male_Total = Utils.SumAndFormat(kv.Value.Where(a => a.MitarbeiterGender == Sex.M), a => a.UVGZ_LAAC_ContributorySalary);
                string female_Total = Utils.SumAndFormat(kv.Value.Where(a => a.MitarbeiterGender == Sex.F), a => a.UVGZ_LAAC_ContributorySalary);

                result.Add(new GenericCategoryTotal
                {
                    CategoryCode = key,
                    Female_Total = female_Total,
                    Male_Total = male_Total,
                });
            }

            // Categories are sorted by code, so their output order does not depend on the order of
            // the input salaries.
            return result.OrderBy(x => x.CategoryCode).ToList();
        }
    }
}
