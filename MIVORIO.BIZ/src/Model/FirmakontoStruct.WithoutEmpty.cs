/*
 * Holds one company account row as a plain property bag with no constructor logic, so every
 * property starts at its type default.
 */
using System;

namespace MIVORIO.BIZ.Model
{
	public class FirmakontoStruct
	{
		public int kontoid { get; set; }
		public int fk_firma { get; set; }
		public int auszahlungstyp { get; set; }
		public string kontonr { get; set; }
		public Nullable<int> fk_fibu { get; set; }
		public Nullable<int> fk_clearing { get; set; }
		public Nullable<int> fk_waehrung { get; set; }
		public string Institut { get; set; }
		public int sortorder { get; set; }
		/// <summary>
		/// Both bounds are nullable, and nothing here checks that fromdate precedes todate.
		/// </summary>
		public Nullable<DateTime> fromdate { get; set; }
		public Nullable<DateTime> todate { get; set; }
		public Nullable<DateTime> insertdate { get; set; }
		public string insertuser { get; set; }
		public string insertmachine { get; set; }
	}
}
