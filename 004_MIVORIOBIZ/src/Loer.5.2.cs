using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using NLog;
using Payroll.Model;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Qst2021;
using MIVORIO.BIZ.Qst2021.API;

namespace MIVORIO.BIZ
{

  public partial class Loer
  {
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private void Vorbereiten(int stelleKey, int persKey, int lohnlaufKey)
    {
      // Both checks use the StellenKey property, not the stelleKey parameter.
      var berechnungError = IsBerechenbar(StellenKey);
      if (berechnungError != 0)
      {
        throw new BerechnungErrorException(berechnungError);
      }
      if (_bPersNetto && _mSkNettoLoa == 0)
      {
        throw new BerechnungErrorException(BerechnungErrors.PersonNettoLosNotSelected);
      }
    }

    private void VorbereitenGrundLohn(int stelleKey, int persKey, int lohnlaufKey)
    {
      var berechnungError = IsBerechenbar(StellenKey);
      if (berechnungError != 0)
      {
        throw new BerechnungErrorException(berechnungError);
      }
      // A Grundlohn run is refused while a type 2 (Hochrechnung) calculation is scheduled for the
      // position in this payroll run, and also when later calculations exist for the person.
      if (HatPersonBerechnung(-1, StellenKey, 2, lohnlaufKey))
      {
        throw new BerechnungErrorException(BerechnungErrors.HochrechnungIsScheduled);
      }
      var nbError = HatPersonNachfolgendeBerechnung(PersKey, Lohnlauf.Abrechnungsdatum);
      if (nbError != null)
      {
        throw new BerechnungErrorException(nbError.Value);
      }
      if (_bPersNetto && _mSkNettoLoa == 0)
      {
        throw new BerechnungErrorException(BerechnungErrors.PersonNettoLosNotSelected);
      }
    }


    private class EinAustritt
    {
      public EinAustritt() { }
      public EinAustritt(DateTime? ein, DateTime? aus)
      {
        Ein = ein;
        Aus = aus;
      }

      public DateTime? Aus { get; set; }

      public DateTime? Ein { get; set; }
    }

    private class JahrBerechnungsKey
    {
      public JahrBerechnungsKey(int ma, int lohnart, int stelle)
      {
        Mitarbeiter = ma;
        Lohnart = lohnart;
        Stelle = stelle;
      }

      // ReSharper disable once UnusedAutoPropertyAccessor.Local
      private int Mitarbeiter { get; }

      // ReSharper disable once UnusedAutoPropertyAccessor.Local
      private int Lohnart { get; }

      private int Stelle { get; }
    }

    /// <summary>
    /// Returns the PK Lohn of a Month
    /// </summary>
    public double PkLohnMonat()
    {
      Logger.Debug($"PkLohnMonat for Mitarbeiter {PersKey}");
      var lcMap = LoerCache.GetLcMappings(LohncodePerson.VERSICHERUNGS_PK);
      var pk = lcMap?.FkVersicherung?.Id;
      if (!pk.HasValue)
      {
        Logger.Debug($"=>No  pk defined");
        return 0;
      }
      var vers = LoerCache.GetVersHist(lcMap);
      if (vers == null)
      {
        Logger.Debug($"=>No  VersicherungsHistory for PK {pk} and {Lohnlauf.Abrechnungsdatum:dd.MM.yyyy} defined");
        return 0;
      }
      var pkData = new PkEckDaten(_firmaVersicherungDao.GridData(vers).ToList());
      Logger.Debug($"=>PkEckDaten: {pkData}");
      var pkBasisBetrag = Betrag(91400, bPersMinusIgnorieren: false, false);
      Logger.Debug($"=>PkBasisBetrag : {pkBasisBetrag}");
      // The monthly amount is projected to a year (times 12), run through the BVG rules and
      // divided by 12 again. All four threshold values must exist in the insurance history, or
      // .Value throws.
      var pkLohnMonat = CalculateBvgLohnJahr(pkBasisBetrag * 12, pkData.EintrittSchwelleJahr.Value, pkData.MinKoordLohnJahr.Value, pkData.KoordAbzugJahr.Value, pkData.ObereLimiteJLohn.Value, pkData.PensumBerücksichtigen, LoerCache.StelleStruct(
        StellenKey).Stelle_Pensum.GetValueOrDefault(100)) / 12;
      Logger.Debug($"=>PkLohnMonat : {pkLohnMonat}");
      return pkLohnMonat;
    }

