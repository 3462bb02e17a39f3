/*
 * Sums accident-insurance salaries for one institution into a master total and per-branch totals,
 * and counts the distinct men and women employed at the end of September. The branch is the first
 * character of UVG_LAA_Code. Within each branch, salaries are split by gender and then by the
 * code's last character into the NBU and BU columns. The head counts come from the UVG salaries
 * held by SalaryData, not from the list passed to Build, so they do not depend on that list.
 */
using MIVORIO.BIZ.SwissDecXml.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders
{
    internal class UVGTotalBuilder : TotalBuilderBase<UVG_LAA_Salary_Ext, UVG_LAA_Totals>
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        #region members and constructor

        /// <summary>
        /// A code ending in 1 or 2 goes to the NBU column and one ending in 3 goes to BU; for
        /// example "A1" is NBU, "A3" is BU and "A0" is in neither. These predicates are only used
        /// after empty codes are filtered out.
        /// </summary>
        private readonly Func<UVG_LAA_Salary_Ext, bool> NBU = sal => sal.UVG_LAA_Code.EndsWith("1") || sal.UVG_LAA_Code.EndsWith("2");
        private readonly Func<UVG_LAA_Salary_Ext, bool> BU = sal => sal.UVG_LAA_Code.EndsWith("3");

        public UVGTotalBuilder(ISwissdecDataProvider dataProvider, SalaryData salaryData)
            : base(dataProvider, salaryData)
        {
        }

        #endregion members and constructor

        public override UVG_LAA_Totals Build(String instIdRef, List<UVG_LAA_Salary_Ext> salaries)
        {
            Logger.Debug("Building UVG_LAA_Totals for versicherungsinstitut " + instIdRef);

            // Covers every salary passed in, including those with an empty code, no gender or a
            // suffix outside 1 to 3, so it can exceed the sum of the branch totals.
            String uvgMasterTotal = Utils.SumAndFormat(salaries, a => a.UVG_LAA_ContributorySalary);

            var uvgSalaries = this.SalaryData.GetUVGLohnSalaries();
            return new UVG_LAA_Totals()
            {
                InstitutionIDRef = instIdRef,
                NumberOfFemalePersons = GetNumberOfPersons(uvgSalaries, Sex.F),
                NumberOfMalePersons = GetNumberOfPersons(uvgSalaries, Sex.M),
                UVG_LAA_BranchTotals = new UVG_LAA_BranchTotals()
                {
                    UVG_LAA_BranchTotal = UVG_LAA_BranchTotal(salaries)
                },
                UVG_LAA_MasterTotal = uvgMasterTotal,
            };
        }

        private List<UVG_LAA_BranchTotal> UVG_LAA_BranchTotal(IEnumerable<UVG_LAA_Salary_Ext> salaries)
        {
            Logger.Debug("Building UVG_LAA_BranchTotal");
            var result = new List<UVG_LAA_BranchTotal>();
            // Rows with a null or empty code are dropped before Substring, which would fail on
            // them; a code such as "A1" lands in branch "A".
            var tmp = salaries
                .Where(a => !string.IsNullOrEmpty(a.UVG_LAA_Code))
                .GroupBy(a => a.UVG_LAA_Code.Substring(0, 1))
                .ToDictionary(g => g.Key, g => g.ToList());

            foreach (var kv in tmp)
            {
                var key = kv.Key;
                // Each branch is filtered four times, once for each gender and column; a row whose
                // gender is null matches neither Sex.M nor Sex.F and appears only in the master
                // total.
                var m_BU = FilterBy(kv.Value, Sex.M, BU);
                var m_NBU = FilterBy(kv.Value, Sex.M, NBU);
                var f_BU = FilterBy(kv.Value, Sex.F, BU);
                var f_NBU = FilterBy(kv.Value, Sex.F, NBU);

                result.Add(new UVG_LAA_BranchTotal
                {
                    Female_Totals = new UVG_LAA_GenericTotal
                    {
                        NBU_BU_ANP_AP_Total = Utils.SumAndFormat(f_NBU, a => a.UVG_LAA_ContributorySalary),
                        BU_AP_Total = Utils.SumAndFormat(f_BU, a => a.UVG_LAA_ContributorySalary),
                    },
                    Male_Totals = new UVG_LAA_GenericTotal
                    {
                        NBU_BU_ANP_AP_Total = Utils.SumAndFormat(m_NBU, a => a.UVG_LAA_ContributorySalary),
                        BU_AP_Total = Utils.SumAndFormat(m_BU, a => a.UVG_LAA_ContributorySalary),
                    },
                    BranchIdentifier = key.Substring(0, 1),
                });
            }

            return result;
        }

        private static IEnumerable<UVG_LAA_Salary_Ext> FilterBy(IEnumerable<UVG_LAA_Salary_Ext> source, Sex? sex, Func<UVG_LAA_Salary_Ext, bool> predicate)
        {
            return source.Where(a => a.MitarbeiterGender == sex && predicate(a));
        }


        /// <summary>
        /// An employee with several qualifying salary rows is counted once, because rows are
        /// reduced to distinct MitarbeiterKey values before counting.
        /// </summary>
        private int GetNumberOfPersons(IEnumerable<SalaryExtended> uvgSalaries, Sex gender)
        {
            return uvgSalaries
                .Where(a => IsSalalaryPerEndOfSeptember(a) && a.MitarbeiterGender == gender)
                .Select(x => x.MitarbeiterKey)
                .Distinct()
                .Count();
        }

        /// <summary>
        /// For a salary accounted in year Y the cutoff is 30 September of Y at midnight: an entry
        /// on 1 October of Y excludes the row, while an exit on 30 September keeps it because both
        /// comparisons include the cutoff; a missing entry or exit date never excludes.
        /// </summary>
        private bool IsSalalaryPerEndOfSeptember(SalaryExtended salary)
        {
            int year = salary.Abrechnungsdatum.Year;
            DateTime endSeptember = new DateTime(year, 9, DateTime.DaysInMonth(year, 9));

            bool start = salary.StellenEintritt == null || salary.StellenEintritt.Value <= endSeptember;
            bool end = salary.StellenAustritt == null || salary.StellenAustritt.Value >= endSeptember;
            return start && end;
        }
    }
}
