/*
 * Identifies a payroll run by id and sort key and carries the accounting date that salary entries
 * expose as their Abrechnungsdatum.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class Lohnlauf {
		public int Id { get; set; }
		public int SortKey { get; set; }
		public DateTime AbrechnungsDatum { get; set; }

		public override string ToString() {
			return $"Lohnlauf[Id:{Id}, AbrechnungsDatum:{AbrechnungsDatum:yyyy-MM-dd}]";
		}
	}
}