    private class PkEckDaten
    {
      private const int BeginnBeitragsPflicht_Code = 101;
      private const int EintrittSchwelleJahr_Code = 102;
      private const int MinKoordLohnJahr_Code = 103;
      private const int KoordAbzugJahr_Code = 104;
      private const int ObereLimiteJLohn_Code = 105;
      private const int Pensum_Berücksichtigen = 120;

      internal PkEckDaten(List<sal_firmaversicherungen> data)
      {
        if (data.IsNullOrEmpty()) return;
        // SingleOrDefault throws when a code number appears more than once in the history rows. A
        // missing code leaves the value null.
        BeginnBeitragsPflicht = data.SingleOrDefault(x=>x.key.codenummer == BeginnBeitragsPflicht_Code)?.wert;
        EintrittSchwelleJahr = data.SingleOrDefault(x => x.key.codenummer == EintrittSchwelleJahr_Code)?.wert;
        MinKoordLohnJahr = data.SingleOrDefault(x => x.key.codenummer == MinKoordLohnJahr_Code)?.wert;
        KoordAbzugJahr = data.SingleOrDefault(x => x.key.codenummer == KoordAbzugJahr_Code)?.wert;
        ObereLimiteJLohn = data.SingleOrDefault(x => x.key.codenummer == ObereLimiteJLohn_Code)?.wert;
        // A missing code 120 gives null, which Convert.ToBoolean turns into false, so the workload
        // is then not considered.
        PensumBerücksichtigen = Convert.ToBoolean(data.SingleOrDefault(x => x.key.codenummer == Pensum_Berücksichtigen)?.wert);
      }

      public double? BeginnBeitragsPflicht { get; }
      public double? EintrittSchwelleJahr { get; }
      public double? MinKoordLohnJahr { get; }
      public double? KoordAbzugJahr { get; }
      public double? ObereLimiteJLohn { get; }
      public bool PensumBerücksichtigen { get; }

      public override string ToString()
      {
        return $"PkEckDaten[EintrittSchwelleJahr:{EintrittSchwelleJahr},MinKoordLohnJahr:{MinKoordLohnJahr},KoordAbzugJahr:{KoordAbzugJahr}, ObereLimiteJLohn:{ObereLimiteJLohn} ]";
      }
    }

    /// <summary>
    /// Calculates the PK Lohn
    /// </summary>
    public double PkLohnJahr()
    {
      Logger.Debug($"PkLohnJahr for Mitarbeiter {PersKey}");
      var lcMap = LoerCache.GetLcMappings(LohncodePerson.VERSICHERUNGS_PK);
      var pk = lcMap?.FkVersicherung?.Id;
      if (!pk.HasValue)
      {
        Logger.Debug($"=>No  pk defined");
        return 0;
      }
      var vers = LoerCache.GetVersHist(lcMap);
      if (vers == null)
      {
        Logger.Debug($"=>No  VersicherungsHistory for PK {pk} and {Lohnlauf.Abrechnungsdatum:dd.MM.yyyy} defined");
        return 0;
      }
      var pkData = new PkEckDaten(_firmaVersicherungDao.GridData(vers).ToList());
      Logger.Debug($"=>PkEckDaten: {pkData}");
      var persStelle = _mitarbeiterStelleDao.ByPk(StellenKey);
      List<IRange<DateTime>> pkRanges = null;
      // When the exit has been lifted, the ranges are read up to the exit date instead of the
      // accounting date, so a payment after exit still falls into the last insured period.
      // Stelle_Austritt must then hold a value, or .Value throws.
      if (Convert.ToBoolean(persStelle.austrittaufheben))
      {
        Logger.Debug($"Person hat Nachzahlung nach austritt");
        pkRanges = PkDataExtractor.GetPkRanges(PersKey, persStelle.Stelle_Austritt.Value);
      }
      else
      {
        pkRanges = PkDataExtractor.GetPkRangesBisAbrechnungsdatum(PersKey);
      }
      if (pkRanges.IsNullOrEmpty())
      {
        Logger.Debug($"No periods found for Person {PersKey}");
        return 0;
      }
      // Only the most recent range counts; with several ranges the one with the latest start is
      // taken.
      var pkMonth = pkRanges.Count == 1 ? pkRanges.First() : pkRanges.OrderByDescending(x => x.Start).First();

      // Clips the range to the current calendar year, so earlier years add neither days nor wage.
      // This changes the start of the range object that was returned.
      if (pkMonth.Start < Lohnlauf.Abrechnungsdatum.FirstDayOfYear())
      {
        pkMonth.Start = Lohnlauf.Abrechnungsdatum.FirstDayOfYear();
      }
      var svTage = Commons.Utils.AnzahlSVTage(pkMonth);
      Logger.Debug($"Relevant period for empl {PersKey}: {pkMonth}, SV days: {svTage}");
      var pkBasisBetrag = PkDataExtractor.CalculateLohnInPeriod(91400, PersKey, pkMonth);
      pkBasisBetrag += Betrag(91400, true, true);
      pkBasisBetrag += Betrag(91400, bPersMinusIgnorieren: false, false);
      Logger.Debug($"=>PkBasisBetrag : {pkBasisBetrag}");
      // Scales the amount paid in the period to a 360-day year: e.g. 15000 over 90 SV days gives
      // 15000 / 90 * 360 = 60000. A period of zero SV days divides by zero and yields infinity or
      // NaN, not an exception.
      var pkJahresLohn = pkBasisBetrag / svTage * 360;
      Logger.Debug($"=>pkJahresLohn : {pkJahresLohn}");
      var pkBasisLohn = CalculateBvgLohnJahr(pkJahresLohn, pkData.EintrittSchwelleJahr.Value, pkData.MinKoordLohnJahr.Value, pkData.KoordAbzugJahr.Value, pkData.ObereLimiteJLohn.Value, pkData.PensumBerücksichtigen, LoerCache.StelleStruct(StellenKey).Stelle_Pensum.GetValueOrDefault(100));
      Logger.Debug($"=>pkBasisLohn : {pkBasisLohn}");
      // Turns the yearly insured salary back into the share for the SV days of the period, so
      // 60000 over 90 days gives 15000; the amounts already booked under 93850 are then
      // subtracted, leaving only the part still due in this run.
      var summeKoord = pkBasisLohn / 360 * svTage;
      Logger.Debug($"=>summeKoord : {summeKoord}");
      var koordJahreslohn = PkDataExtractor.CalculateLohnInPeriod(93850, PersKey, pkMonth);
      Logger.Debug($"=>pkKoordJahresLohn : {koordJahreslohn}");
      var koordJahreslohnAlle = Betrag(93850, true, true);
      Logger.Debug($"=>alleStellen93850 : {koordJahreslohnAlle}");
      var pkLohnJahr = (summeKoord - (koordJahreslohn + koordJahreslohnAlle));
      Logger.Debug($"=>PkLohnJahr : {pkLohnJahr}");
      return pkLohnJahr;
    }

