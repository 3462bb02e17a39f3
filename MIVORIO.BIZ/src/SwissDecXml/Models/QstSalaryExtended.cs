/*
 * Wraps one annual-calculation row for withholding tax together with its run, wage type, code
 * history, correction, change and job. The ISalary values are derived from these parts instead of
 * being stored.
 */
using System;
using System.Globalization;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class QstSalaryExtended : ISalary {
		public AccountingPeriod AccountingPeriod { get; set; }
		public Lohnlauf Lohnlauf { get; set; }
		public JahresBerechnung JahresBerechnung { get; set; }
		public Lohnart Lohnart { get; set; }
		public QstCodeHistory QstCodeHistory { get; set; }
		public QstCorrection QstCorrection { get; set; }
		public QstMutation Mutation { get; set; }
		public Stelle Stelle { get; set; }
		public int MitarbeiterKey { get; set; }
		/// <summary>
		/// Reads through Lohnlauf without a null check, so Lohnlauf must be set before this
		/// property or ToString is used.
		/// </summary>
		public DateTime Abrechnungsdatum => Lohnlauf.AbrechnungsDatum;
		/// <summary>
		/// Returns -1 when no job is attached, so callers can group entries without a Stelle
		/// instead of failing.
		/// </summary>
		public int StelleKey => Stelle?.Id ?? -1;
		/// <summary>
		/// Unlike StelleKey, these two read Stelle directly, so they require a job. Eintritt is
		/// widened to DateTime? only to match ISalary.
		/// </summary>
		public DateTime? StellenEintritt => Stelle.Eintritt;
		public DateTime? StellenAustritt => Stelle.Austritt;
		/// <summary>
		/// Returns 0 when there is no annual-calculation row, so sums over such entries simply
		/// ignore them.
		/// </summary>
		public double Betrag => JahresBerechnung?.Betrag ?? 0;

		/// <summary>
		/// The amount uses the invariant culture with a third format section for zero. For example,
		/// -0.004 rounds to zero and prints as 0.00 rather than -0.00.
		/// </summary>
		public override string ToString() {
			return "QstSalaryExtended[" +
			       $"Lohnlauf:{Lohnlauf.Id}," +
			       $"Abrechnungsdatum:{Abrechnungsdatum:yyyy-MM-dd}," +
			       $"Id:{JahresBerechnung?.Id}," +
			       $"QstCodeHistory:{QstCodeHistory?.Id}," +
			       $"QstCorr:{QstCorrection?.Id}," +
			       $"Kanton:{QstCodeHistory?.KantonKey}," +
			       $"AccountingPeriod:{AccountingPeriod}," +
			       $"Betrag:{JahresBerechnung?.Betrag.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture)}," +
			       $"Lohnart:{Lohnart?.Id}," +
			       $"Stelle:{Stelle}," +
			       $"TypJahresAuswertung:{Lohnart?.TypJahresAuswertung}]";
		}
	}
}
