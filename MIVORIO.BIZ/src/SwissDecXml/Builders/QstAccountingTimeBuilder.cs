/*
 * Works out the accounting period for one withholding-tax salary group, and UseSalary must be
 * called before Build. If the job's leaving date falls in the previous-year range, the period
 * spans whole months of pay dates. Otherwise the group's stored From and To are passed through,
 * even when null.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
  internal class QstAccountingTimeBuilder
  {
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private SalaryGroup<QstSalaryExtended> _salary;
    private readonly ISwissdecDataProvider _dataProvider;

    public QstAccountingTimeBuilder(ISwissdecDataProvider provider)
    {
      _dataProvider = provider;
    }

    public QstAccountingTimeBuilder UseSalary(SalaryGroup<QstSalaryExtended> salary)
    {
      _salary = salary;
      return this;
    }

    public AccountingPeriod Build()
    {
      Logger.Debug($"Building AccountingTime for mitarbeiter {_salary.MitarbeiterKey} und Stelle {_salary.StelleKey}");

      if (_salary.StellenAustritt != null && _dataProvider.InputParams.VorJahrDate.InYearRange(_salary.StellenAustritt.Value))
        return AccountingPeriodNachzahlungNachAustritt();

      return QstHistoryAccountingPeriod(_salary.AccountingPeriod?.From, _salary.AccountingPeriod?.To);
    }

    private AccountingPeriod QstHistoryAccountingPeriod(System.DateTime? from, System.DateTime? to) => new AccountingPeriod(from, to);

    private AccountingPeriod AccountingPeriodNachzahlungNachAustritt()
    {
      Logger.Debug("Accounting period for Nachzahlung nach Austritt..");
      var first = _salary.First.Abrechnungsdatum;
      var last = _salary.Last.Abrechnungsdatum;

      // For example, a first pay dated mid-November and a last pay dated mid-February give a
      // period from the 1st of November to the last day of February.
      return new AccountingPeriod(first.FirstDayOfMonth(), last.LastDayOfMonth());
    }
  }
}