    public double CalculateBvgLohnJahr(double jahresLohn, double eintrittSchwelle, double minKoordLohn,
      double koordAbzug, double obereLimite, bool pensumBerücksichtigen, double pensum)
    {
      // Below the entry threshold nothing is insured, so the minimum coordinated wage is not
      // applied.
      if (jahresLohn < eintrittSchwelle)
      {
        Logger.Debug($"Jahreslohn ({jahresLohn}) < (eintrittSchwelle {eintrittSchwelle}): 0");
        return 0;
      }
      if (pensumBerücksichtigen)
      {
        Logger.Debug($"Pensum wird berücksichtigt Pensum:{pensum}%");
        Logger.Debug($"Koordinationsabzug 100%:{koordAbzug}");
        // The coordination deduction shrinks with the workload: a deduction of 25000 at 60%
        // becomes 15000.
        koordAbzug *= pensum / 100;
        Logger.Debug($"Koordinationsabzug Pensum {pensum}%:{koordAbzug}");
      }
      var maxLohn = Math.Min(jahresLohn, obereLimite);
      Logger.Debug($"Max Lohn  {maxLohn}");
      var maxKoordLohn = maxLohn - koordAbzug;
      Logger.Debug($"maxKoordLohn   {maxKoordLohn}");
      // Caps the wage at the upper limit, subtracts the deduction and never goes below the minimum
      // coordinated wage. Example: wage 100000, limit 88000, deduction 25000, minimum 3500 gives
      // 63000.
      var pkLohn = Math.Max(minKoordLohn, maxKoordLohn);
      Logger.Debug($"BVG-Lohn: {pkLohn}");
      return pkLohn;
    }

