/*
 * Ties an insurance key and a canton key to a start date. The keys are fixed at construction,
 * while From can still be moved later.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class StelleVersMapping {
		public StelleVersMapping(int versicherungKey, int kantonKey, DateTime from) {
			VersicherungKey = versicherungKey;
			KantonKey = kantonKey;
			From = from;
		}

		public int VersicherungKey { get; }
		public int KantonKey { get; }
		public DateTime From { get; set; }

		public override string ToString() {
			return $"StelleVersMapping[VersicherungKey:{VersicherungKey},KantonKey:{KantonKey}, From:{From:yyyy-MM-dd}]";
		}
	}
}
