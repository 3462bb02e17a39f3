/*
 * Carries one withholding-tax change for a canton: its reason and type codes, the date it takes
 * effect, an optional place and whether it has been sent.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class QstMutation {
		public int Id { get; set; }
		public int? Ort { get; set; }
		public bool Gesendet { get; set; }
		public int Grund { get; set; }
		public int Typ { get; set; }
		public DateTime GültigAb { get; set; }
		public string Kanton { get; set; }

		public override string ToString() {
			return "QstMutation[" +
			       $"Id:{Id}," +
			       $"Grund:{Grund}," +
			       $"Typ:{Typ}," +
			       $"Kanton:{Kanton}," +
			       $"GültigAb:{GültigAb:yyyy-MM-dd}," +
			       $"Ort:{Ort}]";
		}
	}
}
