/*
 * Produces one totals record per insurer for one salary type. GroupBy sets how to take the
 * salaries out of each Person and which string names their insurer. UseBuilder sets the
 * per-insurer builder, and Build runs them. Both must be called before Build, which uses their
 * fields unchecked. When the entry and exit option is selected, salaries are ignored and a record
 * is built, with null salaries, for every insurance whose VersTyp is 5001.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders
{
  internal class SalariesTotalBuilder<T, TOut>
  {
    private readonly ISwissdecDataProvider _dataProvider;
    private readonly List<Person> _persons;
    private Func<Person, List<T>> _salaryExtractor;

    private Func<T, string> _groupingProperty;
    private ISalaryTotalBuilder<T, TOut> _builder;

    public SalariesTotalBuilder(ISwissdecDataProvider dataProvider, List<Person> persons)
    {
      _dataProvider = dataProvider;
      _persons = persons;
    }

    public SalariesTotalBuilder<T, TOut> UseBuilder(ISalaryTotalBuilder<T, TOut> builder)
    {
      _builder = builder;
      return this;
    }
    public SalariesTotalBuilder<T, TOut> GroupBy(Func<Person, List<T>> salaryExtractor, Func<T, string> groupingProperty)
    {
      _salaryExtractor = salaryExtractor;
      _groupingProperty = groupingProperty;
      return this;
    }

    public List<TOut> Build()
    {
      Logger.Debug("Building Salaries Totals " + typeof(T).Name);
      var totalSalaries = new List<TOut>();

      // This branch uses only the builder. The GroupBy settings are never read.
      if (_dataProvider.InputParams.IsAHVEintrittAustrittSelected)
      {
        var versicherungen = _dataProvider.GetVersicherungen().Where(x => x.VersTyp.HasValue && x.VersTyp.GetValueOrDefault() == (int)Commons.LohncodePerson.AHV);
        totalSalaries.AddRange(versicherungen.Select(vers => _builder.Build(_dataProvider.GetInstitutionIDRef(vers), null)));
        return totalSalaries;
      }

      // One builder call per distinct grouping key. No salaries means an empty result.
      foreach (var keyValuePair in GroupByProperty(_salaryExtractor, _groupingProperty))
      {
        Logger.Debug("Adding  " + typeof(T).Name + " for Property " + keyValuePair.Key);
        totalSalaries.Add(_builder.Build(keyValuePair.Key, keyValuePair.Value));
      }

      return totalSalaries;
    }

    private Dictionary<string, List<T>> GroupByProperty(Func<Person, List<T>> salaryExtractor, Func<T, string> groupingProperty)
    {
      // A null key makes ToDictionary throw. Example: salaries referring to insurers A, B and A
      // give two entries, A holding two salaries.
      return GetSalaries(salaryExtractor).GroupBy(groupingProperty).ToDictionary(g => g.Key, g => g.ToList());
    }

    private IEnumerable<T> GetSalaries(Func<Person, List<T>> salaryExtractor)
    {
      var allSalaries = new List<T>();
      foreach (var person in _persons)
      {
        var personSalaries = salaryExtractor(person);
        // A person whose extractor returns null adds nothing instead of failing.
        if (personSalaries != null)
        {
          allSalaries.AddRange(personSalaries);
        }
      }

      return allSalaries;
    }

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
  }
}
