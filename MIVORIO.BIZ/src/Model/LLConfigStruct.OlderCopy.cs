/*
 * Condenses a sal_fibuconfigbasis and its linked fk_lohnlauf into a flat record, classifying that
 * run as current, future or past against Lohnlauf.AktuellerLL. Labels are resolved through
 * I18nUtils.
 */
using Commons;
using Commons.API.i18n;
using System;

namespace MIVORIO.BIZ.Model
{
	public class LLConfigStruct
	{
		public LLConfigStruct() { }
		/// <summary>
		/// A null source returns at once and leaves every property at its default; otherwise
		/// source.fk_lohnlauf must be non-null, because it is read without a check.
		/// </summary>
		public LLConfigStruct(sal_fibuconfigbasis source)
		{
			if (source == null) return;

			this.key_config = source.key_config;
			this.abrechnungsdatum = source.fk_lohnlauf.abrechnungsdatum;
			this.fibudatum = source.fk_lohnlauf.fibudatum;
			// Null fixiert or exportiert becomes 0.
			this.fixiert = source.fixiert.GetValueOrDefault();
			this.exportiert = source.exportiert.GetValueOrDefault();
			this.aktiv = source.fk_lohnlauf.aktiv;
			this.sortkey = source.fk_lohnlauf.sortkey;
			this.LohnlaufId = source.fk_lohnlauf.key_Lohnlauf;
			// Must follow the abrechnungsdatum assignment above, since it passes that value;
			// Lohnlauf.AktuellerLL must be non-null here.
			this.Art = GetArt(Lohnlauf.AktuellerLL, this.abrechnungsdatum);

			// The casts throw InvalidCastException if fk_lohnlauf or source does not implement
			// I18nKürzel or I18nBezeichnung.
			this.LLKuerzel = I18nUtils.GetKuerzel((I18nKürzel)source.fk_lohnlauf);
			this.LLBez = I18nUtils.GetBezeichnung((I18nBezeichnung)source.fk_lohnlauf);
			this.FCBez = I18nUtils.GetBezeichnung((I18nBezeichnung)source);
		}

		/// <summary>
		/// Compares by day, month and year only: same date gives 0, an earlier current run gives 1,
		/// a later one gives 2.
		/// </summary>
		private int GetArt(sal_firmaLohnlaeufe aktuellerLL, DateTime dateTime)
		{
			if (aktuellerLL.abrechnungsdatum.SameDayMonthAndYear(dateTime)) return 0; // Aktuell
			else if (aktuellerLL.abrechnungsdatum < dateTime) return 1; // Zukünftig
			else return 2; // Vergangen
		}

		// fibuconfigbasis
		public int key_config { get; set; }

		// sal_firmaLohnlaeufe
		public int LohnlaufId { get; set; }
		public DateTime abrechnungsdatum { get; set; }
		/// <summary>
		/// Computed on each read, so it follows later changes to abrechnungsdatum.
		/// </summary>
		public string year { get => abrechnungsdatum.Year.ToString(); }
		public DateTime fibudatum { get; set; }
		public int fixiert { get; set; }
		public int exportiert { get; set; }
		public int aktiv { get; set; }
		public int sortkey { get; set; }

		// normale Properties
		public int Art { get; set; } // 0: aktuell, 1: zukünftig, 2: vergangen	
		public string LLKuerzel { get; set; }
		public string LLBez { get; set; }
		public string FCBez { get; set; }
	}
}
