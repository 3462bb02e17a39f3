/*
 * Builds a small company model by hand and filters it by employee 1, months 3 to 10 and wage types
 * 1000 and 2000. The test then checks what survives and that the input is unchanged.
 */
using System.Collections.Generic;
using MIVORIO.BIZ.Reports.Lohnkonto;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The wage-account filter: selected employees, wage types and months, on a copy of the built model.
    /// </summary>
    public class LohnkontoFilterTests
    {
        [Fact]
        public void FilterKeepsSelectedEmployeesAndWageTypesAndBlanksMonthsOutsideTheRange()
        {
            var wage = new SalaryCodeItem { Code = "1000", March = new SalaryItem(3) { Amount = 100 }, November = new SalaryItem(11) { Amount = 50 } };
            var bonus = new SalaryCodeItem { Code = "2000", November = new SalaryItem(11) { Amount = 70 } };
            var other = new SalaryCodeItem { Code = "1000", March = new SalaryItem(3) { Amount = 10 } };
            var company = new Company
            {
                Employees = { new Employee { Id = 1, SalaryCodes = { wage, bonus } }, new Employee { Id = 2, SalaryCodes = { other } } }
            };

            // The range 3 to 10 keeps March and blanks November, and employee 2 drops out. The
            // bonus, whose only amount is in November, is expected to vanish even though 2000 is
            // selected.
            var filtered = new LohnkontoModelFilter(company).ByEmployees(new List<int> { 1 }).ByMonth(3, 10).ByLohnarten(new List<int> { 1000, 2000 }).Filter();

            var code = Assert.Single(Assert.Single(filtered.Employees).SalaryCodes);
            Assert.Equal("1000", code.Code);
            Assert.Equal(100, code.March.Amount);
            Assert.Null(code.November.Amount);
            // The unfiltered item still holds its November 50, so Filter left the input model
            // untouched.
            Assert.Equal(50, wage.November.Amount);
        }
    }
}