    public double DurchschnittlicheLohn(int lohnart)
    {
      var toDate = Lohnlauf.Abrechnungsdatum;
      // Covers the twelve full months before the accounting month. A later entry date moves the
      // start forward so that time before entry does not thin the average.
      var start = toDate.AddMonths(-12).FirstDayOfMonth();
      var end = toDate.AddMonths(-1).LastDayOfMonth();
      var stelle = _mitarbeiterStelleDao.GetAktuelleStelleModel(PersKey);
      if (stelle.Stelle_Eintritt.HasValue)
      {
        if (stelle.Stelle_Eintritt.Value > start)
        {
          start = stelle.Stelle_Eintritt.Value;
        }
      }
      Logger.Debug($"[DurchschnittlicheLohn] Von: {start:dd.MM.yyyy}, Bis:{end:dd.MM.yyyy}");
      var fromDates = _lohnlaufDao.GeLLBetweenDates(start, end);
      var items = _jahrDao.Data(stelle.Key_MaStelle, PersKey, fromDates, lohnart);
      // Divides by the number of distinct month/year values that have bookings, not by twelve, so
      // months without entries do not lower the average. With no bookings the result is 0 instead
      // of a division by zero.
      var itemcount = items.GroupBy(x => x.datum.ToString("MMyyyy")).Distinct().Count();
      Logger.Debug($"[DurchschnittlicheLohn] #Monate: {itemcount}");
      var itemSum = items.Sum(x => x.betrag);
      Logger.Debug($"[DurchschnittlicheLohn] #Sum: {itemSum}");
      if (itemcount == 0)
      {
        return 0;
      }
      return itemSum / itemcount;
    }

    public double DynPK(DynPKDef def)
    {
      Logger.Debug($"Getting values from DynPK with type {def}");
      var histLcKey = _histLc?.Id;
      if (!histLcKey.HasValue)
      {
        Logger.Warn($"No histLCPk  set");
        return 0;
      }
      var key = $"DynPK_{histLcKey}_{def}";
      double cachedValue;
      // Cached per lohncode history and definition for 180 (unit as set by SetCache), so later
      // calls in that time skip the database query.
      if (LoerCache.TryGetValue(key, out cachedValue))
      {
        return cachedValue;
      }
      var sqlWithParameter = GetDynPKByAlter(def, _histLc);
      var result = Convert.ToDouble(XpoDefault.Session.ExecuteScalar(sqlWithParameter), CultureInfo.InvariantCulture);
      LoerCache.SetCache(key, result, 180);
      return result;
    }

    public int GetSVTage()
    {
      var key = $"SVTage_{StellenKey}";
      int svTage;
      if (LoerCache.TryGetValue(key, out svTage))
      {
        return svTage;
      }
      var stelle = LoerCache.StelleStruct(StellenKey);
      var toReturn = Commons.Utils.GetSVTage(stelle.Stelle_Eintritt, stelle.Stelle_Austritt, Lohnlauf.Abrechnungsdatum);
      LoerCache.SetCache(key, toReturn, 180);
      return toReturn;
    }

    private string GetDynPKByAlter(DynPKDef def, sal_lohncodeHist lcHist)
    {
      Logger.Debug($"GetDynPKByAlter => {def}, lcHist:{lcHist}");
      var mitarbeiter = lcHist.fk_mitarbeiter;
      var lcMap = LoerCache.GetLcMappings(LohncodePerson.VERSICHERUNGS_PK);
      var versHist = LoerCache.GetVersHist(lcMap);
      Logger.Debug($"mitarbeiter => {mitarbeiter}");
      // The age is the difference of years only, so the birthday within the year is ignored. A
      // missing birth date counts as age 0.
      var mitarbeiterAlter = mitarbeiter.GebDatum.HasValue ? Lohnlauf.Abrechnungsdatum.Year - mitarbeiter.GebDatum.Value.Year : 0;
      Logger.Debug($"mitarbeiter alter => {mitarbeiterAlter}");
      var gender = Mitarbeiter.GetGeschlecht(mitarbeiter);
      // Every gender other than male uses the female age and rate columns.
      var alterVon = gender == Geschlecht.MALE ? "Alter_von_m" : "Alter_von_f";
      var dynPKColumn = GetDynPKColumn(def, gender);
      if (dynPKColumn.IsNullOrEmpty())
      {
        // Only AG and AN have rate columns; any other definition stops the calculation.
        throw new BerechnungErrorException(BerechnungErrors.DynPkColumnNotDefined, Convert.ToString(def));
      }
      return "SET DATEFORMAT ymd \n" +
             $"select TOP 1 {dynPKColumn} " +
             $"from sal_dynpk inner join sal_bvgtabellen on sal_dynpk.fk_bvgtabellen = sal_bvgtabellen.key_bvg and RTRIM(sal_bvgtabellen.bezeichnung) = '{lcMap.VersCode.SecureTrim()?.Replace("'", "''")}' " +
             $"and {alterVon} <= {mitarbeiterAlter} " +
             $"and sal_dynpk.fk_versichhist = {versHist.key_versicherungshist} " +
             "order by " + alterVon + " desc ";
    }

