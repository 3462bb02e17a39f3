/*
 * Keeps a person's QST model entries in a linked list sorted by date and answers per-month and
 * running-total queries on days, wages, amounts and adjustments. The constructor sorts the given
 * Lohnarten into periodic and aperiodic lookups, moving the ConsiderCHTageJahr ones from the
 * periodic to the aperiodic side. Add and AddRange rebuild the sorted list. The Get methods either
 * find one month through FindNode or walk the entries up to a date, and most store their results
 * in caches. Those caches stay valid until ResetCache or CleanTemporaryColumns clears them, and
 * adding a non-transient entry does not clear them. Running totals restart when the model type
 * switches or the canton changes after a Jahresmodell month.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Qst2021.API;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Qst2021.Impl
{
  public class QstModel : IQstModel
  {
    #region Fields

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    #endregion

    #region Init

    /// <summary>
    /// Gets the <see cref="sal_lohnarten"/> list
    /// </summary>
    /// <remarks>Key = lohnart ident</remarks>
    public IReadOnlyDictionary<int, sal_lohnarten> Lohnarten { get; } = new Dictionary<int, sal_lohnarten>();

    /// <summary>
    /// Gets the <see cref="sal_lohnarten"/> list filtered by aperiodische QST relevant ones
    /// </summary>
    /// <remarks>Key = lohnart ident</remarks>
    public IReadOnlyDictionary<int, sal_lohnarten> AperiodischeLohnarten { get; } = new Dictionary<int, sal_lohnarten>();

    /// <summary>
    /// Gets the <see cref="sal_lohnarten"/> list filtered by periodische QST relevant ones
    /// </summary>
    /// <remarks>Key = lohnart ident</remarks>
    public IReadOnlyDictionary<int, sal_lohnarten> PeriodischeLohnarten { get; } = new Dictionary<int, sal_lohnarten>();

    /// <summary>
    /// Gets the <see cref="sal_lohnarten"/> list filtered by periodische QST relevant ones considering CHTage flag
    /// </summary>
    /// <remarks>Key = lohnart ident</remarks>
    public IReadOnlyDictionary<int, sal_lohnarten> PeriodischeLohnartenMitCHTgeJahrFlag { get; } = new Dictionary<int, sal_lohnarten>();

    /// <summary>
    /// Gets the <see cref="sal_lohnarten"/> list filtered by aperiodische QST relevant ones considering CHTage flag
    /// </summary>
    /// <remarks>Key = lohnart ident</remarks>
    public IReadOnlyDictionary<int, sal_lohnarten> AperiodischeLohnartenMitCHTgeJahrFlag { get; } = new Dictionary<int, sal_lohnarten>();

    internal QstModel(List<sal_lohnarten> lohnarten, int year)
    {
      // Year is set before the empty check, so First() still filters by year when no Lohnarten
      // were given.
      Year = year;

      // With no Lohnarten, all five lookups keep their empty initial dictionaries.
      if (lohnarten.IsNullOrEmpty())
      {
        Logger.Warn("Keine Lohnarten in MonatsModell");
        return;
      }

      // ToDictionary throws if two Lohnarten share a Key_Lohnart, so the given list must have
      // unique keys.
      Lohnarten = lohnarten.ToDictionary(x => x.key.Key_Lohnart);
      AperiodischeLohnarten = lohnarten
        .Where(x => x.QSTTyp.HasValue && (x.QSTTyp.Value == (int)QSTTyp.Aperiodisch))
        .ToDictionary(x => x.key.Key_Lohnart);

      PeriodischeLohnarten = lohnarten
        .Where(x => x.QSTTyp.HasValue && (x.QSTTyp.Value == (int)QSTTyp.Periodisch))
        .ToDictionary(x => x.key.Key_Lohnart);

      // This must run after PeriodischeLohnarten is assigned, because the helper reads that
      // dictionary. For example, with periodic keys {10, 11}, 11 flagged and aperiodic {20}, the
      // lookups become periodic-with-flag {10} and aperiodic-with-flag {20, 11}.
      var periodischeLohnartenMitCHTagJahrFlag = GetPeriodischeLohnartenMitConsiderCHTagJahrFlag();
      var perLohnartenMitCHTagJahrFlagIds = periodischeLohnartenMitCHTagJahrFlag.Select(x => x.key.Key_Lohnart).ToList();
      var perLohnarten = new List<sal_lohnarten>(PeriodischeLohnarten.Values);
      perLohnarten.RemoveAll(x => perLohnartenMitCHTagJahrFlagIds.Contains(x.key.Key_Lohnart));
      PeriodischeLohnartenMitCHTgeJahrFlag = perLohnarten.ToDictionary(x => x.key.Key_Lohnart);

      var aperLohnarten = new List<sal_lohnarten>(AperiodischeLohnarten.Values);
      aperLohnarten.AddRange(periodischeLohnartenMitCHTagJahrFlag);
      AperiodischeLohnartenMitCHTgeJahrFlag = aperLohnarten.ToDictionary(x => x.key.Key_Lohnart);
    }

    #endregion

    /// <summary>
    /// Filled on first access to Corrections. An empty result is rebuilt on every access, because
    /// the getter tests for null or empty.
    /// </summary>
    private Dictionary<DateTime, List<IQstCorrection>> _corrections;
    /// <summary>
    /// Gets a collection of <see cref="IQstCorrection"/> grouped by release date
    /// </summary>
    public Dictionary<DateTime, List<IQstCorrection>> Corrections
    {
      get
      {
        if (_corrections.IsNullOrEmpty())
        {
          _corrections = FillCorrections();
        }
        return _corrections;
      }
    }

    /// <summary>
    /// Gathers the corrections of every entry, keys them by the first day of their BetrifftDatum
    /// month, and orders each group by MeldeDatum.
    /// </summary>
    private Dictionary<DateTime, List<IQstCorrection>> FillCorrections()
    {
      return _data.SelectMany(x => x.Corrections)
        .GroupBy(x => x.BetrifftDatum.FirstDayOfMonth())
        .ToDictionary(x => x.Key, y => y.OrderBy(x => x.MeldeDatum).ToList());
    }

    #region Cache

    /// <summary>
    /// This properties must be cleaned on computing
    /// </summary>
    public void CleanTemporaryColumns()
    {
      // Copies the transient entries into a separate list first, so that removing them does not
      // change the sequence being enumerated.
      foreach (var item in new List<IQstModelEntry>(_data.Where(x => x.Transient)))
      {
        _data.Remove(item);
      }
      // Cached totals were computed with the removed entries included, so they must be dropped.
      ResetCache();
    }

    public void ResetCache()
    {
      // Calls ResetCache on each monthly entry and clears the model's own per-date dictionaries.
      MonthlyData.ForEach(x => x.ResetCache());
      // Every cache below holds values derived from _data, so all of them go stale together when
      // entries change.
      _svTageKumCache.Clear();
      _qstTageKumCache.Clear();
      _qstLohnCache.Clear();
      _qstLohnAperiodischCache.Clear();
      _qstLohnPeriodischCache.Clear();
      _sbLohnJahrCache.Clear();
      _sbLohnCache.Clear();
      _qstBetragKumCache.Clear();
      _ausgleichCache.Clear();
      _qstLohnKumCache.Clear();
    }

    #endregion

    #region implemted Methods

    /// <summary>
    /// Returns null when no entry exists for the month of date.
    /// </summary>
    public sal_mitarbQstCodeHist GetQstCodeHist(DateTime date)
    {
      var node = FindNode(date);
      return node?.Value?.QstCodeHist ?? null;
    }
    
    #endregion

    #region Properties
    public int Year { get; set; }

    public PersStruct Person { get; set; }

    /// <summary>
    /// Per-date caches are keyed by the exact DateTime passed in. Two dates in the same month
    /// therefore get separate entries.
    /// </summary>
    private readonly Dictionary<DateTime, int> _svTageKumCache = new Dictionary<DateTime, int>();
    private readonly Dictionary<DateTime, int> _qstTageKumCache = new Dictionary<DateTime, int>();
    private readonly Dictionary<DateTime, double> _qstLohnCache = new Dictionary<DateTime, double>();
    private readonly Dictionary<DateTime, double> _qstLohnAperiodischCache = new Dictionary<DateTime, double>();
    private readonly Dictionary<DateTime, double> _qstLohnPeriodischCache = new Dictionary<DateTime, double>();
    private readonly Dictionary<DateTime, double> _sbLohnJahrCache = new Dictionary<DateTime, double>();
    private readonly Dictionary<DateTime, double> _sbLohnCache = new Dictionary<DateTime, double>();
    /// <summary>
    /// These three caches use DateCodeKey, so a result is stored per month and QST code.
    /// </summary>
    private readonly Dictionary<DateCodeKey, double> _qstBetragKumCache = new Dictionary<DateCodeKey, double>();
    private readonly Dictionary<DateCodeKey, double> _ausgleichCache = new Dictionary<DateCodeKey, double>();
    private readonly Dictionary<DateCodeKey, double> _qstLohnKumCache = new Dictionary<DateCodeKey, double>();

    /// <summary>
    /// Key for the per-code caches.
    /// </summary>
    class DateCodeKey
    {
      internal DateCodeKey(DateTime date, string code)
      {
        Date = date;
        Code = code;
      }

      private DateTime Date { get; }

      private string Code { get; }

      /// <summary>
      /// Two keys are equal when month, year and code match; the day and time of Date are ignored.
      /// The argument is cast to DateCodeKey without a type check.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (obj != null)
        {
          if (Date.Month.Equals(((DateCodeKey)obj).Date.Month))
          {
            if (Date.Year.Equals(((DateCodeKey)obj).Date.Year))
            {
              return Code.Equals(((DateCodeKey)obj).Code);
            }
          }
        }
        return false;
      }

      public override int GetHashCode()
      {
        // Combines the hash of the full Date and of Code with XOR.
        return Date.GetHashCode() ^ Code.GetHashCode();
      }
      
      public override string ToString()
      {
        return $"DateCodeKey[Date:{Date:MM.yyyy},Code:{Code}]";
      }
    }
    #endregion

    /// <summary>
    /// Kept sorted by Date: every add replaces it with a freshly ordered list, so nodes taken from
    /// an earlier instance belong to the old list.
    /// </summary>
    private LinkedList<IQstModelEntry> _data = new LinkedList<IQstModelEntry>();

    /// <summary>
    /// Returns a copy, so changes to the returned list do not reach the model.
    /// </summary>
    public List<IQstModelEntry> Data => _data.ToList();

    public void Add(IQstModelEntry entry)
    {
      if (entry == null)
      {
        return;
      }

      // Matches on month and year regardless of DataType, so a new entry replaces any entry of the
      // same month.
      var exist = _data.ToList().FirstOrDefault(x => x.Date.SameMonthAndYear(entry.Date));

      if (exist != null)
      {
        _data.Remove(exist);
      }
      _data.AddLast(entry);
      // ReorderList builds a new sorted list instead of inserting at the right place.
      _data = ReorderList(_data);
      // Only transient entries reset the caches; a replaced non-transient month keeps its old
      // cached totals.
      if (entry.Transient)
      {
        ResetCache();
      }
    }

    public LinkedListNode<IQstModelEntry> First()
    {
      // Picks the earliest entry in the model's Year, so earlier-year entries in the list are
      // skipped.
      var month = _data.IsNullOrEmpty() ? null : _data.FirstOrDefault(x => x.Date.Year == Year);
      return month == null ? null : _data.Find(month);
    }

    /// <summary>
    /// Unlike Add, entries are appended without removing entries of the same month, so a month can
    /// appear twice.
    /// </summary>
    public void AddRange(List<IQstModelEntry> entries)
    {
      if (entries.IsNullOrEmpty())
      {
        return;
      }
      entries.ForEach(x => _data.AddLast(x));
      _data = ReorderList(_data);
      if (entries.Any(x => x.Transient))
      {
        ResetCache();
      }
    }

    /// <summary>
    /// Both lists are rebuilt, filtered and sorted on each access.
    /// </summary>
    public List<IQstModelEntry> Nachzahlungen => _data?
      .Where(x => x.DataType == DataType.Nachzahlung)
      .OrderBy(x => x.Date)
      .ToList();

    public List<IQstModelEntry> MonthlyData => _data?
      .Where(x => x.DataType == DataType.MonthlyData)
      .OrderBy(x => x.Date)
      .ToList();

    /// <summary>
    /// Gets the QST SB-Lohn
    /// </summary>
    public double GetQstSBLohnJahr(DateTime date)
    {
      // The cached value is reused until ResetCache runs.
      if (_sbLohnJahrCache.TryGetValue(date, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateQstSBLohnJahr(date);
      _sbLohnJahrCache.Add(date, retVal);
      return retVal;
    }

    public double GetQstSBLohn(DateTime date)
    {
      if (_sbLohnCache.TryGetValue(date, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateQstSBLohn(date);
      _sbLohnCache.Add(date, retVal);
      return retVal;
    }

    /// <summary>
    /// Returns the Monats Korrektur
    /// </summary>
    public double GetKorrektur(DateTime date)
    {
      var node = FindNode(date);
      // Yields 0 when the month has no entry.
      return (node?.Value?.GetKorrektur()).GetValueOrDefault();
    }

    public double GetLohnKorrektur(DateTime date)
    {
      var node = FindNode(date);
      return (node?.Value?.GetLohnKorrektur()).GetValueOrDefault();
    }

    /// <summary>
    /// Gets the SV-Tage accumulated
    /// </summary>
    public int GetSVTageKumuliert(DateTime date)
    {
      Logger.Debug($"GetSVTageKumuliert bis date {date}");

      // The empty case returns 0 before the cache is consulted, so nothing is stored for it.
      if (MonthlyData.IsNullOrEmpty())
      {
        return 0;
      }

      if (_svTageKumCache.TryGetValue(date, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateSVTageKumuliert(date);
      _svTageKumCache.Add(date, retVal);
      return retVal;
    }

    /// <summary>
    /// Gets the QST Tage accumulatred, QST Tage not CH Tage
    /// </summary>
    public int GetQstTageKumuliert(DateTime date)
    {
      Logger.Debug($"GetQstTageKumuliert bis date {date}");

      if (MonthlyData.IsNullOrEmpty())
      {
        return 0;
      }
      if (_qstTageKumCache.TryGetValue(date, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateQstTageKumuliert(date);
      _qstTageKumCache.Add(date, retVal);
      return retVal;
    }

    /// <summary>
    /// Get the monthly info where the leaving date is set
    /// </summary>
    public LinkedListNode<IQstModelEntry> FindAustrittsNode()
    {
      // Takes the leave date of the latest entry that has one, then looks up the entry for the
      // month of that leave date. The result is null if that month has no entry.
      var austritt = _data
        .OrderByDescending(x => x.Date)
        .FirstOrDefault(x => x.LeaveDate.HasValue)?
        .LeaveDate;

      return austritt.HasValue ? FindNode(austritt.Value) : null;
    }

    public LinkedListNode<IQstModelEntry> FindNode(DateTime date)
    {
      Logger.Debug($"GetEntry @date {date:MM.yyyy}");

      // Only month and year are compared. The earliest match in list order is returned, whatever
      // its DataType.
      var req = _data.IsNullOrEmpty() ? null : _data.FirstOrDefault(x => x.Date.Month == date.Month && x.Date.Year == date.Year);

      // Find locates the entry's node in the list by value. When no entry matches, req is null and
      // Find searches for a null value.
      return _data.Find(req);
    }

    /// <summary>
    /// Feeds CalculateQstLohnKum, which sums over all entries including Nachzahlungen.
    /// </summary>
    public double GetQstLohnKum(DateTime date)
    {
      Logger.Debug($"GetQstLohnKum bis date {date} ");

      if (_qstLohnCache.TryGetValue(date, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateQstLohnKum(date);

      _qstLohnCache.Add(date, retVal);
      return retVal;
    }

    public double GetQstPeriodischLohnKum(DateTime date)
    {
      Logger.Debug($"GetQstPeriodischLohnKum bis date {date}");

      // Returns 0 on an empty model without caching the value.
      if (_data.IsNullOrEmpty())
      {
        return 0;
      }

      if (_qstLohnPeriodischCache.TryGetValue(date, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateQstPeriodischLohnKum(date);
      _qstLohnPeriodischCache.Add(date, retVal);
      return retVal;
    }
    
    public double GetQstAperiodischLohnKum(DateTime date)
    {
      Logger.Debug($"GetQstPeriodischLohnKum bis date {date}");

      if (_data.IsNullOrEmpty())
      {
        return 0;
      }

      if (_qstLohnAperiodischCache.TryGetValue(date, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateQstAPeriodischLohnKum(date);
      _qstLohnAperiodischCache.Add(date, retVal);
      return retVal;
    }

    /// <summary>
    /// Gets the QST Betrag accumulated by code for all monthly datas in the model
    /// </summary>
    public double GetQstBetragSumByCode(DateTime date, string code)
    {
      // Two calls in the same month with the same code share one cached value, because of how
      // DateCodeKey compares.
      var key = new DateCodeKey(date, code);
      if (_qstBetragKumCache.TryGetValue(key, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateQstBetragSumByCode(date, code);
      _qstBetragKumCache.Add(key, retVal);
      return retVal;
    }

    public double GetAusgleich(DateTime date, string code)
    {
      var key = new DateCodeKey(date, code);
      if (_ausgleichCache.TryGetValue(key, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateAusgleich(date, code);
      _ausgleichCache.Add(key, retVal);
      return retVal;
    }

    public double GetQstBetragByCode(DateTime date, string code)
    {
      Logger.Debug($"GetQstBetragByCode : date {date} and code {code}");

      var node = FindNode(date);
      // Yields 0 when the month has no entry.
      return (node?.Value?.GetQSTBetragByCode(code)).GetValueOrDefault();
    }

    public double GetQstLohnByCode(DateTime date, string code)
    {
      Logger.Debug($"GetQstLohnByCode : date {date} and code {code}");
      
      var node = FindNode(date)?.Value;
      // Returns 0 when the month has no entry or the entry was taxed under another code. Otherwise
      // it returns the entry's whole QST wage.
      if (node == null)
      {
        return 0;
      }
      if (node.QstCode != code)
      {
        return 0;
      }

      return node.GetQSTLohn();
    }

    /// <summary>
    /// Get the accumulated QST Lohn by Code over the monthly model period
    /// </summary>
    public double GetQstLohnKumByCode(DateTime date, string code)
    {
      var key = new DateCodeKey(date, code);
      if (_qstLohnKumCache.TryGetValue(key, out var retVal))
      {
        return retVal;
      }
      retVal = CalculateQstLohnKumByCode(date, code);
      _qstLohnKumCache.Add(key, retVal);
      return retVal;
    }

    /// <summary>
    /// Gets the QstAnsatz
    /// </summary>
    public IQstAnsatz GetzAnsatzByCode(DateTime date, string code)
    {
      Logger.Debug($"GetzAnsatzByCode : date {date} and code {code}");

      // Null when the month has no entry.
      var node = FindNode(date)?.Value;
      return node?.GetAnsatzByCode(code);
    }
    /// <summary>
    /// Gets the summed up qst betrag
    /// </summary>
    public double GetQstBetragTotal(DateTime date)
    {
      Logger.Debug($"GetQstBetragTotal : date {date}");

      var entry = FindNode(date)?.Value;

      return entry?.GetQSTBetrag() ?? 0d;
    }

    /// <summary>
    /// Gets a value indicating whether the jahresmodell within has changes between the cantons
    /// </summary>
    public bool HasCodeChangesWithinJahresModell
    {
      get
      {
        // True when Jahresmodell monthly entries carry more than one distinct non-empty QstCode.
        // With _data null, the lifted comparison null > 1 is false.
        return _data?
          .Where(x => x.ModelType == ModelType.Jahresmodell && x.DataType == DataType.MonthlyData).ToList()?
          .Where(x => x.QstCode.IsNotNullOrEmpty()).Select(x => x.QstCode).Distinct().Count() > 1;
      }
    }

    /// <summary>
    /// Needs at least one monthly entry, because First throws on an empty list. It sums QstTageCH
    /// with the same restart rules as CalculateQstTageKumuliert.
    /// </summary>
    public double GetQstCHTageKum(DateTime date)
    {
      var kanton = MonthlyData.First().ModelType;
      var qstCHTage = 0;

      IQstModelEntry prev = null;
      foreach (var item in MonthlyData.Where(x => x.Date.OnlyMonthAndYear() <= date.OnlyMonthAndYear()))
      {
        if (item.ModelType == kanton)
        {
          if (IsCantonChangedInYearlyModel(item, prev))
          {
            qstCHTage = 0;
          }
          qstCHTage += item.QstTageCH.GetValueOrDefault();
        }
        else
        {
          Logger.Debug($"Modelchange {kanton} => {item.ModelType}");
          kanton = item.ModelType;
          qstCHTage = item.QstTageCH.GetValueOrDefault();
        }
        prev = item;
      }
      Logger.Debug($"GetQstCHTageKumuliert: {qstCHTage}");
      return qstCHTage;
    }

    public double GetArbeitsTageKum(DateTime date)
    {
      // Needs at least one monthly entry, because First throws on an empty list. It sums
      // ArbeitsTageEffektiv with the same restart rules as CalculateQstTageKumuliert.
      var kanton = MonthlyData.First().ModelType;
      double arbeitsTage = 0;

      IQstModelEntry prev = null;
      foreach (var item in MonthlyData.Where(x => x.Date.OnlyMonthAndYear() <= date.OnlyMonthAndYear()))
      {
        if (item.ModelType == kanton)
        {
          if (IsCantonChangedInYearlyModel(item, prev))
          {
            arbeitsTage = 0;
          }
          arbeitsTage += item.ArbeitsTageEffektiv;
        }
        else
        {
          Logger.Debug($"Modelchange {kanton} => {item.ModelType}");
          kanton = item.ModelType;
          arbeitsTage = item.ArbeitsTageEffektiv;
        }
        prev = item;
      }
      Logger.Debug($"GetQstCHTageKumuliert: {arbeitsTage}");
      return arbeitsTage;
    }

    private bool IsModelChanged(IQstModelEntry entry1, IQstModelEntry entry2)
    {
      return entry1.ModelType != entry2.ModelType;
    }

    private bool IsMonatsModell(DateTime date)
    {
      var node = FindNode(date);
      return IsMonatsModell(node?.Value);
    }

    private bool IsMonatsModell(IQstModelEntry entry)
    {
      return entry?.ModelType == ModelType.Monatsmodell;
    }

    private bool IsJahresModell(DateTime date)
    {
      var node = FindNode(date);
      return IsJahresModell(node?.Value);
    }

    private bool IsJahresModell(IQstModelEntry entry)
    {
      return (entry?.ModelType).GetValueOrDefault() == ModelType.Jahresmodell;
    }

    /// <summary>
    /// Callers check for monthly data first, so First finds an entry.
    /// </summary>
    private int CalculateQstTageKumuliert(DateTime date)
    {
      var kanton = MonthlyData.First().ModelType;
      var qstTage = 0;

      IQstModelEntry prev = null;
      // Walks monthly entries up to the month of date. Days add up while the model type stays the
      // same. A canton change after a Jahresmodell month sets the total to zero before adding. A
      // model-type switch restarts the total with that month's days. For example, Jan Monatsmodell
      // 20 and Feb Monatsmodell 20, then Mar Jahresmodell 22, gives 22 at March.
      foreach (var item in MonthlyData.Where(x => x.Date.OnlyMonthAndYear() <= date.OnlyMonthAndYear()))
      {
        if (item.ModelType == kanton)
        {
          if (IsCantonChangedInYearlyModel(item, prev))
          {
            qstTage = 0;
          }
          qstTage += item.QstTage;
        }
        else
        {
          Logger.Debug($"Modelchange {kanton} => {item.ModelType}");
          kanton = item.ModelType;
          qstTage = item.QstTage;
        }
        prev = item;
      }
      Logger.Debug($"GetQstTageKumuliert: {qstTage}");
      return qstTage;
    }

    /// <summary>
    /// Same walk as CalculateQstTageKumuliert, summing SvTage instead. For example, Jan
    /// Jahresmodell canton A with 30 days and Feb Jahresmodell canton B with 30 days gives 30 at
    /// February.
    /// </summary>
    private int CalculateSVTageKumuliert(DateTime date)
    {
      var kanton = MonthlyData.First().ModelType;
      var svTage = 0;

      IQstModelEntry prev = null;
      foreach (var item in MonthlyData.Where(x => x.Date.OnlyMonthAndYear() <= date.OnlyMonthAndYear()))
      {
        if (item.ModelType == kanton)
        {
          if (IsCantonChangedInYearlyModel(item, prev))
          {
            svTage = 0;
          }
          svTage += item.SvTage;
        }
        else
        {
          Logger.Debug($"Modelchange {kanton} => {item.ModelType}");
          kanton = item.ModelType;
          svTage = item.SvTage;
        }
        prev = item;
      }
      Logger.Debug($"GetSVTageKumuliert: {svTage}");
      return svTage;
    }

    private double CalculateQstLohnKum(DateTime date)
    {
      // Adds up GetQSTLohn of every entry, of any DataType and model type, whose month is at or
      // before date. There is no restart on a model or canton change.
      return _data?.Where(x => x.Date.OnlyMonthAndYear() <= date.OnlyMonthAndYear()).Sum(x => x.GetQSTLohn()) ?? 0d;
    }
    
    private double CalculateQstPeriodischLohnKum(DateTime date)
    {
      double retVal = 0;
      IQstModelEntry prev = null;

      // Walks all entries, Nachzahlungen included. Only Jahresmodell entries accumulate, and any
      // other entry sets the total back to 0. For example, Jan Jahresmodell 1000, Feb Monatsmodell
      // 900 and Mar Jahresmodell 1100 give 1100 at March.
      foreach (var item in _data.Where(x => x.Date.OnlyMonthAndYear() <= date.OnlyMonthAndYear()))
      {
        if (IsJahresModell(item))
        {
          if (IsCantonChangedInYearlyModel(item, prev))
          {
            retVal = 0;
          }
          retVal += item.GetQSTLohnPeriodisch();
        }
        else
        {
          retVal = 0;
        }
        prev = item;
      }
      return retVal;
    }

    private double CalculateQstAPeriodischLohnKum(DateTime date)
    {
      double retVal = 0;
      IQstModelEntry prev = null;

      // Same walk as the periodic sum, using each entry's aperiodic QST wage.
      foreach (var item in _data.Where(x => x.Date.OnlyMonthAndYear() <= date.OnlyMonthAndYear()))
      {
        if (IsJahresModell(item))
        {
          if (IsCantonChangedInYearlyModel(item, prev))
          {
            retVal = 0;
          }
          retVal += item.GetQSTLohnAperiodisch();
        }
        else
        {
          retVal = 0;
        }
        prev = item;
      }
      return retVal;
    }

    private double CalculateQstBetragSumByCode(DateTime date, string code)
    {
      Logger.Debug($"GetQstBetragKumByCode bis date {date} and code {code}");
      var retVal = GetQstBetragByCode(date, code);

      // Previous is the neighbouring entry in date order, whatever its DataType.
      var actNode = FindNode(date);
      // When FindNode finds no entry for this month, there is no previous node and only the
      // month's own amount counts.
      var prevNode = actNode?.Previous;

      // The running sum stops at the first entry of a run. Such an entry has no predecessor,
      // follows a model-type switch, or follows a canton change after a Jahresmodell month. It
      // returns only its own amount, without Ausgleich.
      if (prevNode == null || IsModelChanged(actNode.Value, prevNode.Value) || IsCantonChangedInYearlyModel(actNode.Value, prevNode.Value))
      {
        return retVal;
      }

      // Recursion through GetQstBetragSumByCode reuses cached sums of earlier months. For
      // Jahresmodell Jan, Feb and Mar in one canton, March gives Betrag(Mar) + Ausgleich(Mar) +
      // Betrag(Feb) + Ausgleich(Feb) + Betrag(Jan).
      retVal += GetQstBetragSumByCode(prevNode.Value.Date, code);

      retVal += GetAusgleich(date, code);

      return retVal;
    }

    private double CalculateAusgleich(DateTime date, string code)
    {
      var actNode = FindNode(date);
      // Only entries that implement IQstModelEntryYear carry an Ausgleich; all others give 0.
      if (!(actNode?.Value is IQstModelEntryYear year))
      {
        return 0;
      }

      // Gives 0 when the entry has no Ausgleich for this code.
      return year.TryGetAusgleich(code, out var ausgleich) ? ausgleich.Ausgleich : 0;
    }

    private double CalculateQstLohnKumByCode(DateTime date, string code)
    {
      Logger.Debug($"GetQstLohnKumByCode bis date {date} and code {code}");

      if (_data.IsNullOrEmpty())
      {
        return 0;
      }

      double retVal = 0;

      // The starting model type comes from the first entry of Year. Without one, the sum is 0 even
      // if entries from other years exist.
      var prev = First()?.Value?.ModelType;
      if (prev == null)
      {
        return 0;
      }
      IQstModelEntry model = null;
      // Walks all entries up to the month of date, adding each month's wage under this code. The
      // same restart rules as the day totals apply, so a model switch starts again from that
      // month's wage.
      foreach (var item in _data.Where(x => x.Date.OnlyMonthAndYear() <= date.OnlyMonthAndYear()))
      {
        if (item.ModelType == prev)
        {
          if (IsCantonChangedInYearlyModel(item, model))
          {
            retVal = 0;
          }
          retVal += GetQstLohnByCode(item.Date, code);
        }
        else
        {
          Logger.Debug($"Modelchange {prev} => {item.ModelType}");
          prev = item.ModelType;
          retVal = GetQstLohnByCode(item.Date, code);
        }
        model = item;
      }
      Logger.Debug($"GetQstLohnKumByCode: {retVal}");
      return retVal;
    }
    
    /// <summary>
    /// Calculate the Jahresbezug based on SV-TAge Kum
    /// </summary>
    private double CalculateQstSBLohnJahr(DateTime date)
    {
      Logger.Debug($"GetQstSBLohnJahr bis date {date}");

      // With no SV days the result is 0; this also guards the division below.
      var svTage = GetSVTageKumuliert(date);
      if (svTage <= 0)
      {
        return 0;
      }
      var perLohn = GetQstAperiodischLohnKum(date);
      var aperLohn = GetQstPeriodischLohnKum(date);

      // Scales the periodic cumulative wage (held in aperLohn) to a full year by
      // QST_TAGE_DEFAULT_YEARLY divided by the cumulated SV days. The aperiodic cumulative wage
      // (held in perLohn) is then added unscaled. For example, with 90 SV days the periodic sum is
      // multiplied by the constant divided by 90.
      var jahr = (Convert.ToDouble(QstModelBuilder.QST_TAGE_DEFAULT_YEARLY) / Convert.ToDouble(svTage));
      return ((aperLohn * jahr) + perLohn);
    }

    /// <summary>
    /// Checks whether the 
    /// <see cref="IQstModelEntry.Canton"/>
    /// changed within consecutive <see cref="DataType.MonthlyData"/> 
    /// where both <see cref="ModelType.Jahresmodell"/>
    /// </summary>
    private bool IsCantonChangedInYearlyModel(IQstModelEntry item, IQstModelEntry prev)
    {
      // Only prev's model type is tested; item's model type is not looked at. With no previous
      // entry the result is false.
      return prev != null
             && prev.ModelType == ModelType.Jahresmodell
             && prev.Canton != item.Canton;
    }

    private double CalculateQstSBLohn(DateTime date)
    {
      Logger.Debug($"GetQstSBLohn bis date {date}");
      
      // A month without an entry gives 0.
      var node = FindNode(date);
      var retVal = 0d;
      if (node?.Value == null)
      {
        return retVal;
      }
      switch (node.Value.ModelType)
      {
        case ModelType.Monatsmodell:
          retVal = node.Value.GetQstSBLohn();
          break;
        case ModelType.Jahresmodell:
          // A Jahresmodell entry's SB-Lohn is divided by 12 to give the monthly share. Model types
          // other than these two give 0.
          retVal = node.Value.GetQstSBLohn() / 12;
          break;
      }
      return retVal;
    }

    /// <summary>
    /// All Periodische Lohnarten wher ConsiderCHTageJahr Flag is true
    /// </summary>
    private List<sal_lohnarten> GetPeriodischeLohnartenMitConsiderCHTagJahrFlag()
    {
      // ConsiderCHTageJahr Flag is available inside sal_lohnarten dictionary with key = lohnartent id
      return PeriodischeLohnarten.Values.Where(x => x.ConsiderCHTageJahr).ToList();
    }
    #region Private

    private LinkedList<IQstModelEntry> ReorderList(IEnumerable<IQstModelEntry> source)
    {
      var retVal = new LinkedList<IQstModelEntry>();
      // Enumerable.OrderBy is stable, so entries with equal dates keep their insertion order.
      source.OrderBy(x => x.Date).ForEach(x => retVal.AddLast(x));
      return retVal;
    }

    #endregion
  }
}
