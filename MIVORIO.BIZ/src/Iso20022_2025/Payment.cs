/*
 * Carries one salary payment for ISO 20022 file creation, split into the paying company (Sender),
 * the payee (Receiver) and the transfer (Transaction), plus run-level values. The constructor
 * copies a sal_jahrauszahlung row into these parts and passes text through SecureTrim. It turns
 * stored payment-type numbers into KontoArt only when they match a defined member. IsSalary and
 * IsSepa are derived once through PaymentUtils.
 */
namespace MIVORIO.BIZ.Iso20022_2025
{
    using System;
    using Commons;

    public class Payment
    {
        /// <summary>
        /// These defaults keep Sender, Receiver and Transaction non-null for objects built with the
        /// parameterless constructor, so they can be filled property by property.
        /// </summary>
        public Sender Sender { get; set; } = new Sender();
        public Receiver Receiver { get; set; } = new Receiver();
        public Transaction Transaction { get; set; } = new Transaction();

        /// <summary>
        /// Leaves every part at its default empty instance and all flags false.
        /// </summary>
        public Payment()
        {
            
        }
        public Payment(sal_jahrauszahlung source)
        {
            fk_firma = source.fk_firma;
            fk_lohnlauf = source.fk_lohnlauf;
            // firma_auszahlungstyp becomes null when the stored value is null or is not a defined
            // KontoArt value, so later code sees either a valid member or null. The company
            // account number is set to null whenever the row's auszahlungstyp is 1, regardless of
            // the company's own type.
            Sender = new Sender
            {
                firma_auszahlungstyp = source.firma_auszahlungstyp == null || !Enum.IsDefined(typeof(KontoArt), source.firma_auszahlungstyp) ? null : (KontoArt?)source.firma_auszahlungstyp,
                firma_kontonr = source.auszahlungstyp == 1 ? null : source.firma_kontonr.SecureTrim(),
                firma_clearingnr = source.firma_clearingnr.SecureTrim(),
                firma_bankname = source.firma_bankname.SecureTrim(),
                firma_waehrung1 = source.firma_waehrung1.SecureTrim(),
                firma_waehrung2 = source.firma_waehrung2.SecureTrim(),
                firma_waehrung3 = source.firma_waehrung3.SecureTrim(),
                firma_waehrung4 = source.firma_waehrung4.SecureTrim(),
                firma_kurzwaehrung = source.firma_kurzwaehrung.SecureTrim(),
                firma_bezeichnung = source.firma_bezeichnung.SecureTrim(),
                firma_strasse = source.firma_strasse.SecureTrim(),
                firma_plz = source.firma_plz.SecureTrim(),
                firma_ort = source.firma_ort.SecureTrim(),
                firma_prioritaet = source.firma_prioritaet,
                firma_prioritaetfirma = source.firma_prioritaetfirma,
                firma_fibukonto = source.firma_fibukonto,
                firma_bankort = source.firma_bankort.SecureTrim(),
                firma_bankplz = source.firma_bankplz.SecureTrim(),
                firmabank_swift = source.firmabank_swift.SecureTrim(),
                firma_bankstrasse = source.firma_bankstrasse.SecureTrim()
            };
            // Both the beneficiary fields and the employee's own address and personnel number are
            // copied; this constructor does not choose between them.
            Receiver = new Receiver
            {
                fk_mitarbeiter = source.fk_mitarbeiter,
                beguenstigter = source.beguenstigter,
                beguenstigter_anrede1 = source.beguenstigter_anrede1.SecureTrim(),
                beguenstigter_anrede2 = source.beguenstigter_anrede2.SecureTrim(),
                beguenstigter_anrede3 = source.beguenstigter_anrede3.SecureTrim(),
                beguenstigter_anrede4 = source.beguenstigter_anrede4.SecureTrim(),
                beguenstigter_name = source.beguenstigter_name.SecureTrim(),
                beguenstigter_vorname = source.beguenstigter_vorname.SecureTrim(),
                beguenstigter_zusatz = source.beguenstigter_zusatz.SecureTrim(),
                beguenstigter_strasse = source.beguenstigter_strasse.SecureTrim(),
                beguenstigter_houseNr = source.beguenstigter_houseNr.SecureTrim(),
                beguenstigter_dtatext = source.beguenstigter_dtatext.SecureTrim(),
                beguenstigter_plz = source.beguenstigter_plz.SecureTrim(),
                beguenstigter_ort = source.beguenstigter_ort.SecureTrim(),
                beguenstigter_land = source.beguenstigter_land.SecureTrim(),
                mitarbeiter_name = source.mitarbeiter_name.SecureTrim(),
                mitarbeiter_vorname = source.mitarbeiter_vorname.SecureTrim(),
                mitarbeiter_strasse = source.mitarbeiter_strasse.SecureTrim(),
                mitarbeiter_houseNr = source.mitarbeiter_houseNr.SecureTrim(),
                mitarbeiter_plz = source.mitarbeiter_plz.SecureTrim(),
                mitarbeiter_ort = source.mitarbeiter_ort.SecureTrim(),
                mitarbeiter_land = source.mitarbeiter_land.SecureTrim(),
                mitarbeiter_persnr = source.mitarbeiter_persnr.SecureTrim()
            };
            // auszahlungstyp gets the same defined-member check as the sender's type. Amounts,
            // exchange rate, dates, keys and status flags are copied unchanged. Iban and
            // fixier_bemerkung are taken without SecureTrim.
            Transaction = new Transaction
            {
                auszahlungsprioritaet = source.auszahlungsprioritaet,
                auszahlungstyp = source.auszahlungstyp == null || !Enum.IsDefined(typeof(KontoArt), source.auszahlungstyp) ? null : (KontoArt?)source.auszahlungstyp,
                dtaart = source.dtaart,
                gutschriftsanzeige = source.gutschriftsanzeige,
                kontonr = source.kontonr.SecureTrim(),
                clearingnr = source.clearingnr.SecureTrim(),
                bankname = source.bankname.SecureTrim(),
                bankort = source.bankort.SecureTrim(),
                bankplz = source.bankplz.SecureTrim(),
                betrag = source.betrag,
                auszahlungsart = source.auszahlungsart,
                fixbetrag = source.fixbetrag,
                vondatum = source.vondatum,
                bisdatum = source.bisdatum,
                key_zahlung = source.key_zahlung,
                bezahlt = source.bezahlt,
                zahlungsdatum = source.zahlungsdatum,
                auszahlungs_nr = source.auszahlungs_nr,
                zahlungs_status = source.zahlungs_status,
                aufbereitet_von = source.aufbereitet_von.SecureTrim(),
                aufbereitet_am = source.aufbereitet_am,
                vorbereitet_von = source.vorbereitet_von.SecureTrim(),
                vorbereitet_am = source.vorbereitet_am,
                ausgefuehrt_von = source.ausgefuehrt_von.SecureTrim(),
                ausgefuehrt_am = source.ausgefuehrt_am,
                fixiert_von = source.fixiert_von.SecureTrim(),
                fixiert_am = source.fixiert_am,
                fixier_status = source.fixier_status,
                fixier_bemerkung = source.fixier_bemerkung,
                fixier_keyold = source.fixier_keyold,
                error_warning_nr = source.error_warning_nr,
                error_locked = source.error_locked,
                bankstrasse = source.bankstrasse.SecureTrim(),
                Iban = source.Iban,
                ezagtaxkonto = source.ezagtaxkonto.SecureTrim(),
                ezaglastkonto = source.ezaglastkonto.SecureTrim(),
                ezagsanr = source.ezagsanr,
                mabank_swift = source.mabank_swift.SecureTrim(),
                Einheit = source.Einheit,
                Kurs = source.Kurs,
                CHFBetrag = source.CHFBetrag,
                CHFFixBetrag = source.CHFFixBetrag,
                qrreferencenr = source.qrreferencenr.SecureTrim(),
                Errors = source.Errors.SecureTrim()
            };
            valutadatum = source.valutadatum;
            unterschriftsdatum = source.unterschriftsdatum;
            // gutschriftsanzeige is passed as IsSalaer's first argument and auszahlungsart as its
            // second. The result is false when auszahlungsart equals KontoArt.ESR. Otherwise it is
            // true for a CONSOLIDATED gutschriftsanzeige, and for DTA it follows the
            // dtasalaerzahlung option as read at construction time.
            IsSalary = PaymentUtils.IsSalaer(source.gutschriftsanzeige, source.auszahlungsart);
            // True only when auszahlungsart equals KontoArt.SEPA; a null auszahlungsart gives
            // false.
            IsSepa = PaymentUtils.IsSepa(source.auszahlungsart);
        }

        /// <summary>
        /// The company key may be null, while the payroll-run key is always taken from the row.
        /// </summary>
        public int? fk_firma { get; set; }
        public int fk_lohnlauf { get; set; }
        /// <summary>
        /// Copied from the row as stored and may be null.
        /// </summary>
        public DateTime? valutadatum { get; set; }
        public DateTime? unterschriftsdatum { get; set; }
        /// <summary>
        /// Computed once in the constructor; later edits to Transaction do not update these flags.
        /// </summary>
        public bool IsSalary { get; set; }
        public bool IsSepa { get; set; }
    }
}
