/*
 * Describes a withholding-tax correction: Lohnlauf is the run that books it and BetrifftLohnlauf
 * the run it concerns. Code, children, rate, wage and deduction are each held as a
 * BaseValueChange.
 */
namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class QstCorrection {
		public int Id { get; set; }
		public Lohnlauf BetrifftLohnlauf { get; set; }
		public Lohnlauf Lohnlauf { get; set; }
		public BaseValueChange<string> QstCode { get; set; }
		public int KantonKey { get; set; }
		public BaseValueChange<int> Kinder { get; set; }
		public bool VonKstV { get; set; }
		public bool Abgerechnet { get; set; }
		public BaseValueChange<double> Prozentsatz { get; set; }
		public BaseValueChange<double> Lohn { get; set; }
		public BaseValueChange<double> Abzug { get; set; }

		/// <summary>
		/// Both runs are printed through Lohnlauf.ToString, and a null run appears as an empty text
		/// in the interpolated string.
		/// </summary>
		public override string ToString() {
			return
				$"QstCorrection[Id:{Id}, Lohnlauf:{Lohnlauf}, BetrifftLohnlauf:{BetrifftLohnlauf}, QstCode:{QstCode}, KantonKey:{KantonKey}, Kinder:{Kinder}]";
		}
	}
}
