/*
 * Holds, for one fk_loa, a set of boolean LA_* flags plus label texts for LA_14 and LA_15 in four
 * slots each and a remark. The constructor fills them from a sal_lauweis_loa entity.
 */
using Commons;

namespace MIVORIO.BIZ.Model
{
	public class LohnausweisStruct
	{
		public LohnausweisStruct()
		{
		}

		/// <summary>
		/// Copies fk_loa and each LA_* flag unchanged and passes the eight label strings and
		/// bemerkung through SecureTrim; each property below is set here, so a new property also
		/// needs a line in this constructor.
		/// </summary>
		public LohnausweisStruct(sal_lauweis_loa source)
		{
			fk_loa = source.fk_loa;
			LA_1 = source.LA_1;
			LA_21 = source.LA_21;
			LA_22 = source.LA_22;
			LA_23 = source.LA_23;
			LA_3 = source.LA_3;
			LA_4 = source.LA_4;
			LA_5 = source.LA_5;
			LA_6 = source.LA_6;
			LA_7 = source.LA_7;
			LA_8 = source.LA_8;
			LA_9 = source.LA_9;
			LA_101 = source.LA_101;
			LA_102 = source.LA_102;
			LA_11 = source.LA_11;
			LA_12 = source.LA_12;
			LA_1311 = source.LA_1311;
			LA_1312 = source.LA_1312;
			LA_1321 = source.LA_1321;
			LA_1322 = source.LA_1322;
			LA_1323 = source.LA_1323;
			LA_133 = source.LA_133;
			LA_14 = source.LA_14;
			LA_15 = source.LA_15;
			LA_15_Bezeichnung0 = source.LA_15_Bezeichnung0.SecureTrim();
			LA_15_Bezeichnung1 = source.LA_15_Bezeichnung1.SecureTrim();
			LA_15_Bezeichnung2 = source.LA_15_Bezeichnung2.SecureTrim();
			LA_15_Bezeichnung3 = source.LA_15_Bezeichnung3.SecureTrim();
			LA_14_Bezeichnung0 = source.LA_14_Bezeichnung0.SecureTrim();
			LA_14_Bezeichnung1 = source.LA_14_Bezeichnung1.SecureTrim();
			LA_14_Bezeichnung2 = source.LA_14_Bezeichnung2.SecureTrim();
			LA_14_Bezeichnung3 = source.LA_14_Bezeichnung3.SecureTrim();
			bemerkung = source.bemerkung.SecureTrim();
			LA_F = source.LA_F;
			LA_G = source.LA_G;
		}

		/// <summary>
		/// The only integer field; it is copied from the entity without any check.
		/// </summary>
		public int fk_loa { get; set; }
		public bool LA_1 { get; set; }
		public bool LA_21 { get; set; }
		public bool LA_22 { get; set; }
		public bool LA_23 { get; set; }
		public bool LA_3 { get; set; }
		public bool LA_4 { get; set; }
		public bool LA_5 { get; set; }
		public bool LA_6 { get; set; }
		public bool LA_7 { get; set; }
		public bool LA_8 { get; set; }
		public bool LA_9 { get; set; }
		public bool LA_101 { get; set; }
		public bool LA_102 { get; set; }
		public bool LA_11 { get; set; }
		public bool LA_12 { get; set; }
		public bool LA_1311 { get; set; }
		public bool LA_1312 { get; set; }
		public bool LA_1321 { get; set; }
		public bool LA_1322 { get; set; }
		public bool LA_1323 { get; set; }
		public bool LA_133 { get; set; }
		public bool LA_14 { get; set; }
		public bool LA_15 { get; set; }
		public bool LA_F { get; set; }
		public bool LA_G { get; set; }
		/// <summary>
		/// LA_15 and LA_14 each carry four label slots numbered 0 to 3, like the Bezeichnung fields
		/// of the other models.
		/// </summary>
		public string LA_15_Bezeichnung0 { get; set; }
		public string LA_15_Bezeichnung1 { get; set; }
		public string LA_15_Bezeichnung2 { get; set; }
		public string LA_15_Bezeichnung3 { get; set; }
		public string LA_14_Bezeichnung0 { get; set; }
		public string LA_14_Bezeichnung1 { get; set; }
		public string LA_14_Bezeichnung2 { get; set; }
		public string LA_14_Bezeichnung3 { get; set; }
		public string bemerkung { get; set; }
	}
}
