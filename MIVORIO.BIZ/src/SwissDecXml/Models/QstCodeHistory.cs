/*
 * Records one withholding-tax code state for an employee, with canton, number of children and
 * special case. ToString leaves out the employee key and NachzahlungAlsKorr.
 */
namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class QstCodeHistory: IQstCodeHistory {
		public int Id { get; set; }
		public int? KantonKey { get; set; }
		public int Kinder { get; set; }
		public int Sonderfall { get; set; }
		public string QstCode { get; set; }
		public int MitarbeiterKey { get; set; }
		public bool NachzahlungAlsKorr { get; set; }

		public override string ToString() {
			return
				$"QstCodeHistory[Id:{Id}, KantonKey:{KantonKey}, Kinder:{Kinder}, Sonderfall:{Sonderfall}, QstCode:{QstCode}]";
		}
	}
}
