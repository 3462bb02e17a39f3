/*
 * Holds one financial configuration from sal_fibuconfigbasis: its company key, Von to Bis range,
 * fk_lohnlauf link, sicht3 and sicht4 settings, fixed and export state and rounding value, with
 * labels in four language slots. The constructor copies each column, passing only the four labels
 * through SecureTrim, and turns the company and fk_lohnlauf references into their key values.
 */
using Commons;
using Commons.API.i18n;
using System;

namespace MIVORIO.BIZ.Model
{
	public class FibuconfigbasisStruct : I18nBezeichnung
	{
		public FibuconfigbasisStruct()
		{
		}

		/// <summary>
		/// sm.fk_firma must be non-null, since its key is read directly, whereas fk_lohnlauf uses
		/// ?. and yields null when nothing is linked; fk_gueltigablohnlauf is not set here and
		/// stays null.
		/// </summary>
		public FibuconfigbasisStruct(sal_fibuconfigbasis sm)
		{
			Bezeichnung0 = sm.Bezeichnung0.SecureTrim();
			Bezeichnung1 = sm.Bezeichnung1.SecureTrim();
			Bezeichnung2 = sm.Bezeichnung2.SecureTrim();
			Bezeichnung3 = sm.Bezeichnung3.SecureTrim();
			this.Bis = sm.Bis;
			this.buchungskreis = sm.buchungskreis;
			this.exportdatum = sm.exportdatum;
			this.exportiert = sm.exportiert;
			this.fixiert = sm.fixiert;
			this.fk_firma = sm.fk_firma.key_firma;
			this.fk_lohndurchlaufkto = sm.fk_lohndurchlaufkto;
			this.fk_lohnlauf = sm.fk_lohnlauf?.key_Lohnlauf;
			this.key_config = sm.key_config;
			this.kstverteilung_100 = sm.kstverteilung_100;
			this.lohncode_org = sm.lohncode_org;
			this.organisationdef_visible = sm.organisationdef_visible;
			this.RundungGenauigkeit = sm.RundungGenauigkeit;
			this.sicht3_aktiv = sm.sicht3_aktiv;
			this.sicht3_formel = sm.sicht3_formel;
			this.sicht3_wahl = sm.sicht3_wahl;
			this.sicht4_aktiv = sm.sicht4_aktiv;
			this.sicht4_formel = sm.sicht4_formel;
			this.sicht4_wahl = sm.sicht4_wahl;
			this.stammkst_zwingend = sm.stammkst_zwingend;
			this.stellendef_visible = sm.stellendef_visible;
			this.techverteilschluessel = sm.techverteilschluessel;
			this.Von = sm.Von;
		}

		public int key_config { get; set; }
		public int fk_firma { get; set; }
		public string Bezeichnung0 { get; set; }
		public string Bezeichnung1 { get; set; }
		public string Bezeichnung2 { get; set; }
		public string Bezeichnung3 { get; set; }
		public int lohncode_org { get; set; }
		public Nullable<DateTime> Von { get; set; }
		public Nullable<DateTime> Bis { get; set; }
		public Nullable<int> fk_lohnlauf { get; set; }
		public Nullable<int> organisationdef_visible { get; set; }
		public Nullable<int> stellendef_visible { get; set; }
		public Nullable<int> fk_lohndurchlaufkto { get; set; }
		public Nullable<int> stammkst_zwingend { get; set; }
		public Nullable<int> techverteilschluessel { get; set; }
		public Nullable<int> sicht3_aktiv { get; set; }
		public Nullable<int> sicht3_wahl { get; set; }
		/// <summary>
		/// The sicht3 and sicht4 formula strings are copied without trimming, unlike the labels.
		/// </summary>
		public string sicht3_formel { get; set; }
		public Nullable<int> sicht4_aktiv { get; set; }
		public Nullable<int> sicht4_wahl { get; set; }
		public string sicht4_formel { get; set; }
		public Nullable<int> fixiert { get; set; }
		public Nullable<int> exportiert { get; set; }
		public Nullable<int> fk_gueltigablohnlauf { get; set; }
		public Nullable<int> kstverteilung_100 { get; set; }
		public Nullable<DateTime> exportdatum { get; set; }
		/// <summary>
		/// Copied as stored; this type does no rounding with it.
		/// </summary>
		public double RundungGenauigkeit { get; set; }
		public string buchungskreis { get; set; }
	}
}
