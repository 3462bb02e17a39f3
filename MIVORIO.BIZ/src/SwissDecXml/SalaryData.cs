/*
 * Loads every salary record for the reporting period once, then gives out per-employee slices,
 * which are cached on first request and reused by each insurance-specific method. AHV, UVG, UVGZ
 * and KTG figures go through the same PersonSalariesBuilder chain: a basis type, a filter by that
 * branch's type list, a grouping processor, a salary builder, and sorting by the start of the
 * accounting period. FAK records instead go to working instances, are split by the mapping found
 * for each, have their entry and exit dates clipped to that mapping's range, and are then grouped
 * and built per mapping. An employee whose exit fell in the previous year is served from the
 * provider's last-year data instead of the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using MIVORIO.BIZ.SwissDecXml.Models;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml;

public class SalaryData
{
    private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly ISwissdecDataProvider _dataProvider;

    /// <summary>
    /// All salary records for the input date range, fetched once in the constructor; every
    /// per-employee query filters this list rather than asking the provider again.
    /// </summary>
    private readonly List<SalaryExtended> _salaries;

    /// <summary>
    /// Midnight at the start of the last day of October in the start year, e.g. a period starting
    /// 2023-01-01 gives 2023-10-31 00:00.
    /// </summary>
    private readonly DateTime _endOfOctober;

    /// <summary>
    /// Cache keyed by employee key, filled only by GetSalaries and never cleared, so repeated calls
    /// return the same list instance.
    /// </summary>
    private readonly Dictionary<int, List<SalaryExtended>> _salaryProPerson = new Dictionary<int, List<SalaryExtended>>();

    /// <summary>
    /// A record of any of these types makes the employee relevant for withholding tax in
    /// QstSalaries.
    /// </summary>
    private readonly List<TypJahresAuswertung> QST_Filter = new List<TypJahresAuswertung>
    {
        TypJahresAuswertung.Qst_Austrittsentschaedigung,
        TypJahresAuswertung.Qst_Gratifikation,
        TypJahresAuswertung.Qst_Jahresbonus,
        TypJahresAuswertung.Qst_Naturalleistung,
        TypJahresAuswertung.Quellensteuerpflicht,
        TypJahresAuswertung.Qst_Sonderzahlung,
        TypJahresAuswertung.Spesenentschaedigung,
        TypJahresAuswertung.Qst_Verguetung
    };

    /// <summary>
    /// Record types counted for AHV; MutterschaftsEntschaedigung also appears in the FAK selection.
    /// </summary>
    private readonly List<TypJahresAuswertung> AHV_Filter = new List<TypJahresAuswertung>
    {
        TypJahresAuswertung.Ahv_Lohn,
        TypJahresAuswertung.MutterschaftsEntschaedigung,
        TypJahresAuswertung.WehrdienstEOEntschaedigung,
        TypJahresAuswertung.Loehne_Jahresende,
        TypJahresAuswertung.Gratifikation,
        TypJahresAuswertung.Jahresbonus,
        TypJahresAuswertung.Naturalleistung,
        TypJahresAuswertung.Verguetung,
        TypJahresAuswertung.Austrittsentschaedigung,
        TypJahresAuswertung.Sonderzahlung
    };

    private readonly List<TypJahresAuswertung> KTG_Filter = new List<TypJahresAuswertung>
    {
        TypJahresAuswertung.KTG_Lohn,
        TypJahresAuswertung.KTG_Lohnanteil_Jahresende,
        TypJahresAuswertung.KTG_Loehne_Jahresende,
        TypJahresAuswertung.KTG_MutterschaftsEntschaedigung
    };

    private readonly List<TypJahresAuswertung> UVG_Filter = new List<TypJahresAuswertung>
    {
        TypJahresAuswertung.UVG_Lohn,
        TypJahresAuswertung.Lohnanteil_Jahresende,
        TypJahresAuswertung.UVG_Loehne_Jahresende
    };

    private readonly List<TypJahresAuswertung> UVGZ_Filter = new List<TypJahresAuswertung>
    {
        TypJahresAuswertung.UVGZ_Lohn,
        TypJahresAuswertung.UVGZ_Lohnanteil_Jahresende,
        TypJahresAuswertung.UVGZ_Loehne_Jahresende,
        TypJahresAuswertung.UVGZ_MutterschaftsEntschaedigung
    };

    internal SalaryData(ISwissdecDataProvider provider)
    {
        Logger.Debug("Initializing Salary Data..");
        this._dataProvider = provider;
        // Only the start year is used, so a range spanning two years still takes October of its
        // first year.
        this._endOfOctober = new DateTime(this._dataProvider.InputParams.Date.Start.Year, 10, DateTime.DaysInMonth(this._dataProvider.InputParams.Date.Start.Year, 10));
        this._salaries = provider.Salaries(this._dataProvider.InputParams.Date);
    }

    public List<SalaryExtended> GetSalaries(sal_mitarbeiter mitarbeiter)
    {
        // This check runs before the cache lookup, so such employees are fetched from the provider
        // on every call and are never cached.
        if (this.HasNachzahlungNachAustrittImVorjahr(mitarbeiter))
        {
            return this._dataProvider.GetSalariesFromLastYear(mitarbeiter.key_mitarbeiter, this._dataProvider.InputParams.Date);
        }

        if (this._salaryProPerson.ContainsKey(mitarbeiter.key_mitarbeiter))
        {
            // The key was just found, so TryGetValue succeeds and the cached list is returned; the
            // null branch is not reached here.
            return !this._salaryProPerson.TryGetValue(mitarbeiter.key_mitarbeiter, out var salaries) ? null : salaries;
        }

        // First request for this employee: filter the period's records and store the result for
        // the later branch methods.
        var salaryData = this.FilterMitarbeiterSalaries(this._salaries, mitarbeiter);
        this._salaryProPerson.Add(mitarbeiter.key_mitarbeiter, salaryData);

        return salaryData;
    }

    /// <summary>
    /// Spans all employees, not one, and keeps only records of type Lohnanteil_Jahresende.
    /// </summary>
    public List<SalaryExtended> GetUVGLohnSalaries() => this._salaries.Where(x => x.TypJahresAuswertung == TypJahresAuswertung.Lohnanteil_Jahresende).ToList();

    public List<sal_versicherungen> GetRelevanteVersicherungen()
    {
        // In AHV entry/exit mode the insurers come only from the employees to be reported;
        // salary-based keys and the other sources are not used.
        if (this._dataProvider.InputParams.IsAHVEintrittAustrittSelected)
        {
            var maKeys = this._dataProvider.MitarbeiterZuMelden(this._dataProvider.InputParams.Date).Select(x => x.key_mitarbeiter).ToList();
            return this._dataProvider.GetAhvEARelevanteVersicherungen(maKeys);
        }

        // Records without an insurer key or with key 0 are left out.
        var versicherungKeys = this._salaries.Where(x => x.VersicherungKey != 0 && x.VersicherungKey.HasValue)
            .Select(x => x.VersicherungKey!.Value)
            .Distinct()
            .ToHashSet();

        // Keys from the FAK, withholding-tax and mutation sources are merged in, so an insurer
        // found by several sources appears once.
        var fakVersicherungKeys = this._dataProvider.GetFakVersicherungen();
        versicherungKeys.UnionWith(fakVersicherungKeys);

        var qstVersicherungen = this._dataProvider.GetQstVersicherungen();
        versicherungKeys.UnionWith(qstVersicherungen);

        var versIdsFromMutation = this._dataProvider.GetVersIdsAusMutationen();
        versicherungKeys.UnionWith(versIdsFromMutation);

        return this._dataProvider.GetVersicherungen(versicherungKeys);
    }

    public List<SalaryExtended> GetSalaries4Stats(sal_mitarbeiter mitarbeiter, sal_xxmitarbeiterstelle stelle)
    {
        // Goes through GetSalaries, so the previous-year late-payment rule and the cache apply;
        // keeps records for this position that carry a statistics code.
        return this.GetSalaries(mitarbeiter)
            .Where(a => a.StelleKey == stelle.Key_MaStelle && !string.IsNullOrEmpty(a.StatistikKuerzel))
            .ToList();
    }

    public List<SalaryExtended> GetSalaries4StatsInOctober(sal_mitarbeiter mitarbeiter, sal_xxmitarbeiterstelle stelle)
    {
        // Same selection as GetSalaries4Stats, limited to records whose accounting date falls in
        // October.
        return this.GetSalaries(mitarbeiter)
            .Where(a => a.StelleKey == stelle.Key_MaStelle && !string.IsNullOrEmpty(a.StatistikKuerzel) && a.Abrechnungsdatum.Month == 10)
            .ToList();
    }

    public List<Obbenix.Payroll.Swissdec.Xml.AHV_AVS_Salary> AHVSalaries(sal_mitarbeiter mitarbeiter)
    {
        Logger.Debug($"Building  AHV_AVS_Salary Data for {mitarbeiter}..");
        if (this._dataProvider.InputParams.IsAHVEintrittAustrittSelected)
        {
            // Entry/exit mode builds from the provider and the employee alone, without the salary
            // list, and wraps the single result in a list.
            var builder = new Builders.AHVEASalaryBuilder(this._dataProvider, mitarbeiter);
            return builder.Build().AsList();
        }

        var salaries = this.GetSalaries(mitarbeiter);
        var salaryBuilder = new Builders.AHVSalaryBuilder(this._dataProvider, salaries);

        // Order uses DateTime.Parse on the period start string, so a value that does not parse
        // throws a FormatException.
        return new PersonSalariesBuilder<AHV_AVS_Salary, DateTime>(salaries)
            .Basis(TypJahresAuswertung.Ahv_Lohn)
            .Filter(x => x.TypJahresAuswertung.HasValue && this.AHV_Filter.Contains(x.TypJahresAuswertung.Value))
            .SalaryDataGroupingProcessor(new AHVDataGroupingProcessor(this._dataProvider))
            .SalaryBuilder(salaryBuilder)
            .Order(x => DateTime.Parse(x.AccountingTime.from))
            .Build();
    }

    public List<UVG_LAA_Salary> UVGSalaries(sal_mitarbeiter mitarbeiter)
    {
        Logger.Debug("Building  UVG_LAA_Salary Data..");

        var salaries = this.GetSalaries(mitarbeiter);

        // Unlike AHV, UVG uses the general SalaryDataGroupingProcessor; the builder gets the
        // employee's unfiltered records next to the filtered groups.
        return new PersonSalariesBuilder<UVG_LAA_Salary, DateTime>(salaries)
            .Basis(TypJahresAuswertung.UVG_Lohn)
            .Filter(x => x.TypJahresAuswertung.HasValue && this.UVG_Filter.Contains(x.TypJahresAuswertung.Value))
            .SalaryDataGroupingProcessor(new SalaryDataGroupingProcessor(this._dataProvider))
            .SalaryBuilder(new Builders.UVGSalaryBuilder(this._dataProvider, salaries))
            .Order(x => DateTime.Parse(x.AccountingTime.from))
            .Build();
    }

    public List<UVGZ_LAAC_Salary> UVGZSalaries(sal_mitarbeiter mitarbeiter)
    {
        Logger.Debug("Building  UVGZ_LAAC_Salary Data..");

        var salaries = this.GetSalaries(mitarbeiter);

        var salaryBuilder = new Builders.UVGZSalaryBuilder(this._dataProvider, salaries);

        return new PersonSalariesBuilder<UVGZ_LAAC_Salary, DateTime>(salaries)
            .Basis(TypJahresAuswertung.UVGZ_Lohn)
            .Filter(x => x.TypJahresAuswertung.HasValue && this.UVGZ_Filter.Contains(x.TypJahresAuswertung.Value))
            .SalaryDataGroupingProcessor(new SalaryDataGroupingProcessor(this._dataProvider))
            .SalaryBuilder(salaryBuilder)
            .Order(x => DateTime.Parse(x.AccountingTime.from))
            .Build();
    }

    public List<KTG_AMC_Salary> KTGSalaries(sal_mitarbeiter mitarbeiter)
    {
        Logger.Debug("Building  KTG_AMC_Salary Data..");

        var salaries = this.GetSalaries(mitarbeiter);

        var salaryBuilder = new Builders.KTGSalaryBuilder(this._dataProvider, salaries);

        return new PersonSalariesBuilder<KTG_AMC_Salary, DateTime>(salaries)
            .Basis(TypJahresAuswertung.KTG_Lohn)
            .Filter(x => x.TypJahresAuswertung.HasValue && this.KTG_Filter.Contains(x.TypJahresAuswertung.Value))
            .SalaryDataGroupingProcessor(new SalaryDataGroupingProcessor(this._dataProvider))
            .SalaryBuilder(salaryBuilder)
            .Order(x => DateTime.Parse(x.AccountingTime.from))
            .Build();
    }

    public List<FAK_CAF_Salary> FAKSalaries(sal_mitarbeiter mitarbeiter)
    {
        Logger.Debug("Building  FAK_CAF_Salary Data..");
        var salariesProMitarbeiter = this.GetSalaries(mitarbeiter);

        // Only FAK salaries and maternity compensation feed the family allowance figures.
        var salaries = salariesProMitarbeiter.Where(x => x.TypJahresAuswertung == TypJahresAuswertung.Fak_Lohn || x.TypJahresAuswertung == TypJahresAuswertung.MutterschaftsEntschaedigung)
            .ToList();

        var result = new List<FAK_CAF_Salary>();

        // Groups are keyed by mapping, and each group is processed with IgnoreCode(true) so that
        // grouping does not split by code.
        var grouped = this.GroupFakSalaries(salaries, this._dataProvider.InputParams.Date);

        foreach (var groupedWithMapping in grouped)
        {
            var grouping = new SalaryDataGroupingProcessor(this._dataProvider).Input(groupedWithMapping.Value).IgnoreCode(true).Process();

            // Each builder gets the employee's full record list and its group's mapping;
            // CreateSalaries drops groups for which the builder returns null.
            result.AddRange(CreateSalaries(grouping, x => new Builders.FAKSalaryBuilder(this._dataProvider, salariesProMitarbeiter)
                .UseMapping(groupedWithMapping.Key)
                .UseSalary(x)
                .Build()));
        }

        // An employee with no FAK output gets null rather than an empty list, so callers must
        // check for null.
        if (result.IsNullOrEmpty())
        {
            return null;
        }

        return result.OrderBy(x => DateTime.Parse(x.FAK_CAF_Period.from)).ToList();
    }

    public List<TaxAtSourceSalary> QstSalaries(sal_mitarbeiter mitarbeiter)
    {
        Logger.Debug("Building  QstSalaries Data..");
        var salaries = this.GetSalaries(mitarbeiter);

        // The records are only tested here; the builder then receives the employee's full list,
        // not only the withholding-tax types.
        if (salaries.Where(x => x.TypJahresAuswertung.HasValue && this.QST_Filter.Contains(x.TypJahresAuswertung.Value)).ToList().IsNullOrEmpty())
        {
            Logger.Debug($"Mitarbeiter {mitarbeiter} is not QST relevant");
            // As with FAKSalaries, callers get null rather than an empty list.
            return null;
        }

        return new Builders.QstSalaryBuilder(this._dataProvider, salaries, mitarbeiter).Build();
    }

    public IEnumerable<sal_xxmitarbeiterstelle> GetStellen(sal_mitarbeiter mitarbeiter)
    {
        return this._dataProvider.GetStellen(mitarbeiter.key_mitarbeiter);
    }

    public bool HasNachzahlungNachAustrittImVorjahr(sal_mitarbeiter mitarbeiter)
    {
        return this.HasNachzahlungNachAustritt(mitarbeiter, this._dataProvider.InputParams.VorJahrDate);
    }

    public bool HasNachzahlungNachAustritt(sal_mitarbeiter mitarbeiter)
    {
        return this.HasNachzahlungNachAustritt(mitarbeiter, this._dataProvider.InputParams.Date);
    }

    public bool IstVor31OctoberAusgetreten(sal_mitarbeiter mitarbeiter)
    {
        // The last position up to the reporting year decides; without a position or without an
        // exit date the result is false.
        var letzteStelle = this._dataProvider.GetLetzteStelleBisJahr(mitarbeiter.key_mitarbeiter, this._dataProvider.InputParams.Date);

        var value = letzteStelle?.Stelle_Austritt;
        // The comparison is strict, so an exit dated exactly October 31 is not counted as before
        // it.
        return value != null && value < this._endOfOctober;
    }

    private bool HasNachzahlungNachAustritt(sal_mitarbeiter mitarbeiter, IRange<DateTime> date)
    {
        // Only the period's records are searched: true when any of this employee's records carries
        // a position exit inside the year of the given range.
        return this._salaries.Count(x => x.MitarbeiterKey == mitarbeiter.key_mitarbeiter
            && x.StellenAustritt != null && date.InYearRange(x.StellenAustritt.Value)) > 0;
    }

    private static List<T> CreateSalaries<T>(IReadOnlyCollection<SalaryGroup<SalaryExtended>> salaryGroups, Func<SalaryGroup<SalaryExtended>, T> converter)
    {
        // Capacity is the group count, the largest possible result; null conversions are skipped,
        // so the result may be shorter.
        var result = new List<T>(salaryGroups.Count);

        result.AddRange(salaryGroups.Select(converter).Where(converted => converted != null));

        return result;
    }

    private List<SalaryExtended> FilterMitarbeiterSalaries(List<SalaryExtended> salaries, sal_mitarbeiter mitarbeiter)
    {
        Logger.Debug($"Filtering Data for mitarbeiter {mitarbeiter}..");
        // A record must belong to the employee and to one of the employee's positions; records of
        // any other position are dropped.
        var stellenIds = this.GetStellen(mitarbeiter).Select(x => x.Key_MaStelle);
        return salaries.Where(a => a.MitarbeiterKey == mitarbeiter.key_mitarbeiter && stellenIds.Contains(a.StelleKey)).ToList();
    }

    private Dictionary<BurstelleMapping, List<SalaryExtended>> GroupFakSalaries(List<SalaryExtended> salaries,
       IRange<DateTime> meldeJahr)
    {
        var result = new Dictionary<BurstelleMapping, List<SalaryExtended>>();

        // The loop works on new SalaryExtended instances built from the records, so the keys and
        // dates set below go to those instances rather than the list entries.
        foreach (var salary in this.Copy(salaries))
        {
            // A record with no FAK mapping for the reporting year is left out of every group.
            var mapping = this._dataProvider.FindFAKMapping(salary, meldeJahr);

            if (mapping == null)
            {
                continue;
            }

            // Both branches stamp the mapping's canton and insurer keys on the record; records
            // whose mappings compare equal share one group.
            if (result.ContainsKey(mapping))
            {
                salary.KantonKey = mapping.KantonKey;
                salary.VersicherungKey = mapping.VersicherungKey;
                result[mapping].Add(salary);
            }
            else
            {
                salary.KantonKey = mapping.KantonKey;
                salary.VersicherungKey = mapping.VersicherungKey;
                result.Add(mapping, new List<SalaryExtended> { salary });
            }
        }

        // Dates are clipped only after grouping, so each record is clipped against its own group's
        // mapping.
        this.UpdateAccountingPeriod(result);

        return result;
    }

    private void UpdateAccountingPeriod(Dictionary<BurstelleMapping, List<SalaryExtended>> groupedFakSalaries)
    {
        foreach (var pair in groupedFakSalaries)
        {
            var key = pair.Key;

            foreach (var salary in pair.Value)
            {
                //Salary.StellenAustritt wird später gebraucht um das FAK_CAF_Period zu füllen
                if (key.Bis.HasValue && (!salary.StellenAustritt.HasValue || salary.StellenAustritt.Value > key.Bis.Value))
                {
                    // Example: mapping ends June 30; with no exit or an exit on Dec 31 the exit
                    // becomes June 30, while an exit on March 31 stays.
                    salary.StellenAustritt = key.Bis.Value;
                }

                // Example: mapping starts April 1 and the entry was January 1, so the entry
                // becomes April 1; a later entry stays.
                if (key.Von > salary.StellenEintritt)
                {
                    salary.StellenEintritt = key.Von;
                }
            }
        }
    }

    private List<SalaryExtended> Copy(List<SalaryExtended> source)
    {
        // One new instance per record, in the same order as the source.
        var result = new List<SalaryExtended>(source.Count);

        foreach (var salary in source)
        {
            result.Add(new SalaryExtended(salary));
        }

        return result;
    }
}
