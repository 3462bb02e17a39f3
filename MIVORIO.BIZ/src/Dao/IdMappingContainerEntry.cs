/*
 * Holds one mapping entry: a key, a LohncodePerson and a code, plus an optional lohncode key and
 * optional records per category. IdMappingContainer selects and reads entries by which of these
 * records are non-null.
 */
using Commons;
using static Commons.API.Data;

namespace MIVORIO.BIZ.Dao
{
	public class IdMappingContainerEntry
	{
		/// <summary>
		/// Every argument after versTyp defaults to null, so an entry can carry any subset of
		/// category records. A category counts as present for IdMappingContainer only when its
		/// record is non-null.
		/// </summary>
		public IdMappingContainerEntry(int versKey, LohncodePerson versCtrl, string versCode, int? versTyp, ILohnCodeKey lohncodesKey = null, sal_dynahv ahv = null, sal_dynfak fak = null, sal_dynpk pk = null, sal_dynsuva suva = null, sal_bvgtabellen bvg = null, sal_firmaversicherungen firmaVers = null)
		{
			VersKey = versKey;

			LohncodesKey = lohncodesKey;
			VersCode = versCode;

			Fak = fak;
			Pk = pk;
			Suva = suva;
			Ahv = ahv;
			Bvg = bvg;

			FirmaVers = firmaVers;

			VersCtrl = versCtrl;

			VersTyp = versTyp;
		}

		public int VersKey { get; }
		/// <summary>
		/// This is the only property that can change after construction.
		/// </summary>
		public string VersCode { get; set; }

		public ILohnCodeKey LohncodesKey { get; }
		public sal_dynfak Fak { get; }
		public sal_dynpk Pk { get; }
		public sal_dynsuva Suva { get; }
		public sal_dynahv Ahv { get; }
		public sal_bvgtabellen Bvg { get; }
		public sal_firmaversicherungen FirmaVers { get; }
		public LohncodePerson VersCtrl { get; }
		public int? VersTyp { get; }

		public override string ToString()
		{
			// VersCtrl and VersTyp are left out of this text.
			return $"IdMappingContainerEntry[VersKey:{VersKey}, VersCode:{VersCode}," +
					$"LohncodesKey:{LohncodesKey}, Fak:{Fak}, Pk:{Pk}, Suva:{Suva}, Ahv:{Ahv}, Bvg:{Bvg}, FirmaVers:{FirmaVers} ]";
		}
	}
}
