/*
 * Decides whether an employee position can be calculated for the current payroll run and supplies
 * person and position values to callers by numeric field code. IsBerechenbar loads the position
 * and copies its dates and flags into instance fields. It then checks them against
 * Lohnlauf.Abrechnungsdatum in a fixed order and returns the first failure. The text lookups
 * TransT, BrowserT_P and BrowserT_S, and the numeric lookups TransN_P and TransN_S, map code
 * ranges onto record fields or onto the reserve-field getters. Those getters add 4000 to person
 * codes or 6000 to position codes, and the numeric ones cache values through LoerCache. SQL counts
 * over sal_jahr, restricted to default-type runs, tell whether results already exist, come later
 * or are fixed.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Model;
using static Commons.Extensions;
using static Commons.Utils;

namespace MIVORIO.BIZ
{
  public partial class Loer
  {
    /// <summary>
    /// Returns the first failing check for the position, or None. If the record or its
    /// FK_EinAustritt link is missing, it returns before assigning any field, so the instance
    /// fields keep the values of the previous position. Otherwise every field is overwritten before
    /// the checks run, so callers can read them even when the result is an error.
    /// </summary>
    private Commons.BerechnungErrors IsBerechenbar(int lStellenKey)
    {
      sal_xxmitarbeiterstelle mitarbeiterStelle = MitarbeiterStelle.ByPK(new int?(lStellenKey));
      if (mitarbeiterStelle?.FK_EinAustritt == null)
        return Commons.BerechnungErrors.NichtBerechenbar;
      // A missing date is stored as DateTime.MinValue, which the checks below treat as empty.
      if (mitarbeiterStelle.Stelle_Eintritt.HasValue)
        this._mDtEintritt = mitarbeiterStelle.Stelle_Eintritt.Value;
      else
        this._mDtEintritt = DateTime.MinValue;
      if (mitarbeiterStelle.Stelle_Austritt.HasValue)
        this._mDtAustritt = mitarbeiterStelle.Stelle_Austritt.Value;
      else
        this._mDtAustritt = DateTime.MinValue;
      if (mitarbeiterStelle.fk_mitarbeiter.GebDatum.HasValue)
        this._mDtGeburtsDatum = mitarbeiterStelle.fk_mitarbeiter.GebDatum.Value;
      else
        this._mDtGeburtsDatum = DateTime.MinValue;
      // A null Stelle_Aktiv counts as inactive, so such a position ends in Ausgeblendet unless an
      // earlier check fails first.
      this._bStelleAktiv = mitarbeiterStelle.Stelle_Aktiv.HasValue && Convert.ToBoolean(mitarbeiterStelle.Stelle_Aktiv);
      if (mitarbeiterStelle.FK_EinAustritt.eintritt.HasValue)
        this._mDtTechEintritt = mitarbeiterStelle.FK_EinAustritt.eintritt.Value;
      else
        this._mDtTechEintritt = DateTime.MinValue;
      if (mitarbeiterStelle.FK_EinAustritt.austritt.HasValue)
        this._mDtTechAustritt = mitarbeiterStelle.FK_EinAustritt.austritt.Value;
      else
        this._mDtTechAustritt = DateTime.MinValue;
      // Resetting to false first keeps a previous position's value from surviving when this record
      // has no value.
      this._mBAustrittaufheben = false;
      if (mitarbeiterStelle.austrittaufheben.HasValue)
        this._mBAustrittaufheben = Convert.ToBoolean(mitarbeiterStelle.austrittaufheben);
      // This call follows the assignments of the exit dates and the cancel flag, so any of those
      // fields it reads already belong to this position.
      this._isNachzahlungInFolgeJahr = this.IsNachzahlungNachAustrittInFolgeJahr();
      if (mitarbeiterStelle.fk_mitarbeiter.TechEintritt.HasValue)
        this._mDtConstTechEintritt = mitarbeiterStelle.fk_mitarbeiter.TechEintritt.Value;
      else
        this._mDtConstTechEintritt = DateTime.MinValue;
      this._mBBerechnungGesperrt = mitarbeiterStelle.gesperrt.HasValue && Convert.ToBoolean(mitarbeiterStelle.gesperrt);
      this._bPersNetto = false;
      this._dNettoZielbetrag = 0.0;
      if (mitarbeiterStelle.nettoberechnung.HasValue)
        this._bPersNetto = Convert.ToBoolean(mitarbeiterStelle.nettoberechnung);
      // The net key and target amount stay 0 unless net calculation is switched on for the
      // position.
      this._mSkNettoLoa = 0;
      this._dNettoZielbetrag = 0.0;
      if (this._bPersNetto)
      {
        if (mitarbeiterStelle.nettoschluessel.HasValue)
          this._mSkNettoLoa = Convert.ToInt32(mitarbeiterStelle.nettoschluessel);
        if (mitarbeiterStelle.nettobetrag.HasValue)
          this._dNettoZielbetrag = Convert.ToDouble(mitarbeiterStelle.nettobetrag, CultureInfo.InvariantCulture);
      }
      // Only year and month are compared, never the day. An entry on the last day of the
      // settlement month still passes. An entry in month 3 against settlement month 2 of the same
      // year gives EintrittNachAbrechnung.
      if (this._mDtEintritt == DateTime.MinValue || Lohnlauf.Abrechnungsdatum == DateTime.MinValue)
        return Commons.BerechnungErrors.NichtBerechenbar;
      if (this._mDtEintritt.Year > Lohnlauf.Abrechnungsdatum.Year)
        return Commons.BerechnungErrors.EintrittNachAbrechnung;
      if (this._mDtEintritt.Year == Lohnlauf.Abrechnungsdatum.Year && this._mDtEintritt.Month > Lohnlauf.Abrechnungsdatum.Month)
        return Commons.BerechnungErrors.EintrittNachAbrechnung;
      if (this._mDtGeburtsDatum == DateTime.MinValue)
        return Commons.BerechnungErrors.PersGebDatumLeer;
      // An exit blocks calculation only when it lies before the settlement month and has not been
      // cancelled by austrittaufheben. An exit in month 6 with settlement month 6 still
      // calculates, while an exit in month 5 returns StelleHatAustritt.
      if (this._mDtAustritt != DateTime.MinValue && !this._mBAustrittaufheben && (this._mDtAustritt.Year < Lohnlauf.Abrechnungsdatum.Year || this._mDtAustritt.Month < Lohnlauf.Abrechnungsdatum.Month && this._mDtAustritt.Year == Lohnlauf.Abrechnungsdatum.Year))
        return Commons.BerechnungErrors.StelleHatAustritt;
      // An inactive position is reported before a locked one, so a position that is both gets
      // Ausgeblendet.
      if (!this._bStelleAktiv)
        return Commons.BerechnungErrors.Ausgeblendet;
      return this._mBBerechnungGesperrt ? Commons.BerechnungErrors.StelleGesperrt : Commons.BerechnungErrors.None;
    }

    /// <summary>
    /// Counts sal_jahr rows of default-type runs, by person or by position when lPersKey is -1, and
    /// returns true if at least one exists. lFixiert 2 keeps only unfixed rows and 3 only fixed
    /// rows; any other value adds no filter. A lohnlauf of -1 searches every run.
    /// </summary>
    public bool HatPersonBerechnung(int lPersKey, int lStellenKey, int lFixiert, int lohnlauf = -1)
    {
      // The join drops rows belonging to runs whose lohnlauftyp is not DEFAULT.
      string sqlBasis = "select COUNT(*) as count1 from sal_jahr inner join sal_firmaLohnlaeufe   " + " on sal_firmaLohnlaeufe.key_Lohnlauf = FK_LohnLauf " + string.Format("WHERE sal_firmaLohnlaeufe.lohnlauftyp = {0} ", (int) Lohnlauf.LohnlaufTyp.DEFAULT);
      string sql;
      if (lPersKey == -1)
        sql = sqlBasis + string.Format("AND sal_jahr.FK_PersStelle = {0} ", lStellenKey);
      else
        sql = sqlBasis + string.Format("AND sal_jahr.FK_Pers = {0} ", lPersKey);
      switch (lFixiert)
      {
        case 2:
          sql += " AND Fixiert = 0";
          break;
        case 3:
          sql += " AND Fixiert = 1";
          break;
      }
      if (lohnlauf != -1)
        sql += string.Format(" AND sal_jahr.FK_LohnLauf = {0}", lohnlauf);
      // A new Session is opened and disposed for each call.
      using (Session session = new Session())
        return Convert.ToInt32(session.ExecuteScalar(sql)) > 0;
    }

    /// <summary>
    /// Returns PersNachfolgend if the person has results dated after the current settlement date.
    /// Otherwise it returns BerechnungAbgeschlossen if the current run already holds fixed rows for
    /// the person. Otherwise it returns null, meaning neither obstacle applies. The later-results
    /// check runs first, so it wins when both apply.
    /// </summary>
    public Commons.BerechnungErrors? HatPersonNachfolgendeBerechnung(
      int lPersKey,
      DateTime datum)
    {
      using (Session session = new Session())
      {
        // The settlement date is written in the sortable "s" format with the invariant culture and
        // quoted as a string literal in the SQL.
        string sqlNachfolgend = "select COUNT(*) as count1 from sal_jahr inner join sal_firmaLohnlaeufe   " + " on sal_firmaLohnlaeufe.key_Lohnlauf = FK_LohnLauf " + string.Format("WHERE sal_firmaLohnlaeufe.lohnlauftyp = {0} ", (int) Lohnlauf.LohnlaufTyp.DEFAULT) + string.Format(" AND FK_Pers = {0} ", lPersKey) + " AND datum > '" + Lohnlauf.GetAbrechnungsDatum().ToString("s", CultureInfo.InvariantCulture) + "' ";
        if (Convert.ToInt32(session.ExecuteScalar(sqlNachfolgend)) > 0)
          return new Commons.BerechnungErrors?(Commons.BerechnungErrors.PersNachfolgend);
        string sqlFixiert = "select COUNT(*) as count1 from sal_jahr inner join sal_firmaLohnlaeufe   " + " on sal_firmaLohnlaeufe.key_Lohnlauf = FK_LohnLauf " + string.Format("WHERE sal_firmaLohnlaeufe.lohnlauftyp = {0} ", (int) Lohnlauf.LohnlaufTyp.DEFAULT) + string.Format(" AND FK_Pers = {0} ", lPersKey) + string.Format(" AND FK_LohnLauf = {0} AND Fixiert = 1", Lohnlauf.AktuellerKey);
        return Convert.ToInt32(session.ExecuteScalar(sqlFixiert)) <= 0 ? new Commons.BerechnungErrors?() : new Commons.BerechnungErrors?(Commons.BerechnungErrors.BerechnungAbgeschlossen);
      }
    }

    /// <summary>
    /// Codes below 4000 (person) or 6000 (position) are shifted up, so 12 and 4012 read the same
    /// person field. The cache key joins the prefix, the code and the owner key; s=12 with PersKey
    /// 57 gives "GetResNFeld401257". On a miss, the stored value is fetched, cached with 180 passed
    /// to SetCache, and the value SetCache returns is converted.
    /// </summary>
    public double GetResNFeld(int s, bool bPers = true)
    {
      string key;
      if (bPers)
      {
        if (s < 4000)
          s += 4000;
        key = string.Format("GetResNFeld{0}{1}", s, this.PersKey);
        object cache = LoerCache.GetCache(key);
        return cache == null ? Convert.ToDouble(LoerCache.SetCache(key, ResfelderPers.GetWert(this.PersKey, s, Commons.ReserveFeldTyp.Numerisch), 180), CultureInfo.InvariantCulture) : Convert.ToDouble(cache, CultureInfo.InvariantCulture);
      }
      if (s < 6000)
        s += 6000;
      key = string.Format("GetResNFeld{0}{1}", s, this.StellenKey);
      object cache1 = LoerCache.GetCache(key);
      return cache1 == null ? Convert.ToDouble(LoerCache.SetCache(key, Resfelder.GetWert(this.StellenKey, s, Commons.ReserveFeldTyp.Numerisch), 180), CultureInfo.InvariantCulture) : Convert.ToDouble(cache1, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reads the Vorkomma variant of the reserve field. It uses its own key prefix, so these
    /// entries never collide with the numeric entries of GetResNFeld for the same code and owner.
    /// </summary>
    public double GetResHFeld(int s, bool bPers = true)
    {
      double num;
      string key;
      if (bPers)
      {
        if (s < 4000)
          s += 4000;
        key = string.Format("GetResHFeld{0}{1}", s, this.PersKey);
        if (!LoerCache.TryGetValue<double>(key, out num))
        {
          num = Convert.ToDouble(ResfelderPers.GetWert(this.PersKey, s, Commons.ReserveFeldTyp.Vorkomma), CultureInfo.InvariantCulture);
          LoerCache.SetCache(key, num, 180);
        }
      }
      else
      {
        if (s < 6000)
          s += 6000;
        key = string.Format("GetResHFeld{0}{1}", s, this.StellenKey);
        if (!LoerCache.TryGetValue<double>(key, out num))
        {
          num = Convert.ToDouble(Resfelder.GetWert(this.StellenKey, s, Commons.ReserveFeldTyp.Vorkomma), CultureInfo.InvariantCulture);
          LoerCache.SetCache(key, num, 180);
        }
      }
      return num;
    }

    /// <summary>
    /// Not cached, so each call reads through the reserve-field store. The stored object is cast to
    /// DateTime?, so a null passes through as null.
    /// </summary>
    public DateTime? GetResDFeld(int s, bool bPers = true)
    {
      if (bPers)
      {
        if (s < 4000)
          s += 4000;
        return (DateTime?) ResfelderPers.GetWert(this.PersKey, s, Commons.ReserveFeldTyp.Datum);
      }
      if (s < 6000)
        s += 6000;
      return (DateTime?) Resfelder.GetWert(this.StellenKey, s, Commons.ReserveFeldTyp.Datum);
    }

    /// <summary>
    /// Not cached, like GetResDFeld; the stored object is cast to string, so a null comes back as
    /// null.
    /// </summary>
    public string GetResTFeld(int s, bool bPers = true)
    {
      if (bPers)
      {
        if (s < 4000)
          s += 4000;
        return (string) ResfelderPers.GetWert(this.PersKey, s, Commons.ReserveFeldTyp.Text);
      }
      if (s < 6000)
        s += 6000;
      return (string) Resfelder.GetWert(this.StellenKey, s, Commons.ReserveFeldTyp.Text);
    }

    /// <summary>
    /// Maps person codes onto text. 1001–1018 are fixed person fields, 1101–1900 are address
    /// fields, 2002/2003 are extra personnel numbers, 3001–3004 are the tax location and 4001–4999
    /// are reserve text fields. Position codes cover 1001–1099 position fields, 6001–6999 reserve
    /// text fields and 8001 the main cost centre. Unknown codes or missing records give
    /// string.Empty.
    /// </summary>
    public string TransT(int sNummer, bool bPers = true)
    {
      if (bPers)
      {
        sal_mitarbeiter mitarbeiter = LoerCache.MitarbeiterData(this.PersKey);
        if (mitarbeiter == null)
          return string.Empty;
        switch (sNummer)
        {
          case 1001:
            return mitarbeiter.PersNr.SecureTrim();
          case 1002:
            return mitarbeiter.Kuerzel.SecureTrim();
          case 1003:
            return mitarbeiter.FK_Anrede.kuerzel.SecureTrim();
          case 1004:
            return mitarbeiter.Name.SecureTrim();
          case 1005:
            return mitarbeiter.Vorname.SecureTrim();
          case 1006:
            return mitarbeiter.AHVNr;
          case 1011:
            return mitarbeiter.FK_Heimatort.land.SecureTrim();
          case 1012:
            return mitarbeiter.FK_Heimatort.plz.SecureTrim();
          case 1013:
            return mitarbeiter.FK_Heimatort.ort.SecureTrim();
          case 1014:
            return mitarbeiter.FK_Heimatort.kt.SecureTrim();
          case 1015:
            return mitarbeiter.EMail.SecureTrim();
          case 1016:
            return mitarbeiter.Militaereinteilung.SecureTrim();
          case 1017:
            return mitarbeiter.PersNr2.SecureTrim();
          case 1018:
            return mitarbeiter.PersNr3.SecureTrim();
          default:
            if (1101 <= sNummer && sNummer <= 1900)
            {
              // The hundreds digit selects the address type and the last two digits select the
              // field. For 1203, num = 203 - 3 = 200, so addressType is 2 and feldNummer is 3,
              // which returns the postcode of address type 2.
              int num = sNummer - 1000 - (sNummer - 1000) % 100;
              int addressType = num / 100;
              int feldNummer = (sNummer - 1000) % 100;
              sal_mitarbeiteradressen adressen = this._mitarbeiterAdressen.Data(this.PersKey, addressType);
              if (adressen == null)
                return string.Empty;
              switch (feldNummer)
              {
                case 1:
                  return adressen.strasse.SecureTrim() + " " + adressen.HouseNr.SecureTrim();
                case 2:
                  return adressen.fk_plzort.land.SecureTrim();
                case 3:
                  return adressen.fk_plzort.plz.SecureTrim();
                case 4:
                  return adressen.fk_plzort.ort.SecureTrim();
                case 5:
                  return adressen.fk_plzort.kt.SecureTrim();
                case 6:
                  return adressen.zusatzbezeichnung.SecureTrim();
                case 7:
                  return adressen.telefon1.SecureTrim();
                case 8:
                  return adressen.telefon2.SecureTrim();
              }
            }
            // Codes in this range other than 2002 and 2003 fall through the checks below and end
            // as string.Empty.
            if (2001 <= sNummer && sNummer <= 2999)
            {
              switch (sNummer)
              {
                case 2002:
                  return mitarbeiter.PersNr2.SecureTrim();
                case 2003:
                  return mitarbeiter.PersNr3.SecureTrim();
              }
            }
            if (3001 <= sNummer && sNummer <= 3999)
            {
              // A person without a tax location gets string.Empty for every code from 3001 to
              // 3999.
              if (mitarbeiter.fk_qstort == null)
                return string.Empty;
              switch (sNummer)
              {
                case 3001:
                  return mitarbeiter.fk_qstort.land.SecureTrim();
                case 3002:
                  return mitarbeiter.fk_qstort.plz.SecureTrim();
                case 3003:
                  return mitarbeiter.fk_qstort.ort.SecureTrim();
                case 3004:
                  return mitarbeiter.fk_qstort.kt.SecureTrim();
              }
            }
            return 4001 <= sNummer && sNummer <= 4999 ? this.GetResTFeld(sNummer) : string.Empty;
        }
      }
      else
      {
        sal_xxmitarbeiterstelle stelle = LoerCache.StellenData(this.StellenKey);
        if (stelle == null)
          return string.Empty;
        if (1001 <= sNummer && sNummer <= 1099)
        {
          // The BUR location is looked up for every code in 1001–1099, including codes that never
          // use it.
          BURStelleOrtschaft stelleOrtschaft = BURStelle.GetAktuelleBUROrtschaft(this.StellenKey);
          switch (sNummer)
          {
            case 1001:
              return stelle.FK_Stelle.kuerzel.SecureTrim();
            case 1011:
              if (stelle.FK_Austrittsgrund != null)
                return stelle.FK_Austrittsgrund.bezeichnung0;
              break;
            case 1021:
              // These null-conditional chains return null, not string.Empty, when the position has
              // no current BUR location or that location has no place.
              return stelleOrtschaft?.Ort?.land.SecureTrim();
            case 1022:
              return stelleOrtschaft?.Ort?.plz.SecureTrim();
            case 1023:
              return stelleOrtschaft?.Ort?.ort.SecureTrim();
            case 1024:
              return stelleOrtschaft?.Ort?.kt.SecureTrim();
            case 1025:
              return stelleOrtschaft?.StrasseUndNr;
            case 1026:
              return stelle.ArbeitsortZusatz.SecureTrim();
            case 1031:
              return stelle.Info1.SecureTrim();
            case 1032:
              return stelle.Info2.SecureTrim();
            case 1033:
              return stelle.Info3.SecureTrim();
            case 1034:
              return stelle.Info4.SecureTrim();
            case 1035:
              return stelle.Info5.SecureTrim();
            default:
              return string.Empty;
          }
        }
        else
        {
          if (6001 <= sNummer && sNummer <= 6999)
            return this.GetResTFeld(sNummer, false);
          if (sNummer == 8001)
          {
            // Takes the first distribution row marked as main cost centre (stammkst == 1) for this
            // position in the current run and returns that cost centre's abbreviation. With no
            // such row the code falls through to string.Empty.
            var lohnlauf = Lohnlauf.DataClass();
            foreach (sal_kstverteilung kstverteilung in Queryable.Where<sal_kstverteilung>(new XPQuery<sal_kstverteilung>(XpoDefault.Session), t => t.key.fk_stelle == stelle && t.stammkst == 1 && t.key.fk_lohnlauf == lohnlauf))
              return Kostenstelle.Kuerzel(new int?(kstverteilung.key.fk_kst), lohnlauf.key_Lohnlauf);
          }
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Returns lookup abbreviations or enum descriptions for person codes. Enum-backed codes 1012,
    /// 1013, 3001 and 7101 are cast to their Commons enum and passed to GetDescription. A missing
    /// link or unmatched code gives string.Empty.
    /// </summary>
    public string BrowserT_P(int sNummer)
    {
      sal_mitarbeiter mitarbeiter = LoerCache.MitarbeiterData(this.PersKey);
      if (mitarbeiter != null)
      {
        if (sNummer <= 3001)
        {
          switch (sNummer)
          {
            case 1001:
              if (mitarbeiter.FK_Titel != null)
                return mitarbeiter.FK_Titel.kuerzel.SecureTrim();
              break;
            case 1011:
              if (mitarbeiter.FK_Nationalitaet != null)
                return mitarbeiter.FK_Nationalitaet.kuerzel.SecureTrim();
              break;
            case 1012:
              if (mitarbeiter.FK_Zivilstand.HasValue)
                return GetDescription(((Commons.Zivilstand) mitarbeiter.FK_Zivilstand.Value));
              break;
            case 1013:
              if (mitarbeiter.FK_Konfession.HasValue)
                return GetDescription(((Commons.Konfession) mitarbeiter.FK_Konfession.Value));
              break;
            case 1014:
              if (mitarbeiter.FK_Sprache != null)
                return mitarbeiter.FK_Sprache.kuerzel.SecureTrim();
              break;
            case 1015:
              if (mitarbeiter.fk_muttersprache != null)
                return mitarbeiter.fk_muttersprache.kuerzel.SecureTrim();
              break;
            case 3001:
              if (mitarbeiter.FK_Ausweis.HasValue)
                return GetDescription(((Commons.Certificate) mitarbeiter.FK_Ausweis.Value));
              break;
          }
        }
        else
        {
          switch (sNummer)
          {
            case 7001:
              if (mitarbeiter.fk_verwandtschaftsgrad != null)
                return mitarbeiter.fk_verwandtschaftsgrad.kuerzel.SecureTrim();
              break;
            case 7101:
              if (mitarbeiter.FK_Konfession.HasValue)
                return GetDescription(((Commons.Konfession) mitarbeiter.FK_Konfession.Value));
              break;
            case 7102:
              if (mitarbeiter.FK_Nationalitaet != null)
                return mitarbeiter.FK_Nationalitaet.isocode.SecureTrim();
              break;
          }
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Returns abbreviations of linked position records; code 1102 resolves the net key to its wage
    /// type and returns Loa_Nr. A missing link or unknown code yields string.Empty.
    /// </summary>
    public string BrowserT_S(int sNummer)
    {
      sal_xxmitarbeiterstelle mitarbeiterStelle = LoerCache.StellenData(this.StellenKey);
      if (mitarbeiterStelle != null)
      {
        switch (sNummer)
        {
          case 1001:
            if (mitarbeiterStelle.FK_Stelle != null)
              return mitarbeiterStelle.FK_Stelle.kuerzel.SecureTrim();
            break;
          case 1011:
            if (mitarbeiterStelle.FK_Funktion != null)
              return mitarbeiterStelle.FK_Funktion.kuerzel.SecureTrim();
            break;
          case 1012:
            if (mitarbeiterStelle.FK_Abteilung != null)
              return mitarbeiterStelle.FK_Abteilung.kuerzel.SecureTrim();
            break;
          case 1013:
            if (mitarbeiterStelle.FK_FFunktion != null)
              return mitarbeiterStelle.FK_FFunktion.kuerzel.SecureTrim();
            break;
          case 1101:
            if (mitarbeiterStelle.fk_einstufung != null)
              return mitarbeiterStelle.fk_einstufung.kuerzel.SecureTrim();
            break;
          case 1102:
            if (mitarbeiterStelle.nettoschluessel.HasValue)
            {
              sal_lohnarten salLohnarten = Lohnart.Data(mitarbeiterStelle.nettoschluessel);
              if (salLohnarten != null)
                return salLohnarten.Loa_Nr.SecureTrim();
              break;
            }
            break;
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// A missing salary counts as 0.
    /// </summary>
    private double StellenJahreslohn()
    {
      return LoerCache.StellenData(this.StellenKey).Jahreslohn.GetValueOrDefault();
    }

    /// <summary>
    /// 4001–4500 read numeric person reserve fields. 4501–5000 are shifted down by 500 to read the
    /// Vorkomma part of the same field, so 4512 calls GetResHFeld(4012). Any other code returns 0.
    /// </summary>
    public double TransN_P(int sNummer)
    {
      double num = 0.0;
      if (4000 < sNummer && sNummer <= 4500)
        num = this.GetResNFeld(sNummer);
      else if (4500 < sNummer && sNummer <= 5000)
        num = this.GetResHFeld(sNummer - 500);
      return num;
    }

    public double TransN_S(int sNummer)
    {
      double num = 0.0;
      // 5001–6000 go to GetDFeld. 6001–6500 read numeric position reserve fields, and 6501–7000
      // read the Vorkomma part, shifted down by 500 so that 6512 reads field 6012.
      if (5000 < sNummer && sNummer <= 6000)
        num = this.GetDFeld(sNummer, false);
      else if (6000 < sNummer && sNummer <= 6500)
        num = this.GetResNFeld(sNummer, false);
      else if (6500 < sNummer && sNummer <= 7000)
        num = this.GetResHFeld(sNummer - 500, false);
      else if (sNummer == 5101)
      {
        sal_xxmitarbeiterstelle mitarbeiterStelle = LoerCache.StellenData(this.StellenKey);
        if (this._optionen.keinegehaltstabelle.GetValueOrDefault() == 1)
          num = this.StellenJahreslohn();
        else if (mitarbeiterStelle.fk_einstufung != null)
          num = mitarbeiterStelle.fk_einstufung.jahreslohn;
      }
      else if (sNummer == 8001)
      {
        // Returns the percentage of the first main-cost-centre row for the current run and this
        // position. The run and position keys are formatted into the criteria string. With no
        // matching row the result stays 0.
        XPCollection xpCollection = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof (sal_kstverteilung)));
        xpCollection.Criteria = CriteriaOperator.Parse(string.Format("stammkst == 1 && key.fk_lohnlauf.key_Lohnlauf == {0} && key.fk_stelle.Key_MaStelle == {1}", Lohnlauf.AktuellerKey, this.StellenKey));
        foreach (object obj in xpCollection)
          return ((sal_kstverteilung) obj).prozent;
      }
      else if (sNummer == 1011)
        num = LoerCache.StellenData(this.StellenKey).Stelle_Pensum.GetValueOrDefault();
      return num;
    }

    /// <summary>
    /// Passes the code to LoerCache.FZus and returns its value unchanged.
    /// </summary>
    public double GetFirmaZusatzfeld(int iCode)
    {
      return LoerCache.FZus(iCode);
    }

    /// <summary>
    /// Counts the person's children born between the first day of the settlement month `bis` years
    /// back and the last day of the settlement month `von` years back, both ends inclusive. With
    /// settlement month 6 of year Y, von=16 and bis=25, this covers births from day 1 of month 6 in
    /// Y-25 through day 30 of month 6 in Y-16.
    /// </summary>
    public double AnzKinderVon(int von, int bis)
    {
      double anzKinder = 0.0;
      int tage = 31;
      DateTime datum = Lohnlauf.Abrechnungsdatum;
      DateTime abrDt = Lohnlauf.Abrechnungsdatum;
      DateTime dtBis = new DateTime(abrDt.Year - bis, abrDt.Month, 1);
      // For February the day count is taken from year Y-von, so a leap year there puts dtVon on
      // day 29. Months 4, 6, 9 and 11 end on day 30 and all others on day 31.
      if (Lohnlauf.Abrechnungsdatum.Month == 2)
      {
        datum = new DateTime(Lohnlauf.Abrechnungsdatum.Year - von, Lohnlauf.Abrechnungsdatum.Month, 1);
        tage = DateTime.DaysInMonth(datum.Year, 2);
      }
      else if (abrDt.Month == 4 || abrDt.Month == 6 || (abrDt.Month == 9 || abrDt.Month == 11))
        tage = 30;
      DateTime dtVon = new DateTime(abrDt.Year - von, abrDt.Month, tage);
      // Children are matched against the person record returned by LoerCache.MitarbeiterData for
      // the current PersKey.
      foreach (sal_mitarbeiterkinder mitarbeiterkinder in Queryable.Where<sal_mitarbeiterkinder>(new XPQuery<sal_mitarbeiterkinder>(XpoDefault.Session), t => t.key.fk_mitarbeiter == LoerCache.MitarbeiterData(this.PersKey)))
      {
        datum = mitarbeiterkinder.gebdatum;
        DateTime gebDt = datum;
        if (gebDt >= dtBis && gebDt <= dtVon)
          ++anzKinder;
      }
      return anzKinder;
    }

  }
}
