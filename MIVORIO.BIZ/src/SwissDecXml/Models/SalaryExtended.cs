/*
 * Holds one salary entry: amounts, period bounds, job dates, employee and canton keys, wage-type
 * texts in four languages, certificate flags and withholding-tax details. The period is stamped in
 * by SalaryGroup when entries are grouped. SumEntry reads Betrag and the LoaBezeichnung texts to
 * build localized totals. The copy constructor lets an entry be duplicated before it is changed.
 */
using System;
using Commons;
using Obbenix.Payroll.Swissdec;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class SalaryExtended : ISalary {
		public SalaryExtended() { }

		/// <summary>
		/// Copies all values. Only LohnausweisAttributes is deep-copied, so changing the copy's
		/// certificate flags leaves the source alone. AccountingPeriod and Lohnlauf stay shared
		/// references, so changing one of those objects is visible through both entries.
		/// </summary>
		public SalaryExtended(SalaryExtended source) {
			AccountingPeriod = source.AccountingPeriod;
			Betrag = source.Betrag;
			Einheit = source.Einheit;
			Fixiert = source.Fixiert;
			From = source.From;
			IsNachzahlungNachAustritt = source.IsNachzahlungNachAustritt;
			KantonKey = source.KantonKey;
			KeyJahr = source.KeyJahr;
			KeyJahrBerKoord = source.KeyJahrBerKoord;
			KeyLohnart = source.KeyLohnart;
			LoaBezeichnung0 = source.LoaBezeichnung0;
			LoaBezeichnung1 = source.LoaBezeichnung1;
			LoaBezeichnung2 = source.LoaBezeichnung2;
			LoaBezeichnung3 = source.LoaBezeichnung3;
			// The LohnausweisAttributes copy constructor reads the source object's properties, so
			// source.LohnausweisAttributes must not be null here.
			LohnausweisAttributes = new LohnausweisAttributes(source.LohnausweisAttributes);
			Lohncode = source.Lohncode;
			MitarbeiterGender = source.MitarbeiterGender;
			MitarbeiterKey = source.MitarbeiterKey;
			StatistikKuerzel = source.StatistikKuerzel;
			StelleKey = source.StelleKey;
			StellenAustritt = source.StellenAustritt;
			StellenEintritt = source.StellenEintritt;
			To = source.To;
			TypJahresAuswertung = source.TypJahresAuswertung;
			VersicherungKey = source.VersicherungKey;
			Überschuss = source.Überschuss;
			QstDetail = source.QstDetail;
			QstKorr = source.QstKorr;
			VorerfassungKey = source.VorerfassungKey;
			Ansatz = source.Ansatz;
			Lohnlauf = source.Lohnlauf;
		}

		public AccountingPeriod AccountingPeriod { get; set; }
		public Lohnlauf Lohnlauf { get; set; }
		/// <summary>
		/// Requires Lohnlauf to be set; there is no fallback when it is null.
		/// </summary>
		public DateTime Abrechnungsdatum => Lohnlauf.AbrechnungsDatum;
		public bool IsNachzahlungNachAustritt { get; set; }
		/// <summary>
		/// ToString prints this key under the label Id.
		/// </summary>
		public int KeyJahr { get; set; }
		public int MitarbeiterKey { get; set; }
		public int StelleKey { get; set; }
		public double Betrag { get; set; }
		public bool Fixiert { get; set; }
		public DateTime? StellenEintritt { get; set; }
		public DateTime? StellenAustritt { get; set; }
		public DateTime? From { get; set; }
		public DateTime? To { get; set; }
		public int VorerfassungKey { get; set; }
		public double Ansatz { get; set; }
		public int? KeyJahrBerKoord { get; set; }
		public string Lohncode { get; set; }
		public int? VersicherungKey { get; set; }
		public bool? Überschuss { get; set; }
		public int KeyLohnart { get; set; }
		public TypJahresAuswertung? TypJahresAuswertung { get; set; }
		public string StatistikKuerzel { get; set; }
		public double? Einheit { get; set; }
		/// <summary>
		/// Slot 0 is the base text. SumEntry uses slot 1, 2 or 3 for French, Italian or English
		/// when that slot is non-empty, and otherwise falls back to slot 0.
		/// </summary>
		public string LoaBezeichnung0 { get; set; }
		public string LoaBezeichnung1 { get; set; }
		public string LoaBezeichnung2 { get; set; }
		public string LoaBezeichnung3 { get; set; }
		public int KantonKey { get; set; }
		public Sex MitarbeiterGender { get; set; }
		public LohnausweisAttributes LohnausweisAttributes { get; set; }
		public string QstDetail { get; set; }
		public int QstKorr { get; set; }

		/// <summary>
		/// Betrag is formatted with the current culture here, so the decimal separator depends on
		/// the thread's settings.
		/// </summary>
		public override string ToString() {
			return
				$"SalaryExtended[Id:{KeyJahr}, From:{From:yyyy-MM-dd},To{To:yyyy-MM-dd},Betrag:{Betrag:0.00},Lohnart:{KeyLohnart},Lohncode:{Lohncode},VersicherungKey:{VersicherungKey},TypJahresAuswertung:{TypJahresAuswertung}]";
		}
	}
}
