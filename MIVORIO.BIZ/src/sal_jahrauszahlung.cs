/*
 * Maps one database row to a DevExpress XPO persistent object keyed by key_zahlung, with integer
 * references, bank and address strings, amounts, dates, status integers and user/time stamps.
 * Every property pairs a private backing field with a getter, and a setter that routes through
 * SetPropertyValue so the owning Session records each change and a later commit writes it. No
 * member computes or validates anything. Most string getters pass the stored value through
 * SecureTrim, while setters store exactly what they receive. An instance belongs to the Session
 * given at construction, or to the static default session.
 */
using System;
using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
  /// <summary>
  /// XPLiteObject is the XPO base class without optimistic locking and deferred deletion, so no
  /// version field detects concurrent edits of the same row, and deleting an object removes its row
  /// directly.
  /// </summary>
  public class sal_jahrauszahlung : XPLiteObject
  {
    /// <summary>
    /// Backing field of the primary key. [Key] is used without AutoGenerate, so XPO creates no
    /// value and a new object holds 0 until the caller assigns one. New objects must get distinct
    /// keys before they are saved.
    /// </summary>
    private int fkey_zahlung;
    [Key]
    public int key_zahlung
    {
      get { return fkey_zahlung; }
      // The string passed to SetPropertyValue must match the property name exactly, because XPO
      // uses it to raise the change notification and mark the member as modified. Renaming a
      // property without updating its string breaks change tracking for it; every setter below
      // follows the same pattern.
      set { SetPropertyValue <int>("key_zahlung", ref fkey_zahlung, value); }
    }
    /// <summary>
    /// Company, run and employee references are plain integer columns, not associations to other
    /// persistent objects, so reading them loads nothing and this class never checks that the
    /// referenced rows exist. fk_firma is nullable, while fk_lohnlauf and fk_mitarbeiter read 0 on
    /// a new object until set.
    /// </summary>
    private int? ffk_firma;
    public int? fk_firma
    {
      get { return ffk_firma; }
      set { SetPropertyValue <int?>("fk_firma", ref ffk_firma, value); }
    }
    private int ffk_lohnlauf;
    public int fk_lohnlauf
    {
      get { return ffk_lohnlauf; }
      set { SetPropertyValue <int>("fk_lohnlauf", ref ffk_lohnlauf, value); }
    }
    private int ffk_mitarbeiter;
    public int fk_mitarbeiter
    {
      get { return ffk_mitarbeiter; }
      set { SetPropertyValue <int>("fk_mitarbeiter", ref ffk_mitarbeiter, value); }
    }
    /// <summary>
    /// Non-nullable int, so a new object reads 0 here and cannot distinguish "not set" from an
    /// explicit 0.
    /// </summary>
    private int fauszahlungsprioritaet;
    public int auszahlungsprioritaet
    {
      get { return fauszahlungsprioritaet; }
      set { SetPropertyValue <int>("auszahlungsprioritaet", ref fauszahlungsprioritaet, value); }
    }
    /// <summary>
    /// auszahlungstyp, dtaart, gutschriftsanzeige and auszahlungsart are nullable ints with no
    /// range check here. Null is a state separate from 0, so readers must handle both.
    /// </summary>
    private int? fauszahlungstyp;
    public int? auszahlungstyp
    {
      get { return fauszahlungstyp; }
      set { SetPropertyValue <int?>("auszahlungstyp", ref fauszahlungstyp, value); }
    }
    private int? fdtaart;
    public int? dtaart
    {
      get { return fdtaart; }
      set { SetPropertyValue <int?>("dtaart", ref fdtaart, value); }
    }
    private int? fgutschriftsanzeige;
    public int? gutschriftsanzeige
    {
      get { return fgutschriftsanzeige; }
      set { SetPropertyValue <int?>("gutschriftsanzeige", ref fgutschriftsanzeige, value); }
    }
    private string fkontonr;
    public string kontonr
    {
      // The getter passes the stored string through SecureTrim, but the setter stores the raw
      // value, and SetPropertyValue compares new values against that raw field. Example: if the
      // field holds "12 " and "12" is assigned, the two differ and the object becomes modified,
      // even when the getter already returned text equal to "12".
      get { return fkontonr.SecureTrim(); }
      set { SetPropertyValue <string>("kontonr", ref fkontonr, value); }
    }
    private string fclearingnr;
    public string clearingnr
    {
      get { return fclearingnr.SecureTrim(); }
      set { SetPropertyValue <string>("clearingnr", ref fclearingnr, value); }
    }
    private string fbankname;
    public string bankname
    {
      get { return fbankname.SecureTrim(); }
      set { SetPropertyValue <string>("bankname", ref fbankname, value); }
    }
    private string fbankort;
    public string bankort
    {
      get { return fbankort.SecureTrim(); }
      set { SetPropertyValue <string>("bankort", ref fbankort, value); }
    }
    private string fbankplz;
    public string bankplz
    {
      get { return fbankplz.SecureTrim(); }
      set { SetPropertyValue <string>("bankplz", ref fbankplz, value); }
    }
    /// <summary>
    /// betrag and fixbetrag are stored independently; this class derives neither of them from the
    /// other, nor from Kurs, Einheit or the CHF fields. Code that changes one must keep the related
    /// ones consistent itself.
    /// </summary>
    private double? fbetrag;
    public double? betrag
    {
      get { return fbetrag; }
      set { SetPropertyValue <double?>("betrag", ref fbetrag, value); }
    }
    private int? fauszahlungsart;
    public int? auszahlungsart
    {
      get { return fauszahlungsart; }
      set { SetPropertyValue <int?>("auszahlungsart", ref fauszahlungsart, value); }
    }
    private double? ffixbetrag;
    public double? fixbetrag
    {
      get { return ffixbetrag; }
      set { SetPropertyValue <double?>("fixbetrag", ref ffixbetrag, value); }
    }
    /// <summary>
    /// vondatum and bisdatum are independent nullable dates; nothing here requires either to be set
    /// or vondatum to come before bisdatum.
    /// </summary>
    private DateTime? fvondatum;
    public DateTime? vondatum
    {
      get { return fvondatum; }
      set { SetPropertyValue <DateTime?>("vondatum", ref fvondatum, value); }
    }
    private DateTime? fbisdatum;
    public DateTime? bisdatum
    {
      get { return fbisdatum; }
      set { SetPropertyValue <DateTime?>("bisdatum", ref fbisdatum, value); }
    }
    private int? ffirma_auszahlungstyp;
    public int? firma_auszahlungstyp
    {
      get { return ffirma_auszahlungstyp; }
      set { SetPropertyValue <int?>("firma_auszahlungstyp", ref ffirma_auszahlungstyp, value); }
    }
    /// <summary>
    /// Company bank and address data are columns of this row, not values reached through fk_firma.
    /// Reading them needs no other object, and they change only when assigned on this object.
    /// </summary>
    private string ffirma_kontonr;
    public string firma_kontonr
    {
      get { return ffirma_kontonr.SecureTrim(); }
      set { SetPropertyValue <string>("firma_kontonr", ref ffirma_kontonr, value); }
    }
    private string ffirma_clearingnr;
    public string firma_clearingnr
    {
      get { return ffirma_clearingnr.SecureTrim(); }
      set { SetPropertyValue <string>("firma_clearingnr", ref ffirma_clearingnr, value); }
    }
    private string ffirma_bankname;
    public string firma_bankname
    {
      get { return ffirma_bankname.SecureTrim(); }
      set { SetPropertyValue <string>("firma_bankname", ref ffirma_bankname, value); }
    }
    private string ffirma_waehrung1;
    public string firma_waehrung1
    {
      get { return ffirma_waehrung1.SecureTrim(); }
      set { SetPropertyValue <string>("firma_waehrung1", ref ffirma_waehrung1, value); }
    }
    private string ffirma_waehrung2;
    public string firma_waehrung2
    {
      get { return ffirma_waehrung2.SecureTrim(); }
      set { SetPropertyValue <string>("firma_waehrung2", ref ffirma_waehrung2, value); }
    }
    private string ffirma_waehrung3;
    public string firma_waehrung3
    {
      get { return ffirma_waehrung3.SecureTrim(); }
      set { SetPropertyValue <string>("firma_waehrung3", ref ffirma_waehrung3, value); }
    }
    private string ffirma_waehrung4;
    public string firma_waehrung4
    {
      get { return ffirma_waehrung4.SecureTrim(); }
      set { SetPropertyValue <string>("firma_waehrung4", ref ffirma_waehrung4, value); }
    }
    private string ffirma_kurzwaehrung;
    public string firma_kurzwaehrung
    {
      get { return ffirma_kurzwaehrung.SecureTrim(); }
      set { SetPropertyValue <string>("firma_kurzwaehrung", ref ffirma_kurzwaehrung, value); }
    }
    private string ffirma_bezeichnung;
    public string firma_bezeichnung
    {
      get { return ffirma_bezeichnung.SecureTrim(); }
      set { SetPropertyValue <string>("firma_bezeichnung", ref ffirma_bezeichnung, value); }
    }
    private string ffirma_strasse;
    public string firma_strasse
    {
      get { return ffirma_strasse.SecureTrim(); }
      set { SetPropertyValue <string>("firma_strasse", ref ffirma_strasse, value); }
    }
    private string ffirma_plz;
    public string firma_plz
    {
      get { return ffirma_plz.SecureTrim(); }
      set { SetPropertyValue <string>("firma_plz", ref ffirma_plz, value); }
    }
    private string ffirma_ort;
    public string firma_ort
    {
      get { return ffirma_ort.SecureTrim(); }
      set { SetPropertyValue <string>("firma_ort", ref ffirma_ort, value); }
    }
    private int? fbeguenstigter;
    public int? beguenstigter
    {
      get { return fbeguenstigter; }
      set { SetPropertyValue <int?>("beguenstigter", ref fbeguenstigter, value); }
    }
    private string fbeguenstigter_anrede1;
    public string beguenstigter_anrede1
    {
      get { return fbeguenstigter_anrede1.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_anrede1", ref fbeguenstigter_anrede1, value); }
    }
    private string fbeguenstigter_anrede2;
    public string beguenstigter_anrede2
    {
      get { return fbeguenstigter_anrede2.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_anrede2", ref fbeguenstigter_anrede2, value); }
    }
    private string fbeguenstigter_anrede3;
    public string beguenstigter_anrede3
    {
      get { return fbeguenstigter_anrede3.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_anrede3", ref fbeguenstigter_anrede3, value); }
    }
    private string fbeguenstigter_anrede4;
    public string beguenstigter_anrede4
    {
      get { return fbeguenstigter_anrede4.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_anrede4", ref fbeguenstigter_anrede4, value); }
    }
    private string fbeguenstigter_name;
    public string beguenstigter_name
    {
      get { return fbeguenstigter_name.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_name", ref fbeguenstigter_name, value); }
    }
    private string fbeguenstigter_vorname;
    public string beguenstigter_vorname
    {
      get { return fbeguenstigter_vorname.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_vorname", ref fbeguenstigter_vorname, value); }
    }
    private string fbeguenstigter_zusatz;
    public string beguenstigter_zusatz
    {
      get { return fbeguenstigter_zusatz.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_zusatz", ref fbeguenstigter_zusatz, value); }
    }
    private string fbeguenstigter_strasse;
    public string beguenstigter_strasse
    {
      get { return fbeguenstigter_strasse.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_strasse", ref fbeguenstigter_strasse, value); }
    }
    /// <summary>
    /// Unlike its neighbours, this getter returns the stored value without SecureTrim, so
    /// surrounding whitespace or null comes back exactly as stored.
    /// </summary>
    private string _beguenstigter_houseNr;
    public string beguenstigter_houseNr
    {
      get { return _beguenstigter_houseNr; }
      set { SetPropertyValue<string>("beguenstigter_houseNr", ref _beguenstigter_houseNr, value); }
    }
    private string fbeguenstigter_dtatext;
    public string beguenstigter_dtatext
    {
      get { return fbeguenstigter_dtatext.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_dtatext", ref fbeguenstigter_dtatext, value); }
    }
    private string fbeguenstigter_plz;
    public string beguenstigter_plz
    {
      get { return fbeguenstigter_plz.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_plz", ref fbeguenstigter_plz, value); }
    }
    private string fbeguenstigter_ort;
    public string beguenstigter_ort
    {
      get { return fbeguenstigter_ort.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_ort", ref fbeguenstigter_ort, value); }
    }
    private string fbeguenstigter_land;
    public string beguenstigter_land
    {
      get { return fbeguenstigter_land.SecureTrim(); }
      set { SetPropertyValue <string>("beguenstigter_land", ref fbeguenstigter_land, value); }
    }
    /// <summary>
    /// bezahlt is a non-nullable int that reads 0 on a new object. This class does not tie it to
    /// zahlungsdatum or zahlungs_status, which are nullable and set separately.
    /// </summary>
    private int fbezahlt;
    public int bezahlt
    {
      get { return fbezahlt; }
      set { SetPropertyValue <int>("bezahlt", ref fbezahlt, value); }
    }
    private DateTime? fzahlungsdatum;
    public DateTime? zahlungsdatum
    {
      get { return fzahlungsdatum; }
      set { SetPropertyValue <DateTime?>("zahlungsdatum", ref fzahlungsdatum, value); }
    }
    private string fmitarbeiter_name;
    public string mitarbeiter_name
    {
      get { return fmitarbeiter_name.SecureTrim(); }
      set { SetPropertyValue <string>("mitarbeiter_name", ref fmitarbeiter_name, value); }
    }
    private string fmitarbeiter_vorname;
    public string mitarbeiter_vorname
    {
      get { return fmitarbeiter_vorname.SecureTrim(); }
      set { SetPropertyValue <string>("mitarbeiter_vorname", ref fmitarbeiter_vorname, value); }
    }
    private string fmitarbeiter_strasse;
    public string mitarbeiter_strasse
    {
      get { return fmitarbeiter_strasse.SecureTrim(); }
      set { SetPropertyValue <string>("mitarbeiter_strasse", ref fmitarbeiter_strasse, value); }
    }
    /// <summary>
    /// Like beguenstigter_houseNr, this getter returns the value as stored, without SecureTrim.
    /// </summary>
    private string _mitarbeiter_houseNr;
    public string mitarbeiter_houseNr
    {
      get { return _mitarbeiter_houseNr; }
      set { SetPropertyValue<string>("mitarbeiter_houseNr", ref _mitarbeiter_houseNr, value); }
    }
    private string fmitarbeiter_plz;
    public string mitarbeiter_plz
    {
      get { return fmitarbeiter_plz.SecureTrim(); }
      set { SetPropertyValue <string>("mitarbeiter_plz", ref fmitarbeiter_plz, value); }
    }
    private string fmitarbeiter_ort;
    public string mitarbeiter_ort
    {
      get { return fmitarbeiter_ort.SecureTrim(); }
      set { SetPropertyValue <string>("mitarbeiter_ort", ref fmitarbeiter_ort, value); }
    }
    private string fmitarbeiter_land;
    public string mitarbeiter_land
    {
      get { return fmitarbeiter_land.SecureTrim(); }
      set { SetPropertyValue <string>("mitarbeiter_land", ref fmitarbeiter_land, value); }
    }
    private string fmitarbeiter_persnr;
    public string mitarbeiter_persnr
    {
      get { return fmitarbeiter_persnr.SecureTrim(); }
      set { SetPropertyValue <string>("mitarbeiter_persnr", ref fmitarbeiter_persnr, value); }
    }
    /// <summary>
    /// firma_prioritaet and firma_prioritaetfirma are two separate nullable ints; assigning one
    /// does not touch the other.
    /// </summary>
    private int? ffirma_prioritaet;
    public int? firma_prioritaet
    {
      get { return ffirma_prioritaet; }
      set { SetPropertyValue <int?>("firma_prioritaet", ref ffirma_prioritaet, value); }
    }
    /// <summary>
    /// auszahlungs_nr is a non-nullable int that XPO does not generate. It stays 0 until assigned,
    /// and nothing here keeps it unique.
    /// </summary>
    private int fauszahlungs_nr;
    public int auszahlungs_nr
    {
      get { return fauszahlungs_nr; }
      set { SetPropertyValue <int>("auszahlungs_nr", ref fauszahlungs_nr, value); }
    }
    /// <summary>
    /// mod_user is not stamped automatically, because the class has no saving hook. It holds only
    /// what calling code assigns.
    /// </summary>
    private string fmod_user;
    public string mod_user
    {
      get { return fmod_user.SecureTrim(); }
      set { SetPropertyValue <string>("mod_user", ref fmod_user, value); }
    }
    /// <summary>
    /// valutadatum and unterschriftsdatum are stored as given, with no check between them or
    /// against zahlungsdatum.
    /// </summary>
    private DateTime? fvalutadatum;
    public DateTime? valutadatum
    {
      get { return fvalutadatum; }
      set { SetPropertyValue <DateTime?>("valutadatum", ref fvalutadatum, value); }
    }
    private DateTime? funterschriftsdatum;
    public DateTime? unterschriftsdatum
    {
      get { return funterschriftsdatum; }
      set { SetPropertyValue <DateTime?>("unterschriftsdatum", ref funterschriftsdatum, value); }
    }
    private int? ffirma_prioritaetfirma;
    public int? firma_prioritaetfirma
    {
      get { return ffirma_prioritaetfirma; }
      set { SetPropertyValue <int?>("firma_prioritaetfirma", ref ffirma_prioritaetfirma, value); }
    }
    private int? fzahlungs_status;
    public int? zahlungs_status
    {
      get { return fzahlungs_status; }
      set { SetPropertyValue <int?>("zahlungs_status", ref fzahlungs_status, value); }
    }
    /// <summary>
    /// Each workflow step is recorded as a user string and a nullable timestamp in two separate
    /// properties. The class neither sets a pair together nor enforces any order between the steps,
    /// so callers must fill both halves and keep the sequence themselves.
    /// </summary>
    private string faufbereitet_von;
    public string aufbereitet_von
    {
      get { return faufbereitet_von.SecureTrim(); }
      set { SetPropertyValue <string>("aufbereitet_von", ref faufbereitet_von, value); }
    }
    private DateTime? faufbereitet_am;
    public DateTime? aufbereitet_am
    {
      get { return faufbereitet_am; }
      set { SetPropertyValue <DateTime?>("aufbereitet_am", ref faufbereitet_am, value); }
    }
    private string fvorbereitet_von;
    public string vorbereitet_von
    {
      get { return fvorbereitet_von.SecureTrim(); }
      set { SetPropertyValue <string>("vorbereitet_von", ref fvorbereitet_von, value); }
    }
    private DateTime? fvorbereitet_am;
    public DateTime? vorbereitet_am
    {
      get { return fvorbereitet_am; }
      set { SetPropertyValue <DateTime?>("vorbereitet_am", ref fvorbereitet_am, value); }
    }
    private string fausgefuehrt_von;
    public string ausgefuehrt_von
    {
      get { return fausgefuehrt_von.SecureTrim(); }
      set { SetPropertyValue <string>("ausgefuehrt_von", ref fausgefuehrt_von, value); }
    }
    private DateTime? fausgefuehrt_am;
    public DateTime? ausgefuehrt_am
    {
      get { return fausgefuehrt_am; }
      set { SetPropertyValue <DateTime?>("ausgefuehrt_am", ref fausgefuehrt_am, value); }
    }
    private string ffixiert_von;
    public string fixiert_von
    {
      get { return ffixiert_von.SecureTrim(); }
      set { SetPropertyValue <string>("fixiert_von", ref ffixiert_von, value); }
    }
    private DateTime? ffixiert_am;
    public DateTime? fixiert_am
    {
      get { return ffixiert_am; }
      set { SetPropertyValue <DateTime?>("fixiert_am", ref ffixiert_am, value); }
    }
    /// <summary>
    /// fixier_status, fixier_bemerkung and fixier_keyold are plain values. fixier_keyold is an int,
    /// not a reference, so no other object is loaded or checked through it.
    /// </summary>
    private int? ffixier_status;
    public int? fixier_status
    {
      get { return ffixier_status; }
      set { SetPropertyValue <int?>("fixier_status", ref ffixier_status, value); }
    }
    private string ffixier_bemerkung;
    public string fixier_bemerkung
    {
      get { return ffixier_bemerkung.SecureTrim(); }
      set { SetPropertyValue <string>("fixier_bemerkung", ref ffixier_bemerkung, value); }
    }
    private int? ffixier_keyold;
    public int? fixier_keyold
    {
      get { return ffixier_keyold; }
      set { SetPropertyValue <int?>("fixier_keyold", ref ffixier_keyold, value); }
    }
    private int? ffirma_fibukonto;
    public int? firma_fibukonto
    {
      get { return ffirma_fibukonto; }
      set { SetPropertyValue <int?>("firma_fibukonto", ref ffirma_fibukonto, value); }
    }
    /// <summary>
    /// error_warning_nr, error_locked and markiert are nullable ints. Code reading them has to
    /// handle null, 0 and any other value as distinct cases.
    /// </summary>
    private int? ferror_warning_nr;
    public int? error_warning_nr
    {
      get { return ferror_warning_nr; }
      set { SetPropertyValue <int?>("error_warning_nr", ref ferror_warning_nr, value); }
    }
    private int? ferror_locked;
    public int? error_locked
    {
      get { return ferror_locked; }
      set { SetPropertyValue <int?>("error_locked", ref ferror_locked, value); }
    }
    private int? fmarkiert;
    public int? markiert
    {
      get { return fmarkiert; }
      set { SetPropertyValue <int?>("markiert", ref fmarkiert, value); }
    }
    private string ffirma_bankort;
    public string firma_bankort
    {
      get { return ffirma_bankort.SecureTrim(); }
      set { SetPropertyValue <string>("firma_bankort", ref ffirma_bankort, value); }
    }
    private string ffirma_bankplz;
    public string firma_bankplz
    {
      get { return ffirma_bankplz.SecureTrim(); }
      set { SetPropertyValue <string>("firma_bankplz", ref ffirma_bankplz, value); }
    }
    private string fbankstrasse;
    public string bankstrasse
    {
      get { return fbankstrasse.SecureTrim(); }
      set { SetPropertyValue <string>("bankstrasse", ref fbankstrasse, value); }
    }
    private string ffirma_bankstrasse;
    public string firma_bankstrasse
    {
      get { return ffirma_bankstrasse.SecureTrim(); }
      set { SetPropertyValue <string>("firma_bankstrasse", ref ffirma_bankstrasse, value); }
    }
    private int? fIban;
    public int? Iban
    {
      get { return fIban; }
      set { SetPropertyValue <int?>("Iban", ref fIban, value); }
    }
    private string fezagtaxkonto;
    public string ezagtaxkonto
    {
      get { return fezagtaxkonto.SecureTrim(); }
      set { SetPropertyValue <string>("ezagtaxkonto", ref fezagtaxkonto, value); }
    }
    private string fezaglastkonto;
    public string ezaglastkonto
    {
      get { return fezaglastkonto.SecureTrim(); }
      set { SetPropertyValue <string>("ezaglastkonto", ref fezaglastkonto, value); }
    }
    private int? fezagsanr;
    public int? ezagsanr
    {
      get { return fezagsanr; }
      set { SetPropertyValue <int?>("ezagsanr", ref fezagsanr, value); }
    }
    /// <summary>
    /// Both SWIFT strings are read through SecureTrim like the other bank strings; nothing here
    /// checks their format.
    /// </summary>
    private string fmabank_swift;
    public string mabank_swift
    {
      get { return fmabank_swift.SecureTrim(); }
      set { SetPropertyValue <string>("mabank_swift", ref fmabank_swift, value); }
    }
    private string ffirmabank_swift;
    public string firmabank_swift
    {
      get { return ffirmabank_swift.SecureTrim(); }
      set { SetPropertyValue <string>("firmabank_swift", ref ffirmabank_swift, value); }
    }
    /// <summary>
    /// Einheit, Kurs, CHFBetrag and CHFFixBetrag each hold whatever was assigned. No conversion
    /// between betrag and CHFBetrag, or between fixbetrag and CHFFixBetrag, happens in this class.
    /// </summary>
    private double? fEinheit;
    public double? Einheit
    {
      get { return fEinheit; }
      set { SetPropertyValue <double?>("Einheit", ref fEinheit, value); }
    }
    private double? fKurs;
    public double? Kurs
    {
      get { return fKurs; }
      set { SetPropertyValue <double?>("Kurs", ref fKurs, value); }
    }
    private double? fCHFBetrag;
    public double? CHFBetrag
    {
      get { return fCHFBetrag; }
      set { SetPropertyValue <double?>("CHFBetrag", ref fCHFBetrag, value); }
    }
    private double? fCHFFixBetrag;
    public double? CHFFixBetrag
    {
      get { return fCHFFixBetrag; }
      set { SetPropertyValue <double?>("CHFFixBetrag", ref fCHFFixBetrag, value); }
    }
    /// <summary>
    /// Errors is persisted like any other column; no member of this class writes to it.
    /// </summary>
    private string ferrors;
    public string Errors
    {
      get { return ferrors.SecureTrim(); }
      set { SetPropertyValue <string>("Errors", ref ferrors, value); }
    }
    /// <summary>
    /// The QR reference of the payout account, written into the payment file as its creditor
    /// reference.
    /// </summary>
    private string fqrreferencenr;
    public string qrreferencenr
    {
      get { return fqrreferencenr.SecureTrim(); }
      set { SetPropertyValue <string>("qrreferencenr", ref fqrreferencenr, value); }
    }

    /// <summary>
    /// XPO uses this Session constructor when it materializes loaded rows. Code creating new rows
    /// should pass the Session or UnitOfWork that is meant to commit them.
    /// </summary>
    public sal_jahrauszahlung(Session session) : base(session) { }
    /// <summary>
    /// Binds the object to the static Session.DefaultSession, so only that session saves it. A
    /// commit on another Session or UnitOfWork does not include this object.
    /// </summary>
    public sal_jahrauszahlung() : base(Session.DefaultSession) { }
    /// <summary>
    /// XPO calls AfterConstruction only for objects created in code, not for rows loaded from the
    /// database. Because this override only calls the base, new objects start with field defaults:
    /// null for nullable members and 0 for plain ints.
    /// </summary>
    public override void AfterConstruction() => base.AfterConstruction();
  }
}
