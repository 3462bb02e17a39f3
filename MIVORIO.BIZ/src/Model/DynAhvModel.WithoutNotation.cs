/*
 * Holds one DynAhv row: a line number, a code, a LohnAb to LohnBis band, the four values AnM, AnW,
 * AgM and AgW, and labels and remarks in four language slots. It can be filled from the sal_dynahv
 * entity, whose text columns go through SecureTrim, or from any IDynAhv, whose values are copied
 * unchanged.
 */
using Commons;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;
using System.Collections.Generic;
using System.Resources;

namespace MIVORIO.BIZ.Model
{
	public class DynAhvModel
	{
		public DynAhvModel()
		{
		}

		public DynAhvModel(sal_dynahv source)
		{
			Id = source.Id;
			Zeile = source.Zeile;
			Code = source.Code.SecureTrim();
			Bezeichnung0 = source.Bezeichnung0.SecureTrim();
			Bemerkung0 = source.Bemerkung0.SecureTrim();
			Bezeichnung1 = source.Bezeichnung1.SecureTrim();
			Bemerkung1 = source.Bemerkung1.SecureTrim();
			Bezeichnung2 = source.Bezeichnung2.SecureTrim();
			Bemerkung2 = source.Bemerkung2.SecureTrim();
			Bezeichnung3 = source.Bezeichnung3.SecureTrim();
			Bemerkung3 = source.Bemerkung3.SecureTrim();
			LohnAb = source.Lohn_ab;
			LohnBis = source.Lohn_bis;
			AnM = source.AN_m;
			AnW = source.AN_w;
			AgM = source.AG_m;
			AgW = source.AG_w;
		}

		/// <summary>
		/// Reads Id through IModel, so source must also implement IModel or the cast throws
		/// InvalidCastException; a null Id becomes 0. Strings are copied without trimming, unlike
		/// the entity constructor.
		/// </summary>
		public DynAhvModel(IDynAhv source)
		{
			Id = ((IModel)source).Id.GetValueOrDefault();
			Zeile = source.Zeile;
			Code = source.Code;
			Bezeichnung0 = source.Bezeichnung0;
			Bezeichnung1 = source.Bezeichnung1;
			Bezeichnung2 = source.Bezeichnung2;
			Bezeichnung3 = source.Bezeichnung3;
			Bemerkung0 = source.Bemerkung0;
			Bemerkung1 = source.Bemerkung1;
			Bemerkung2 = source.Bemerkung2;
			Bemerkung3 = source.Bemerkung3;
			LohnAb = source.LohnAb;
			LohnBis = source.LohnBis;
			AnM = source.AnM;
			AnW = source.AnW;
			AgM = source.AgM;
			AgW = source.AgW;
		}

		public int Id { get; set; }
		public int Zeile { get; set; }
		public string Code { get; set; }
		public string Bezeichnung0 { get; set; }
		public string Bezeichnung1 { get; set; }
		public string Bezeichnung2 { get; set; }
		public string Bezeichnung3 { get; set; }
		/// <summary>
		/// Both bounds are copied as stored, and nothing here checks that LohnAb is not above
		/// LohnBis.
		/// </summary>
		public double LohnAb { get; set; }
		public double LohnBis { get; set; }
		public double AnM { get; set; }
		public double AnW { get; set; }
		public double AgM { get; set; }
		public double AgW { get; set; }
		public string Bemerkung0 { get; set; }
		public string Bemerkung1 { get; set; }
		public string Bemerkung2 { get; set; }
		public string Bemerkung3 { get; set; }
	}
}
