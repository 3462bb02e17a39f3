/*
 * Represents one calculation line of a run, built either as a copy of another item or from a
 * sal_jahr value together with its sal_lohnarten definition. Callers can set PreviousBetrag
 * afterwards, and Difference then compares the two amounts.
 */
using Commons;

namespace MIVORIO.BIZ.Model
{
	public class CalculationItem
	{
		public CalculationItem()
		{
		}

		/// <summary>
		/// Copies every settable property except PreviousBetrag, so Difference on the copy is null
		/// until PreviousBetrag is set again.
		/// </summary>
		public CalculationItem(CalculationItem source)
		{
			this.Key = source.Key;
			LohnlaufKey = source.LohnlaufKey;
			Loa_Nr = source.Loa_Nr;
			Bezeichnung0 = source.Bezeichnung0;
			Bezeichnung1 = source.Bezeichnung1;
			Bezeichnung2 = source.Bezeichnung2;
			Bezeichnung3 = source.Bezeichnung3;
			Einheit = source.Einheit;
			Ansatz = source.Ansatz;
			Betrag = source.Betrag;
			Unsichtbar = source.Unsichtbar;
		}

		public CalculationItem(sal_jahr source, sal_lohnarten loa, string vorerfassungBezeichnung)
		{
			this.Key = loa.key.Key_Lohnart;
			this.LohnlaufKey = source.FK_LohnLauf.Id;
			Loa_Nr = loa.Loa_Nr.SecureTrim();
			// When the value has a positive fk_vorerfassung, all four language labels use
			// vorerfassungBezeichnung; otherwise each comes from the loa definition through
			// SecureTrim.
			Bezeichnung0 = source.fk_vorerfassung > 0 ? vorerfassungBezeichnung : loa.bezeichnung0.SecureTrim();
			Bezeichnung1 = source.fk_vorerfassung > 0 ? vorerfassungBezeichnung : loa.bezeichnung1.SecureTrim();
			Bezeichnung2 = source.fk_vorerfassung > 0 ? vorerfassungBezeichnung : loa.bezeichnung2.SecureTrim();
			Bezeichnung3 = source.fk_vorerfassung > 0 ? vorerfassungBezeichnung : loa.bezeichnung3.SecureTrim();
			Einheit = source.Einheit;
			Ansatz = source.Ansatz;
			Betrag = source.Betrag;
			// Neither constructor sets PreviousBetrag.
			Unsichtbar = System.Convert.ToBoolean(loa.b_unsichtbar);
		}

		public int Key { get; set; }

		public string Loa_Nr { get; set; }

		public string Bezeichnung0 { get; set; }
		public string Bezeichnung1 { get; set; }
		public string Bezeichnung2 { get; set; }
		public string Bezeichnung3 { get; set; }

		public double? Einheit { get; set; }
		public double? Ansatz { get; set; }
		public double? Betrag { get; set; }

		public int LohnlaufKey { get; set; }

		public double? PreviousBetrag { get; set; }

		/// <summary>
		/// Null unless both amounts are set: Betrag 120 and PreviousBetrag 100 give 20, and Betrag
		/// 80 gives -20.
		/// </summary>
		public double? Difference => Betrag != null && PreviousBetrag != null ? Betrag - PreviousBetrag : null;

		public bool Unsichtbar { get; set; }

		public override string ToString()
		{
			return string.Format("CalculationItem[Key:{0}],Einheit:{1}, Ansatz:{2},Betrag:{3}", Key, Einheit, Ansatz, Betrag);
		}
	}
}
