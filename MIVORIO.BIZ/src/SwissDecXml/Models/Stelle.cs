/*
 * A job with its id, start date and optional end date; a null Austritt prints as empty.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class Stelle {
		public int Id { get; set; }
		public DateTime Eintritt { get; set; }
		public DateTime? Austritt { get; set; }

		public override string ToString() {
			return $"Stelle[Id:{Id}, Eintritt:{Eintritt:yyyy-MM-dd}, Austritt:{Austritt:yyyy-MM-dd}]";
		}
	}
}
