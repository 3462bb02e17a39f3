/*
 * Maps a job of an employee to a canton from a given date. The class also serves as its own
 * equality comparer, for example by passing a new instance to Distinct or to a HashSet.
 */
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class StelleKantonMapping : IEqualityComparer<StelleKantonMapping> {
		public int StelleKey { get; set; }
		public int MitarbeiterKey { get; set; }
		public DateTime Eintritt { get; set; }
		public DateTime? Austritt { get; set; }
		public int KantonKey { get; set; }
		public DateTime From { get; set; }

		public override string ToString() {
			return $"FAKStelleKantonVersMapping[Stelle:{StelleKey},MitarbeiterKey:{MitarbeiterKey},Kanton:{KantonKey}]";
		}

		/// <summary>
		/// Equality ignores Eintritt, Austritt and From. Two mappings of the same job, employee and
		/// canton therefore count as one even when their dates differ. Both arguments must be
		/// non-null.
		/// </summary>
		public bool Equals(StelleKantonMapping x, StelleKantonMapping y) {
			return x.StelleKey == y.StelleKey &&
			       x.MitarbeiterKey == y.MitarbeiterKey &&
			       x.KantonKey == y.KantonKey;
		}

		/// <summary>
		/// Int32.GetHashCode returns the value itself, so the hash is a plain XOR. For example,
		/// keys 3, 3, 5 give 5, the same hash as 0, 0, 5. Such collisions only cost lookup time,
		/// because Equals decides.
		/// </summary>
		public int GetHashCode(StelleKantonMapping obj) {
			return obj.StelleKey.GetHashCode() ^ obj.MitarbeiterKey.GetHashCode() ^ obj.KantonKey.GetHashCode();
		}
	}
}
