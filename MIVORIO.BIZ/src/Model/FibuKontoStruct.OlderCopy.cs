/*
 * Represents one financial account from sal_fibukonto, with its number, four language labels,
 * parent link, type and activation values and the Topal ids. It implements IModel<int> by exposing
 * key_konto as Id.
 */
using Commons;
using Commons.API.i18n;
using Payroll.Model;
using System;

namespace MIVORIO.BIZ.Model
{
	public class FibuKontoStruct : I18nBezeichnung, IModel<int>
	{
		public FibuKontoStruct()
		{
		}

		/// <summary>
		/// Text columns go through SecureTrim; fk_waehrung uses ?. so a row with no currency gives
		/// null instead of throwing, while source.key must be non-null. fk_mwst is not set here.
		/// </summary>
		public FibuKontoStruct(sal_fibukonto source)
		{
			key_konto = source.key.key_konto;
			fibukontonr = source.fibukontonr.SecureTrim();
			bemerkung = source.bemerkung.SecureTrim();
			Bezeichnung0 = source.bezeichnung0.SecureTrim();
			Bezeichnung1 = source.bezeichnung1.SecureTrim();
			Bezeichnung2 = source.bezeichnung2.SecureTrim();
			Bezeichnung3 = source.bezeichnung3.SecureTrim();
			endstufe = source.endstufe;
			fk_waehrung = source.fk_waehrung?.key_waehrung;
			kontoart = source.kontoart;
			kontotyp = source.kontotyp;
			kstaktiv = source.kstaktiv;
			s3aktiv = source.s3aktiv;
			s4aktiv = source.s4aktiv;
			TopalID = source.TopalID;
			TopalGUID = source.TopalGUID;
			fk_parent = source.fk_parent;
		}

		/// <summary>
		/// Reads and writes key_konto, so Id and key_konto always hold the same value.
		/// </summary>
		public int Id { get => key_konto; set => key_konto = value; }
		public int key_konto { get; set; }
		public string fibukontonr { get; set; }
		public string Bezeichnung0 { get; set; }
		public string Bezeichnung1 { get; set; }
		public string Bezeichnung2 { get; set; }
		public string Bezeichnung3 { get; set; }
		public Nullable<int> fk_parent { get; set; }
		public Nullable<int> endstufe { get; set; }
		public Nullable<int> kontotyp { get; set; }
		public Nullable<int> kontoart { get; set; }
		public Nullable<int> fk_waehrung { get; set; }
		public Nullable<int> fk_mwst { get; set; }
		public Nullable<int> kstaktiv { get; set; }
		public string bemerkung { get; set; }
		public Nullable<int> s3aktiv { get; set; }
		public Nullable<int> s4aktiv { get; set; }
		public Nullable<int> TopalID { get; set; }
		public Nullable<Guid> TopalGUID { get; set; }
	}
}
