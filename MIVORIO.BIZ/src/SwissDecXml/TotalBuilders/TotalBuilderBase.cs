/*
 * Abstract base for salary total builders: holds the data provider and salary data for subclasses,
 * which implement Build to turn one institution reference's salaries into a TOut.
 */
using Obbenix.Payroll.Swissdec.Xml;
using System.Collections.Generic;
using Commons;
using NLog;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders {
    internal abstract class TotalBuilderBase<T, TOut> : ISalaryTotalBuilder<T, TOut> {
        protected readonly SalaryData SalaryData;
        protected readonly ISwissdecDataProvider DataProvider;

        protected TotalBuilderBase(ISwissdecDataProvider dataProvider, SalaryData salaryData) {
            DataProvider = dataProvider;
            SalaryData = salaryData;
        }

        public abstract TOut Build(string instIdRef, List<T> salaries);
    }
}
