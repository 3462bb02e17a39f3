/*
 * Holds the checks, reference data and lookups that the partial Loer class uses during a payroll
 * run. The two Vorbereiten methods check preconditions in a fixed order and throw a
 * BerechnungErrorException at the first failure. PkEckDaten reads pension parameters from
 * sal_firmaversicherungen rows by code number, in the shape CalculateBvgLohnJahr takes them.
 * GetDynPKByAlter builds a SQL query for the age-banded rate column. The wage-type accessors
 * resolve each key once and cache it in a field, where -1 means not yet resolved.
 */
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

    /// <summary>
    /// The checks use the instance's StellenKey. A nonzero IsBerechenbar code is thrown as is. A
    /// person flagged _bPersNetto is rejected while _mSkNettoLoa is 0.
    /// </summary>
    private void Vorbereiten(int stelleKey, int persKey, int lohnlaufKey)
    {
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

    /// <summary>
    /// Runs the same two checks as Vorbereiten with two more between them. It fails when
    /// HatPersonBerechnung reports a type 2 calculation for this position and run. It also fails
    /// when HatPersonNachfolgendeBerechnung returns a non-null error for the run's billing date.
    /// </summary>
    private void VorbereitenGrundLohn(int stelleKey, int persKey, int lohnlaufKey)
    {
      var berechnungError = IsBerechenbar(StellenKey);
      if (berechnungError != 0)
      {
        throw new BerechnungErrorException(berechnungError);
      }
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

    /// <summary>
    /// Groups employee, wage type and position keys, which are set only through the constructor.
    /// </summary>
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

    private class PkEckDaten
    {
      /// <summary>
      /// Each code number selects the row whose wert fills the matching property.
      /// </summary>
      private const int BeginnBeitragsPflicht_Code = 101;
      private const int EintrittSchwelleJahr_Code = 102;
      private const int MinKoordLohnJahr_Code = 103;
      private const int KoordAbzugJahr_Code = 104;
      private const int ObereLimiteJLohn_Code = 105;
      private const int Pensum_Berücksichtigen = 120;

      /// <summary>
      /// With a null or empty list, every value stays null and PensumBerücksichtigen stays false. A
      /// missing code leaves its value null. SingleOrDefault throws if two rows share a code.
      /// </summary>
      internal PkEckDaten(List<sal_firmaversicherungen> data)
      {
        if (data.IsNullOrEmpty()) return;
        BeginnBeitragsPflicht = data.SingleOrDefault(x=>x.key.codenummer == BeginnBeitragsPflicht_Code)?.wert;
        EintrittSchwelleJahr = data.SingleOrDefault(x => x.key.codenummer == EintrittSchwelleJahr_Code)?.wert;
        MinKoordLohnJahr = data.SingleOrDefault(x => x.key.codenummer == MinKoordLohnJahr_Code)?.wert;
        KoordAbzugJahr = data.SingleOrDefault(x => x.key.codenummer == KoordAbzugJahr_Code)?.wert;
        ObereLimiteJLohn = data.SingleOrDefault(x => x.key.codenummer == ObereLimiteJLohn_Code)?.wert;
        // A missing value converts to false, and any nonzero value converts to true.
        PensumBerücksichtigen = Convert.ToBoolean(data.SingleOrDefault(x => x.key.codenummer == Pensum_Berücksichtigen)?.wert);
      }

      public double? BeginnBeitragsPflicht { get; }
      public double? EintrittSchwelleJahr { get; }
      public double? MinKoordLohnJahr { get; }
      public double? KoordAbzugJahr { get; }
      public double? ObereLimiteJLohn { get; }
      public bool PensumBerücksichtigen { get; }

      /// <summary>
      /// BeginnBeitragsPflicht and PensumBerücksichtigen are left out of this text.
      /// </summary>
      public override string ToString()
      {
        return $"PkEckDaten[EintrittSchwelleJahr:{EintrittSchwelleJahr},MinKoordLohnJahr:{MinKoordLohnJahr},KoordAbzugJahr:{KoordAbzugJahr}, ObereLimiteJLohn:{ObereLimiteJLohn} ]";
      }
    }

    /// <summary>
    /// Example: a salary of 60000 with a threshold of 20000, a deduction of 24000, a limit of 80000
    /// and a minimum of 3000 gives 36000. With the workload flag set and a pensum of 50, the
    /// deduction becomes 12000 and the result 48000. A salary equal to the threshold is still
    /// calculated.
    /// </summary>
    public double CalculateBvgLohnJahr(double jahresLohn, double eintrittSchwelle, double minKoordLohn,
      double koordAbzug, double obereLimite, bool pensumBerücksichtigen, double pensum)
    {
      if (jahresLohn < eintrittSchwelle)
      {
        Logger.Debug($"Jahreslohn ({jahresLohn}) < (eintrittSchwelle {eintrittSchwelle}): 0");
        return 0;
      }
      if (pensumBerücksichtigen)
      {
        Logger.Debug($"Pensum wird berücksichtigt Pensum:{pensum}%");
        Logger.Debug($"Koordinationsabzug 100%:{koordAbzug}");
        // The pensum is a percentage, so 100 leaves the deduction unchanged.
        koordAbzug *= pensum / 100;
        Logger.Debug($"Koordinationsabzug Pensum {pensum}%:{koordAbzug}");
      }
      var maxLohn = Math.Min(jahresLohn, obereLimite);
      Logger.Debug($"Max Lohn  {maxLohn}");
      var maxKoordLohn = maxLohn - koordAbzug;
      Logger.Debug($"maxKoordLohn   {maxKoordLohn}");
      // The minimum wins whenever the capped salary minus the deduction falls below it, which also
      // covers negative differences.
      var pkLohn = Math.Max(minKoordLohn, maxKoordLohn);
      Logger.Debug($"BVG-Lohn: {pkLohn}");
      return pkLohn;
    }

    private string GetDynPKByAlter(DynPKDef def, sal_lohncodeHist lcHist)
    {
      Logger.Debug($"GetDynPKByAlter => {def}, lcHist:{lcHist}");
      var mitarbeiter = lcHist.fk_mitarbeiter;
      var lcMap = LoerCache.GetLcMappings(LohncodePerson.VERSICHERUNGS_PK);
      var versHist = LoerCache.GetVersHist(lcMap);
      Logger.Debug($"mitarbeiter => {mitarbeiter}");
      // The age is a difference of calendar years only, so the birthday is ignored. A missing
      // birth date gives age 0.
      var mitarbeiterAlter = mitarbeiter.GebDatum.HasValue ? Lohnlauf.Abrechnungsdatum.Year - mitarbeiter.GebDatum.Value.Year : 0;
      Logger.Debug($"mitarbeiter alter => {mitarbeiterAlter}");
      var gender = Mitarbeiter.GetGeschlecht(mitarbeiter);
      // Any gender other than MALE uses the female age and rate columns.
      var alterVon = gender == Geschlecht.MALE ? "Alter_von_m" : "Alter_von_f";
      var dynPKColumn = GetDynPKColumn(def, gender);
      if (dynPKColumn.IsNullOrEmpty())
      {
        throw new BerechnungErrorException(BerechnungErrors.DynPkColumnNotDefined, Convert.ToString(def));
      }
      // Rows whose lower age bound is at most the employee's age qualify. Sorting that bound in
      // descending order with TOP 1 picks the closest band. Single quotes in the code text are
      // doubled before it is embedded.
      return "SET DATEFORMAT ymd \n" +
             $"select TOP 1 {dynPKColumn} " +
             $"from sal_dynpk inner join sal_bvgtabellen on sal_dynpk.fk_bvgtabellen = sal_bvgtabellen.key_bvg and RTRIM(sal_bvgtabellen.bezeichnung) = '{lcMap.VersCode.SecureTrim()?.Replace("'", "''")}' " +
             $"and {alterVon} <= {mitarbeiterAlter} " +
             $"and sal_dynpk.fk_versichhist = {versHist.key_versicherungshist} " +
             "order by " + alterVon + " desc ";
    }

    private string GetDynPKColumn(DynPKDef def, Geschlecht gender)
    {
      // Any def other than AG or AN yields an empty name, which GetDynPKByAlter turns into
      // DynPkColumnNotDefined.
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

    /// <summary>
    /// SwissdecDef is asked only while the field still holds -1. After that, the cached key is
    /// returned.
    /// </summary>
    private int GetBruttoLohn()
    {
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

    /// <summary>
    /// Returns null when _qstDataCache holds no model for the current PersKey.
    /// </summary>
    public MIVORIO.BIZ.Qst2021.API.IQstModel GetQstModel()
    {
      IQstModel data;
      if (_qstDataCache.TryGetValue(PersKey, out data))
      {
        return data;
      }
      return null;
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
