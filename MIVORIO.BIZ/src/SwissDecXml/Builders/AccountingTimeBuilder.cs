/*
 * Works out the accounting period for one salary group. UseSalary must be called before Build,
 * because Build reads _salary right away. Build clamps the group's own period to the Stelle's
 * entry and exit dates and converts the result within the selected year. When the exit lies in the
 * previous year, it instead asks the data provider for the last Stelle up to that year and builds
 * the period there.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    internal class AccountingTimeBuilder
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private SalaryGroup<SalaryExtended> _salary;
        private readonly ISwissdecDataProvider _dataProvider;

        public AccountingTimeBuilder(ISwissdecDataProvider provider)
        {
            _dataProvider = provider;
        }

        public AccountingTimeBuilder UseSalary(SalaryGroup<SalaryExtended> salary)
        {
            _salary = salary;
            return this;
        }

        public AccountingPeriod Build()
        {
            Logger.Debug($"Building AccountingTime for mitarbeiter {_salary.MitarbeiterKey} und Stelle {_salary.StelleKey}");

            // A missing start, or one before entry, becomes the entry date.
            var from = _salary.AccountingPeriod?.From;

            if (from == null || from < _salary.StellenEintritt)
            {
                from = _salary.StellenEintritt;
            }

            // A missing end, or one after exit, becomes the exit date; with no exit, a lifted
            // comparison against null is false, so a given end is kept.
            var to = _salary.AccountingPeriod?.To;

            if (to == null || to > _salary.StellenAustritt)
            {
                to = _salary.StellenAustritt;
            }

            // Checked after clamping, so in this case the clamped from and to are discarded.
            if (_salary.StellenAustritt != null && _dataProvider.InputParams.VorJahrDate.InYearRange(_salary.StellenAustritt.Value))
            {
                // Für Nachzahlung bei Austritt im Vorjahr
                return AccountingPeriodNachzahlungNachAustritt();
            }

            var fromTime = Utils.GetAccountingTimeFrom(from, _dataProvider.InputParams.Date.Start.Year);
            var toTime = Utils.GetAccountingTimeTo(to, _dataProvider.InputParams.Date.Start.Year);

            Logger.Debug($"Accountingperiod[{fromTime:yyyy-MM-dd} - {toTime:yyyy-MM-dd}]");

            return new AccountingPeriod(fromTime, toTime);
        }

        private AccountingPeriod AccountingPeriodNachzahlungNachAustritt()
        {
            Logger.Debug($"Accounting period for Nachzahlung nach Austritt..");

            // Stelle aus Vorjahr verwenden
            var stelle = _dataProvider.GetLetzteStelleBisJahr(_salary.MitarbeiterKey, _dataProvider.InputParams.VorJahrDate);

            var fromTime = Utils.GetAccountingTimeFrom(stelle.Stelle_Eintritt, _dataProvider.InputParams.VorJahrDate.Start.Year);
            var toTime = Utils.GetAccountingTimeTo(stelle.Stelle_Austritt, _dataProvider.InputParams.VorJahrDate.Start.Year);
            
            Logger.Debug($"Accountingperiod[{fromTime:yyyy-MM-dd} - {toTime:yyyy-MM-dd}]");

            return new AccountingPeriod(fromTime, toTime);
        }
    }
}
