/*
 * Holds the Lohnausweis settings for one MitarbeiterStelleKey: the type, several flags,
 * KantonGenehmigung entries, remarks and benefit texts in four language variants, and the cps
 * address block. Id maps onto MitarbeiterStelleKey, and the value in FIRMA_STD marks the
 * company-wide standard record. KantonGenehmigung and AnteilAussendienst are small value holders
 * used by it.
 */
using Commons;
using Payroll.Model;
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Model
{
	public class LohnausweisModel : ModelBase<int>
	{
		/// <summary>
		/// Public, static and writable: IsFirmaStandard compares against its current value, so
		/// changing it changes the result for every instance.
		/// </summary>
		public static int FIRMA_STD = -1;

		/// <summary>
		/// Get and set both pass through to MitarbeiterStelleKey, so only one key is stored.
		/// </summary>
		public override int Id
		{
			get => MitarbeiterStelleKey;

			set
			{
				MitarbeiterStelleKey = value;
			}
		}

		/// <summary>
		/// Starts at -1, equal to FIRMA_STD as initialised, so a new instance reports
		/// IsFirmaStandard as true until a key is assigned.
		/// </summary>
		public int MitarbeiterStelleKey { get; set; } = -1;

		public bool IsFirmaStandard => MitarbeiterStelleKey == FIRMA_STD;

		public LohnausweisTyp LohnausweisTyp { get; set; }
		public bool F_UnentBefoerderung { get; set; }

		public bool G_Kantinenverpflegung { get; set; }

		// Felder 5.2 bis 5.8
		public bool Rz52eingehalten { get; set; }

		/// <summary>
		/// The unsuffixed property holds the base text and the FR, IT and EN ones the other
		/// language variants; Bemerkungen follows the same pattern.
		/// </summary>
		public string GehaltNebenleistungen { get; set; }
		public string GehaltNebenleistungenFR { get; set; }
		public string GehaltNebenleistungenIT { get; set; }
		public string GehaltNebenleistungenEN { get; set; }

		public KantonGenehmigung SpesenReglementGenehmigung { get; set; }
		public KantonGenehmigung ExpatriateGenehmigung { get; set; }
		public KantonGenehmigung MitarbBeteilugungGenehmigung { get; set; }

		// 5.6
		public List<MitBeteiligungOhneStEinkommen> MitBeteiligungOhneStEinkommen { get; set; }

		// 5.7
		public double? UmzugsKostenDurchAG { get; set; }

		// 5.8
		public double? KiZuKostenDurchAusgleichkasse { get; set; }

		// 6.2
		public bool PrivatAnteilGeschAutoBezahlt { get; set; }

		// 6.3
		public bool PrivatAnteilGeschAutoAbzuklären { get; set; }

		// 6.4
		public AnteilAussendienst AnteilAussendienst { get; set; }

		// 7
		public string Bemerkungen { get; set; }

		public string BemerkungenFR { get; set; }
		public string BemerkungenIT { get; set; }
		public string BemerkungenEN { get; set; }

		// cps = continued provision of salary
		public bool ContinuedProvisionOfSalary { get; set; }

		public string cpslastname { get; set; }
		public string cpsfirstname { get; set; }
		public string cpsstreet { get; set; }
		public string cpspostalcode { get; set; }
		public string cpscity { get; set; }
		public string cpscountry { get; set; }
	}

	public class KantonGenehmigung
	{
		public int KantonKey { get; set; }
		public DateTime Date { get; set; }
	}

	public class AnteilAussendienst
	{
		public double? Anteil { get; set; }
		public AnteilAussenDienstTyp AnteilAussenDienstTyp { get; set; }
		public KantonGenehmigung KantonGenehmigung { get; set; }
	}
}