    private string GetDynPKColumn(DynPKDef def, Geschlecht gender)
    {
      switch (def)
      {
        case DynPKDef.AG:
          return gender == Geschlecht.MALE ? "AG_m" : "AG_w";

        case DynPKDef.AN:
          return gender == Geschlecht.MALE ? "AN_m" : "AN_w";

        default:
          return string.Empty;
      }
    }

    private int GetBruttoLohn()
    {
      // -1 marks a value not yet looked up, so the Swissdec wage type is resolved once and then
      // reused.
      if (_bruttoLohn == -1)
      {
        _bruttoLohn = SwissdecDef.GetLohnart(LohnartenDef.SLC, SwissdecDef.LohnartTyp.BRUTTO);
      }
      return _bruttoLohn;
    }

    private int GetNettoLohn()
    {
      if (_nettoLohn == -1)
      {
        _nettoLohn = SwissdecDef.GetLohnart(LohnartenDef.SLC, SwissdecDef.LohnartTyp.NETTO);
      }
      return _nettoLohn;
    }

    private int GetAuszahlungsLohnart()
    {
      if (_auszahlungsLohnart == -1)
      {
        _auszahlungsLohnart = SwissdecDef.GetLohnart(LohnartenDef.SLC, SwissdecDef.LohnartTyp.AUSZAHLUNGSART);
      }
      return _auszahlungsLohnart;
    }

    public MIVORIO.BIZ.Qst2021.API.IQstModel GetQstModel()
    {
      IQstModel data;
      if (_qstDataCache.TryGetValue(PersKey, out data))
      {
        return data;
      }
      return null;
    }

    public double GFLohn()
    {
      Logger.Debug($"Calculating geringfügiger Lohn");
      var cumulated = JahresGesLohn(49990, 1, Lohnlauf.Abrechnungsdatum.Month);
      var eintritt = Einheit(91000, false, false);
      var sumPaid =JahresGesLohn(50100, 1, Lohnlauf.Abrechnungsdatum.Month);
      var threshold = _ahvDataProvider.GetModel(Lohnlauf.Abrechnungsdatum)?.GetVersDataByCode(105).Value ?? 0d;
      // Once AHV contributions have been paid this year, the marginal-wage rule no longer applies.
      if (sumPaid != 0)
      {
        Logger.Debug($"Employee has already paid off AHV Beitrag:returning 0");
        return 0;
      }
      Logger.Debug($"Employee has no paid off AHV contributions, checking if under/above threshold level");
      // While the new amount minus the amount already cumulated stays below the AHV threshold
      // (code 105, or 0 if no model exists), only this entry amount is reversed; otherwise the
      // whole cumulated amount is reversed.
      if ( eintritt-cumulated < threshold)
      {
        Logger.Debug($"Cumulated value till {Lohnlauf.Abrechnungsdatum:MM.yyyy} is below : {eintritt:0:00}-{cumulated:0:00} < {threshold:0:00}");
        return -eintritt;
      }
      Logger.Debug($"Cumulated value till {Lohnlauf.Abrechnungsdatum:MM.yyyy} is above : {eintritt:0:00}-{cumulated:0:00} >= {threshold:0:00}");
      return -cumulated;
    }

    public double GetQstStornoKorrektur() 
    {
      // The reversal applies only when a correction is flagged for this run and the employee no
      // longer has a withholding-tax link. The previous month's 50740 and 50730 values are then
      // taken back with the sign changed.
      if (MitarbQSTKorrektur.HasQstStornoCorrection(PersKey, LoerCache.LohnlaufKey) &&
          Convert.ToInt32(LoerCache.MitarbeiterStruct(PersKey).Fk_qst) == 0 )
      {
        var date = Lohnlauf.Abrechnungsdatum.LastDayOfPrevMonth();
        return _jahrDao.GetValue(PersKey, date, new List<int>() { 50740, 50730 }).ChangeSign();
      }
      return 0d;
    }

    public double IsAktuelleStelle()
    {
      return StellenKey == _mitarbeiterStelleDao.GetAktuelleStelleModel(PersKey).Key_MaStelle ? 1 : 0;
    }

    private class VerbuchenRow
    {
      public int? PersKey { get; set; }
      public int? StelleKey { get; set; }
      public int? VerbFeld { get; set; }
      public string Formula { get; set; }
      public int? LohnartKey { get; set; }
      public int? LohnlaufKey { get; set; }
    }
  }
}
