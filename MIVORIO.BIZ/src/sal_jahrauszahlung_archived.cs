/*
 * Keeps a frozen copy of one payout record as its own persistent XPO row, with one backing field
 * and one property per column. The constructor that takes a session and a sal_jahrauszahlung reads
 * each value through the source's properties and writes it through this class's setters, so every
 * value enters by way of SetPropertyValue. Text columns are read back through SecureTrim, except
 * the two house-number columns. Numbers, dates and amounts come back exactly as stored. XPO uses
 * the session-only constructor when it loads rows, and the parameterless one binds the object to
 * the default session.
 */
using System;
using Commons;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ {
    /// <summary>
    /// Persisted archive row for one payout. It derives from XPLiteObject, so the table gets no
    /// extra object-id or optimistic-locking columns, and the row is identified only by
    /// key_zahlung. Nothing in this class saves the row; whoever builds it must commit the session
    /// it was created in.
    /// </summary>
    public class sal_jahrauszahlung_archived : XPLiteObject {
        // Fields...
        int fkey_zahlung;
        /// <summary>
        /// The backing types decide which columns can hold NULL. ffk_firma is nullable, while
        /// ffk_lohnlauf, ffk_mitarbeiter and fauszahlungsprioritaet are plain ints that start at 0
        /// on a new object, so a 0 read from them cannot be told apart from a value that was never
        /// set.
        /// </summary>
        int? ffk_firma;
        int ffk_lohnlauf;
        int ffk_mitarbeiter;
        int fauszahlungsprioritaet;
        int? fauszahlungstyp;
        int? fdtaart;
        int? fgutschriftsanzeige;
        /// <summary>
        /// Every string field starts as null on a new object and stays null unless a setter stores
        /// text; what a getter then returns for null is up to SecureTrim.
        /// </summary>
        string fkontonr;
        string fclearingnr;
        string fbankname;
        string fbankort;
        string fbankplz;
        /// <summary>
        /// Money fields are nullable doubles, so null and 0 stay distinct: a payout archived with
        /// betrag null reads back as null, not as 0.0.
        /// </summary>
        double? fbetrag;
        int? fauszahlungsart;
        double? ffixbetrag;
        DateTime? fvondatum;
        DateTime? fbisdatum;
        int? ffirma_auszahlungstyp;
        string ffirma_kontonr;
        string ffirma_clearingnr;
        string ffirma_bankname;
        string ffirma_waehrung1;
        string ffirma_waehrung2;
        string ffirma_waehrung3;
        string ffirma_waehrung4;
        string ffirma_kurzwaehrung;
        string ffirma_bezeichnung;
        string ffirma_strasse;
        string ffirma_plz;
        string ffirma_ort;
        int? fbeguenstigter;
        string fbeguenstigter_anrede1;
        string fbeguenstigter_anrede2;
        string fbeguenstigter_anrede3;
        string fbeguenstigter_anrede4;
        string fbeguenstigter_name;
        string fbeguenstigter_vorname;
        string fbeguenstigter_zusatz;
        string fbeguenstigter_strasse;
        /// <summary>
        /// This field and _mitarbeiter_houseNr are the only backing fields named with an
        /// underscore, and they are also the only string fields whose getters skip SecureTrim.
        /// </summary>
        string _beguenstigter_houseNr;
        string fbeguenstigter_dtatext;
        string fbeguenstigter_plz;
        string fbeguenstigter_ort;
        /// <summary>
        /// Plain int, so like the other non-nullable fields it reads 0 until the constructor copies
        /// the source value.
        /// </summary>
        int fbezahlt;
        DateTime? fzahlungsdatum;
        string fmitarbeiter_name;
        string fmitarbeiter_vorname;
        string fmitarbeiter_strasse;
        string _mitarbeiter_houseNr;
        string fmitarbeiter_plz;
        string fmitarbeiter_ort;
        string fmitarbeiter_land;
        string fmitarbeiter_persnr;
        int? ffirma_prioritaet;
        /// <summary>
        /// Also non-nullable; the source's number is copied as is, and nothing in this class checks
        /// it against other archived rows.
        /// </summary>
        int fauszahlungs_nr;
        string fmod_user;
        DateTime? fvalutadatum;
        DateTime? funterschriftsdatum;
        int? ffirma_prioritaetfirma;
        int? fzahlungs_status;
        string faufbereitet_von;
        DateTime? faufbereitet_am;
        string fvorbereitet_von;
        DateTime? fvorbereitet_am;
        string fausgefuehrt_von;
        DateTime? fausgefuehrt_am;
        string ffixiert_von;
        DateTime? ffixiert_am;
        int? ffixier_status;
        string ffixier_bemerkung;
        int? ffixier_keyold;
        int? ffirma_fibukonto;
        int? ferror_warning_nr;
        int? ferror_locked;
        int? fmarkiert;
        string ffirma_bankort;
        string ffirma_bankplz;
        string fbankstrasse;
        string ffirma_bankstrasse;
        /// <summary>
        /// This field holds a nullable integer rather than text, and the constructor copies it
        /// through as a number.
        /// </summary>
        int? fIban;
        string fezagtaxkonto;
        string fezaglastkonto;
        int? fezagsanr;
        string fmabank_swift;
        string ffirmabank_swift;
        /// <summary>
        /// Einheit, Kurs and the two CHF amounts are binary floating-point values like betrag, so a
        /// figure such as 0.1 is stored as the nearest double rather than as an exact decimal.
        /// </summary>
        double? fEinheit;
        double? fKurs;
        double? fCHFBetrag;
        double? fCHFFixBetrag;
        /// <summary>
        /// Backs the Errors property; the name passed to SetPropertyValue is Errors, matching the
        /// property rather than the field.
        /// </summary>
        string ferrors;
        /// <summary>
        /// The key has no auto-generation, so the archive keeps the live payout's own key instead
        /// of drawing a new one. As a result, archiving the same payout twice into this table
        /// collides on the key. Each archive row can also be traced back to its source by this
        /// value alone.
        /// </summary>
        [Key]
        public int key_zahlung {
            // Returns the raw field with no trimming or conversion; a new object reads 0 here
            // until the copy constructor assigns the source key.
            get { return fkey_zahlung; }
            // SetPropertyValue stores the value in the ref field and raises change notification
            // under the given name, which has to match the property name. It skips the assignment
            // when the new value equals the current one, so copying a key of 0 into a fresh object
            // raises no change.
            set { SetPropertyValue("key_zahlung", ref fkey_zahlung, value); }
        }
        public int? fk_firma {
            get { return ffk_firma; }
            // fk_firma may be null, unlike fk_lohnlauf and fk_mitarbeiter below, so code that
            // reads an archived row has to handle a missing company link.
            set { SetPropertyValue("fk_firma", ref ffk_firma, value); }
        }
        public int fk_lohnlauf {
            get { return ffk_lohnlauf; }
            set { SetPropertyValue("fk_lohnlauf", ref ffk_lohnlauf, value); }
        }
        public int fk_mitarbeiter {
            get { return ffk_mitarbeiter; }
            set { SetPropertyValue("fk_mitarbeiter", ref ffk_mitarbeiter, value); }
        }
        public int auszahlungsprioritaet {
            get { return fauszahlungsprioritaet; }
            set { SetPropertyValue("auszahlungsprioritaet", ref fauszahlungsprioritaet, value); }
        }
        public int? auszahlungstyp {
            get { return fauszahlungstyp; }
            set { SetPropertyValue("auszahlungstyp", ref fauszahlungstyp, value); }
        }
        public int? dtaart {
            // dtaart and gutschriftsanzeige are nullable codes stored as given; this class gives
            // no meaning to their values.
            get { return fdtaart; }
            set { SetPropertyValue("dtaart", ref fdtaart, value); }
        }
        public int? gutschriftsanzeige {
            get { return fgutschriftsanzeige; }
            set { SetPropertyValue("gutschriftsanzeige", ref fgutschriftsanzeige, value); }
        }
        public string kontonr {
            // String getters return the stored value passed through SecureTrim, so reads come back
            // trimmed while the field keeps whatever the setter received. Code that compares these
            // properties sees trimmed text, even though the column may hold padded text.
            get { return fkontonr.SecureTrim(); }
            // The setter stores the value exactly as given, padding included, and SetPropertyValue
            // compares that raw text. Assigning 123 and then 123 followed by a space counts as a
            // change, even though the getter can show the same text both times.
            set { SetPropertyValue("kontonr", ref fkontonr, value); }
        }
        public string clearingnr {
            get { return fclearingnr.SecureTrim(); }
            set { SetPropertyValue("clearingnr", ref fclearingnr, value); }
        }
        public string bankname {
            get { return fbankname.SecureTrim(); }
            set { SetPropertyValue("bankname", ref fbankname, value); }
        }
        public string bankort {
            get { return fbankort.SecureTrim(); }
            set { SetPropertyValue("bankort", ref fbankort, value); }
        }
        public string bankplz {
            get { return fbankplz.SecureTrim(); }
            set { SetPropertyValue("bankplz", ref fbankplz, value); }
        }
        public double? betrag {
            // The amounts and rates here are doubles, copied as they are. No rounding or
            // recalculation happens when a payout is archived, so the archive holds exactly the
            // values the live record had.
            get { return fbetrag; }
            // betrag and fixbetrag are separate columns, each copied on its own, so a row can have
            // one of them null and the other set.
            set { SetPropertyValue("betrag", ref fbetrag, value); }
        }
        public int? auszahlungsart {
            get { return fauszahlungsart; }
            set { SetPropertyValue("auszahlungsart", ref fauszahlungsart, value); }
        }
        public double? fixbetrag {
            get { return ffixbetrag; }
            set { SetPropertyValue("fixbetrag", ref ffixbetrag, value); }
        }
        public DateTime? vondatum {
            // Date fields keep the full DateTime given to the setter, time part included; no
            // date-only truncation happens here.
            get { return fvondatum; }
            set { SetPropertyValue("vondatum", ref fvondatum, value); }
        }
        public DateTime? bisdatum {
            get { return fbisdatum; }
            set { SetPropertyValue("bisdatum", ref fbisdatum, value); }
        }
        public int? firma_auszahlungstyp {
            get { return ffirma_auszahlungstyp; }
            set { SetPropertyValue("firma_auszahlungstyp", ref ffirma_auszahlungstyp, value); }
        }
        public string firma_kontonr {
            // The company bank details sit beside the employee's own bank fields above; the two
            // sets are copied independently and are never compared with each other.
            get { return ffirma_kontonr.SecureTrim(); }
            set { SetPropertyValue("firma_kontonr", ref ffirma_kontonr, value); }
        }
        public string firma_clearingnr {
            get { return ffirma_clearingnr.SecureTrim(); }
            set { SetPropertyValue("firma_clearingnr", ref ffirma_clearingnr, value); }
        }
        public string firma_bankname {
            get { return ffirma_bankname.SecureTrim(); }
            set { SetPropertyValue("firma_bankname", ref ffirma_bankname, value); }
        }
        public string firma_waehrung1 {
            // The four currency columns and the short currency code are separate strings; nothing
            // here ties them together or picks one of them.
            get { return ffirma_waehrung1.SecureTrim(); }
            set { SetPropertyValue("firma_waehrung1", ref ffirma_waehrung1, value); }
        }
        public string firma_waehrung2 {
            get { return ffirma_waehrung2.SecureTrim(); }
            set { SetPropertyValue("firma_waehrung2", ref ffirma_waehrung2, value); }
        }
        public string firma_waehrung3 {
            get { return ffirma_waehrung3.SecureTrim(); }
            set { SetPropertyValue("firma_waehrung3", ref ffirma_waehrung3, value); }
        }
        public string firma_waehrung4 {
            get { return ffirma_waehrung4.SecureTrim(); }
            set { SetPropertyValue("firma_waehrung4", ref ffirma_waehrung4, value); }
        }
        public string firma_kurzwaehrung {
            get { return ffirma_kurzwaehrung.SecureTrim(); }
            set { SetPropertyValue("firma_kurzwaehrung", ref ffirma_kurzwaehrung, value); }
        }
        public string firma_bezeichnung {
            get { return ffirma_bezeichnung.SecureTrim(); }
            set { SetPropertyValue("firma_bezeichnung", ref ffirma_bezeichnung, value); }
        }
        public string firma_strasse {
            get { return ffirma_strasse.SecureTrim(); }
            set { SetPropertyValue("firma_strasse", ref ffirma_strasse, value); }
        }
        public string firma_plz {
            get { return ffirma_plz.SecureTrim(); }
            set { SetPropertyValue("firma_plz", ref ffirma_plz, value); }
        }
        public string firma_ort {
            get { return ffirma_ort.SecureTrim(); }
            set { SetPropertyValue("firma_ort", ref ffirma_ort, value); }
        }
        public int? beguenstigter {
            // beguenstigter is a nullable int stored apart from the beneficiary's name and address
            // strings, which are copied as text rather than looked up through this number.
            get { return fbeguenstigter; }
            set { SetPropertyValue("beguenstigter", ref fbeguenstigter, value); }
        }
        public string beguenstigter_anrede1 {
            get { return fbeguenstigter_anrede1.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_anrede1", ref fbeguenstigter_anrede1, value); }
        }
        public string beguenstigter_anrede2 {
            get { return fbeguenstigter_anrede2.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_anrede2", ref fbeguenstigter_anrede2, value); }
        }
        public string beguenstigter_anrede3 {
            get { return fbeguenstigter_anrede3.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_anrede3", ref fbeguenstigter_anrede3, value); }
        }
        public string beguenstigter_anrede4 {
            get { return fbeguenstigter_anrede4.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_anrede4", ref fbeguenstigter_anrede4, value); }
        }
        public string beguenstigter_name {
            get { return fbeguenstigter_name.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_name", ref fbeguenstigter_name, value); }
        }
        public string beguenstigter_vorname {
            get { return fbeguenstigter_vorname.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_vorname", ref fbeguenstigter_vorname, value); }
        }
        public string beguenstigter_zusatz {
            get { return fbeguenstigter_zusatz.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_zusatz", ref fbeguenstigter_zusatz, value); }
        }
        public string beguenstigter_strasse {
            get { return fbeguenstigter_strasse.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_strasse", ref fbeguenstigter_strasse, value); }
        }
        public string beguenstigter_houseNr {
            // This getter and the other house-number getter return the field as stored, without
            // SecureTrim. Unlike the neighbouring address parts, these values can come back with
            // surrounding spaces.
            get { return _beguenstigter_houseNr; }
            set { SetPropertyValue("beguenstigter_houseNr", ref _beguenstigter_houseNr, value); }
        }
        public string beguenstigter_dtatext {
            get { return fbeguenstigter_dtatext.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_dtatext", ref fbeguenstigter_dtatext, value); }
        }
        public string beguenstigter_plz {
            get { return fbeguenstigter_plz.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_plz", ref fbeguenstigter_plz, value); }
        }
        public string beguenstigter_ort {
            get { return fbeguenstigter_ort.SecureTrim(); }
            set { SetPropertyValue("beguenstigter_ort", ref fbeguenstigter_ort, value); }
        }
        public int bezahlt {
            // bezahlt is a plain int, so an archived row always has a number here; an object that
            // never received a source reads 0.
            get { return fbezahlt; }
            set { SetPropertyValue("bezahlt", ref fbezahlt, value); }
        }
        public DateTime? zahlungsdatum {
            // zahlungsdatum is separate from valutadatum and unterschriftsdatum below, and each is
            // copied as its own nullable date.
            get { return fzahlungsdatum; }
            set { SetPropertyValue("zahlungsdatum", ref fzahlungsdatum, value); }
        }
        public string mitarbeiter_name {
            get { return fmitarbeiter_name.SecureTrim(); }
            set { SetPropertyValue("mitarbeiter_name", ref fmitarbeiter_name, value); }
        }
        public string mitarbeiter_vorname {
            get { return fmitarbeiter_vorname.SecureTrim(); }
            set { SetPropertyValue("mitarbeiter_vorname", ref fmitarbeiter_vorname, value); }
        }
        public string mitarbeiter_strasse {
            get { return fmitarbeiter_strasse.SecureTrim(); }
            set { SetPropertyValue("mitarbeiter_strasse", ref fmitarbeiter_strasse, value); }
        }
        public string mitarbeiter_houseNr {
            // Same as beguenstigter_houseNr: the value is returned untrimmed, so it can carry
            // padding that the street and postcode do not.
            get { return _mitarbeiter_houseNr; }
            set { SetPropertyValue("mitarbeiter_houseNr", ref _mitarbeiter_houseNr, value); }
        }
        public string mitarbeiter_plz {
            get { return fmitarbeiter_plz.SecureTrim(); }
            set { SetPropertyValue("mitarbeiter_plz", ref fmitarbeiter_plz, value); }
        }
        public string mitarbeiter_ort {
            get { return fmitarbeiter_ort.SecureTrim(); }
            set { SetPropertyValue("mitarbeiter_ort", ref fmitarbeiter_ort, value); }
        }
        public string mitarbeiter_land {
            get { return fmitarbeiter_land.SecureTrim(); }
            set { SetPropertyValue("mitarbeiter_land", ref fmitarbeiter_land, value); }
        }
        public string mitarbeiter_persnr {
            get { return fmitarbeiter_persnr.SecureTrim(); }
            set { SetPropertyValue("mitarbeiter_persnr", ref fmitarbeiter_persnr, value); }
        }
        public int? firma_prioritaet {
            get { return ffirma_prioritaet; }
            set { SetPropertyValue("firma_prioritaet", ref ffirma_prioritaet, value); }
        }
        public int auszahlungs_nr {
            get { return fauszahlungs_nr; }
            set { SetPropertyValue("auszahlungs_nr", ref fauszahlungs_nr, value); }
        }
        public string mod_user {
            // mod_user, like the von fields further down, is read through SecureTrim, so
            // comparisons against a user name see the trimmed text.
            get { return fmod_user.SecureTrim(); }
            set { SetPropertyValue("mod_user", ref fmod_user, value); }
        }
        public DateTime? valutadatum {
            get { return fvalutadatum; }
            set { SetPropertyValue("valutadatum", ref fvalutadatum, value); }
        }
        public DateTime? unterschriftsdatum {
            get { return funterschriftsdatum; }
            set { SetPropertyValue("unterschriftsdatum", ref funterschriftsdatum, value); }
        }
        public int? firma_prioritaetfirma {
            get { return ffirma_prioritaetfirma; }
            set { SetPropertyValue("firma_prioritaetfirma", ref ffirma_prioritaetfirma, value); }
        }
        public int? zahlungs_status {
            // zahlungs_status is nullable while bezahlt is not; the two are copied independently
            // and are kept as the source had them, whether or not they agree.
            get { return fzahlungs_status; }
            set { SetPropertyValue("zahlungs_status", ref fzahlungs_status, value); }
        }
        public string aufbereitet_von {
            get { return faufbereitet_von.SecureTrim(); }
            set { SetPropertyValue("aufbereitet_von", ref faufbereitet_von, value); }
        }
        public DateTime? aufbereitet_am {
            // A null here means the source had no value for this step when it was copied.
            get { return faufbereitet_am; }
            set { SetPropertyValue("aufbereitet_am", ref faufbereitet_am, value); }
        }
        public string vorbereitet_von {
            get { return fvorbereitet_von.SecureTrim(); }
            set { SetPropertyValue("vorbereitet_von", ref fvorbereitet_von, value); }
        }
        public DateTime? vorbereitet_am {
            get { return fvorbereitet_am; }
            set { SetPropertyValue("vorbereitet_am", ref fvorbereitet_am, value); }
        }
        public string ausgefuehrt_von {
            get { return fausgefuehrt_von.SecureTrim(); }
            set { SetPropertyValue("ausgefuehrt_von", ref fausgefuehrt_von, value); }
        }
        public DateTime? ausgefuehrt_am {
            get { return fausgefuehrt_am; }
            set { SetPropertyValue("ausgefuehrt_am", ref fausgefuehrt_am, value); }
        }
        public string fixiert_von {
            get { return ffixiert_von.SecureTrim(); }
            set { SetPropertyValue("fixiert_von", ref ffixiert_von, value); }
        }
        public DateTime? fixiert_am {
            get { return ffixiert_am; }
            set { SetPropertyValue("fixiert_am", ref ffixiert_am, value); }
        }
        public int? fixier_status {
            get { return ffixier_status; }
            // fixier_status, fixier_bemerkung and fixier_keyold are copied next to fixiert_von and
            // fixiert_am; fixier_keyold is stored as a plain nullable int and is not resolved to
            // another row.
            set { SetPropertyValue("fixier_status", ref ffixier_status, value); }
        }
        public string fixier_bemerkung {
            get { return ffixier_bemerkung.SecureTrim(); }
            set { SetPropertyValue("fixier_bemerkung", ref ffixier_bemerkung, value); }
        }
        public int? fixier_keyold {
            get { return ffixier_keyold; }
            set { SetPropertyValue("fixier_keyold", ref ffixier_keyold, value); }
        }
        public int? firma_fibukonto {
            get { return ffirma_fibukonto; }
            set { SetPropertyValue("firma_fibukonto", ref ffirma_fibukonto, value); }
        }
        public int? error_warning_nr {
            get { return ferror_warning_nr; }
            set { SetPropertyValue("error_warning_nr", ref ferror_warning_nr, value); }
        }
        public int? error_locked {
            // error_locked and markiert are nullable ints, not bools, so null, 0 and any other
            // number are distinct values in the column.
            get { return ferror_locked; }
            set { SetPropertyValue("error_locked", ref ferror_locked, value); }
        }
        public int? markiert {
            get { return fmarkiert; }
            set { SetPropertyValue("markiert", ref fmarkiert, value); }
        }
        public string firma_bankort {
            get { return ffirma_bankort.SecureTrim(); }
            set { SetPropertyValue("firma_bankort", ref ffirma_bankort, value); }
        }
        public string firma_bankplz {
            get { return ffirma_bankplz.SecureTrim(); }
            set { SetPropertyValue("firma_bankplz", ref ffirma_bankplz, value); }
        }
        public string bankstrasse {
            get { return fbankstrasse.SecureTrim(); }
            set { SetPropertyValue("bankstrasse", ref fbankstrasse, value); }
        }
        public string firma_bankstrasse {
            get { return ffirma_bankstrasse.SecureTrim(); }
            set { SetPropertyValue("firma_bankstrasse", ref ffirma_bankstrasse, value); }
        }
        public int? Iban {
            get { return fIban; }
            // The value is an int? and is copied as a number like the other integer columns.
            set { SetPropertyValue("Iban", ref fIban, value); }
        }
        public string ezagtaxkonto {
            get { return fezagtaxkonto.SecureTrim(); }
            set { SetPropertyValue("ezagtaxkonto", ref fezagtaxkonto, value); }
        }
        public string ezaglastkonto {
            get { return fezaglastkonto.SecureTrim(); }
            set { SetPropertyValue("ezaglastkonto", ref fezaglastkonto, value); }
        }
        public int? ezagsanr {
            get { return fezagsanr; }
            set { SetPropertyValue("ezagsanr", ref fezagsanr, value); }
        }
        public string mabank_swift {
            get { return fmabank_swift.SecureTrim(); }
            set { SetPropertyValue("mabank_swift", ref fmabank_swift, value); }
        }
        public string firmabank_swift {
            get { return ffirmabank_swift.SecureTrim(); }
            set { SetPropertyValue("firmabank_swift", ref ffirmabank_swift, value); }
        }
        public double? Einheit {
            // Einheit is returned as stored; this class does not scale anything by it.
            get { return fEinheit; }
            set { SetPropertyValue("Einheit", ref fEinheit, value); }
        }
        public double? Kurs {
            get { return fKurs; }
            set { SetPropertyValue("Kurs", ref fKurs, value); }
        }
        /// <summary>
        /// CHFBetrag, CHFFixBetrag, Kurs and Einheit are copied independently rather than derived
        /// from one another. If the live record's values did not agree with each other, the archive
        /// keeps that disagreement as it was.
        /// </summary>
        public double? CHFBetrag {
            get { return fCHFBetrag; }
            set { SetPropertyValue("CHFBetrag", ref fCHFBetrag, value); }
        }
        public double? CHFFixBetrag {
            get { return fCHFFixBetrag; }
            set { SetPropertyValue("CHFFixBetrag", ref fCHFFixBetrag, value); }
        }
        public string Errors {
            get { return ferrors.SecureTrim(); }
            // Errors holds text, while error_warning_nr and error_locked hold numbers; all three
            // are copied separately from the source.
            set { SetPropertyValue("Errors", ref ferrors, value); }
        }
        /// <summary>
        /// Builds the frozen copy by reading every property of the live record and assigning it
        /// through this class's setters. Each assignment goes through SetPropertyValue, so the new
        /// object is tracked as changed in the given session and is written when that session
        /// commits. The source is only read, never modified. A null source throws on the first
        /// access, before any field is set. Any field added to sal_jahrauszahlung is not archived
        /// until a matching field, property and assignment are added here.
        /// </summary>
        public sal_jahrauszahlung_archived(Session session, sal_jahrauszahlung source) : base(session) {
            // The key is taken over from the source, which is why the archive and live tables can
            // be matched one to one.
            key_zahlung = source.key_zahlung;
            // Each assignment below calls one setter that touches only its own field, and this
            // class does not override OnChanged, so the order of these lines has no effect on the
            // result.
            fk_firma = source.fk_firma;
            fk_lohnlauf = source.fk_lohnlauf;
            fk_mitarbeiter = source.fk_mitarbeiter;
            auszahlungsprioritaet = source.auszahlungsprioritaet;
            auszahlungstyp = source.auszahlungstyp;
            // Nullable ints copy null as null, so a source dtaart of null stays null here and does
            // not become 0.
            dtaart = source.dtaart;
            gutschriftsanzeige = source.gutschriftsanzeige;
            // Values come through the source's getters, so any trimming or other shaping those
            // getters do is applied before storage. The archive's own getters then trim again on
            // read.
            kontonr = source.kontonr;
            // Whatever the source getter returns, null included, goes into the field unchanged by
            // the setter.
            clearingnr = source.clearingnr;
            bankname = source.bankname;
            bankort = source.bankort;
            bankplz = source.bankplz;
            // A source betrag of 1250.5 arrives here as the same double value; no rounding step
            // sits between the two properties.
            betrag = source.betrag;
            auszahlungsart = source.auszahlungsart;
            fixbetrag = source.fixbetrag;
            vondatum = source.vondatum;
            bisdatum = source.bisdatum;
            firma_auszahlungstyp = source.firma_auszahlungstyp;
            firma_kontonr = source.firma_kontonr;
            firma_clearingnr = source.firma_clearingnr;
            firma_bankname = source.firma_bankname;
            firma_waehrung1 = source.firma_waehrung1;
            firma_waehrung2 = source.firma_waehrung2;
            firma_waehrung3 = source.firma_waehrung3;
            firma_waehrung4 = source.firma_waehrung4;
            firma_kurzwaehrung = source.firma_kurzwaehrung;
            firma_bezeichnung = source.firma_bezeichnung;
            firma_strasse = source.firma_strasse;
            firma_plz = source.firma_plz;
            firma_ort = source.firma_ort;
            // The beneficiary block is copied field by field, so if the source has a beneficiary
            // number but no name, the archive keeps the same gap.
            beguenstigter = source.beguenstigter;
            beguenstigter_anrede1 = source.beguenstigter_anrede1;
            beguenstigter_anrede2 = source.beguenstigter_anrede2;
            beguenstigter_anrede3 = source.beguenstigter_anrede3;
            beguenstigter_anrede4 = source.beguenstigter_anrede4;
            beguenstigter_name = source.beguenstigter_name;
            beguenstigter_vorname = source.beguenstigter_vorname;
            beguenstigter_zusatz = source.beguenstigter_zusatz;
            beguenstigter_strasse = source.beguenstigter_strasse;
            // House numbers are read and stored without trimming on this side, in contrast to the
            // surrounding address fields.
            beguenstigter_houseNr = source.beguenstigter_houseNr;
            beguenstigter_dtatext = source.beguenstigter_dtatext;
            beguenstigter_plz = source.beguenstigter_plz;
            beguenstigter_ort = source.beguenstigter_ort;
            // Payment state and the prepared, executed and locked stamps below are copied as they
            // stand at archive time. Later changes to the live record do not reach this copy.
            bezahlt = source.bezahlt;
            zahlungsdatum = source.zahlungsdatum;
            // The employee's name and address are copied as text, so the archive keeps these
            // values even if the record referred to by fk_mitarbeiter changes later.
            mitarbeiter_name = source.mitarbeiter_name;
            mitarbeiter_vorname = source.mitarbeiter_vorname;
            mitarbeiter_strasse = source.mitarbeiter_strasse;
            // Read and stored without trimming on both sides, like the beneficiary house number
            // above.
            mitarbeiter_houseNr = source.mitarbeiter_houseNr;
            mitarbeiter_plz = source.mitarbeiter_plz;
            mitarbeiter_ort = source.mitarbeiter_ort;
            mitarbeiter_land = source.mitarbeiter_land;
            mitarbeiter_persnr = source.mitarbeiter_persnr;
            firma_prioritaet = source.firma_prioritaet;
            auszahlungs_nr = source.auszahlungs_nr;
            // mod_user is copied from the source rather than set to the current user, so the
            // archive row holds the source's value.
            mod_user = source.mod_user;
            valutadatum = source.valutadatum;
            unterschriftsdatum = source.unterschriftsdatum;
            firma_prioritaetfirma = source.firma_prioritaetfirma;
            zahlungs_status = source.zahlungs_status;
            aufbereitet_von = source.aufbereitet_von;
            // Each von and am pair is copied as two separate assignments, so a user name with a
            // null date, or the reverse, is kept exactly as the source had it.
            aufbereitet_am = source.aufbereitet_am;
            vorbereitet_von = source.vorbereitet_von;
            vorbereitet_am = source.vorbereitet_am;
            ausgefuehrt_von = source.ausgefuehrt_von;
            ausgefuehrt_am = source.ausgefuehrt_am;
            fixiert_von = source.fixiert_von;
            fixiert_am = source.fixiert_am;
            fixier_status = source.fixier_status;
            fixier_bemerkung = source.fixier_bemerkung;
            fixier_keyold = source.fixier_keyold;
            firma_fibukonto = source.firma_fibukonto;
            // The error number and lock value travel with the Errors text, so an archived row
            // shows the same error state the source showed when it was copied.
            error_warning_nr = source.error_warning_nr;
            error_locked = source.error_locked;
            markiert = source.markiert;
            firma_bankort = source.firma_bankort;
            firma_bankplz = source.firma_bankplz;
            bankstrasse = source.bankstrasse;
            firma_bankstrasse = source.firma_bankstrasse;
            // The payment-account and SWIFT fields below are copied like the rest, and no format
            // check is applied to them here.
            Iban = source.Iban;
            ezagtaxkonto = source.ezagtaxkonto;
            ezaglastkonto = source.ezaglastkonto;
            // ezagsanr is a nullable int while the two ezag account fields are strings, and each
            // keeps its type across the copy.
            ezagsanr = source.ezagsanr;
            mabank_swift = source.mabank_swift;
            firmabank_swift = source.firmabank_swift;
            // A source with Kurs null and CHFBetrag set is archived in that state, so code that
            // reads the archive cannot assume Kurs is present whenever a CHF amount is.
            Einheit = source.Einheit;
            Kurs = source.Kurs;
            CHFBetrag = source.CHFBetrag;
            CHFFixBetrag = source.CHFFixBetrag;
            Errors = source.Errors;
        }
        /// <summary>
        /// Needed by XPO to materialise rows loaded from the database. It sets no fields; XPO fills
        /// them from the stored columns.
        /// </summary>
        public sal_jahrauszahlung_archived(Session session) : base(session) { }
        /// <summary>
        /// Creates the object in Session.DefaultSession rather than in a caller's session. An
        /// object made this way belongs to a different session than rows loaded elsewhere, and it
        /// is saved only through the default session.
        /// </summary>
        public sal_jahrauszahlung_archived() : base(Session.DefaultSession) { }
        /// <summary>
        /// Adds nothing to the base behaviour. Defaults for new objects would go here, after
        /// base.AfterConstruction.
        /// </summary>
        public override void AfterConstruction() {
            // base.AfterConstruction runs XPO's own setup for new objects and stays the first
            // call, ahead of any defaults added after it.
            base.AfterConstruction();
        }
    }
}
