/*
 * Holds the salary-certificate settings of one wage type: nullable flags, a remark, and four label
 * slots each for the LA_14 and LA_15 groups. An instance is built either as a copy of another
 * instance or from a sal_lauweis_loa record. The record path passes every label through
 * Helper.SecureTrim but takes the flags as they are. Bemerkung is not set from the record, so it
 * keeps its default of null.
 */
using Commons;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class LohnausweisAttributes {
		public LohnausweisAttributes() { }

		/// <summary>
		/// Copies every value one to one, including Bemerkung. Because source is read directly, it
		/// must not be null. Strings are immutable, so the copy and the source stay independent
		/// when either is changed later.
		/// </summary>
		public LohnausweisAttributes(LohnausweisAttributes source) {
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
			Bemerkung = source.Bemerkung;
			LA_14 = source.LA_14;
			LA_15 = source.LA_15;
			LA_15_Bezeichnung0 = source.LA_15_Bezeichnung0;
			LA_15_Bezeichnung1 = source.LA_15_Bezeichnung1;
			LA_15_Bezeichnung2 = source.LA_15_Bezeichnung2;
			LA_15_Bezeichnung3 = source.LA_15_Bezeichnung3;
			LA_14_Bezeichnung0 = source.LA_14_Bezeichnung0;
			LA_14_Bezeichnung1 = source.LA_14_Bezeichnung1;
			LA_14_Bezeichnung2 = source.LA_14_Bezeichnung2;
			LA_14_Bezeichnung3 = source.LA_14_Bezeichnung3;
		}

		/// <summary>
		/// Only the label strings are transformed here. A null flag in the record stays null rather
		/// than becoming false.
		/// </summary>
		public LohnausweisAttributes(sal_lauweis_loa loa) {
			LA_1 = loa.LA_1;
			LA_21 = loa.LA_21;
			LA_22 = loa.LA_22;
			LA_23 = loa.LA_23;
			LA_3 = loa.LA_3;
			LA_4 = loa.LA_4;
			LA_5 = loa.LA_5;
			LA_6 = loa.LA_6;
			LA_7 = loa.LA_7;
			LA_8 = loa.LA_8;
			LA_9 = loa.LA_9;
			LA_101 = loa.LA_101;
			LA_102 = loa.LA_102;
			LA_11 = loa.LA_11;
			LA_12 = loa.LA_12;
			LA_1311 = loa.LA_1311;
			LA_1312 = loa.LA_1312;
			LA_1321 = loa.LA_1321;
			LA_1322 = loa.LA_1322;
			LA_1323 = loa.LA_1323;
			LA_133 = loa.LA_133;
			LA_14 = loa.LA_14;
			LA_15 = loa.LA_15;
			LA_15_Bezeichnung0 = Helper.SecureTrim(loa.LA_15_Bezeichnung0);
			LA_15_Bezeichnung1 = Helper.SecureTrim(loa.LA_15_Bezeichnung1);
			LA_15_Bezeichnung2 = Helper.SecureTrim(loa.LA_15_Bezeichnung2);
			LA_15_Bezeichnung3 = Helper.SecureTrim(loa.LA_15_Bezeichnung3);
			LA_14_Bezeichnung0 = Helper.SecureTrim(loa.LA_14_Bezeichnung0);
			LA_14_Bezeichnung1 = Helper.SecureTrim(loa.LA_14_Bezeichnung1);
			LA_14_Bezeichnung2 = Helper.SecureTrim(loa.LA_14_Bezeichnung2);
			LA_14_Bezeichnung3 = Helper.SecureTrim(loa.LA_14_Bezeichnung3);
		}


		/// <summary>
		/// Being nullable gives each flag three states, and consumers can tell "not set" (null)
		/// apart from an explicit false.
		/// </summary>
		public bool? LA_1 { get; set; }
		public bool? LA_21 { get; set; }
		public bool? LA_22 { get; set; }
		public bool? LA_23 { get; set; }
		public bool? LA_3 { get; set; }
		public bool? LA_4 { get; set; }
		public bool? LA_5 { get; set; }
		public bool? LA_6 { get; set; }
		public bool? LA_7 { get; set; }
		public bool? LA_8 { get; set; }
		public bool? LA_9 { get; set; }
		public bool? LA_101 { get; set; }
		public bool? LA_102 { get; set; }
		public bool? LA_11 { get; set; }
		public bool? LA_12 { get; set; }
		public bool? LA_1311 { get; set; }
		public bool? LA_1312 { get; set; }
		public bool? LA_1321 { get; set; }
		public bool? LA_1322 { get; set; }
		public bool? LA_1323 { get; set; }
		public bool? LA_133 { get; set; }
		public string Bemerkung { get; set; }
		public bool? LA_14 { get; set; }
		public bool? LA_15 { get; set; }
		/// <summary>
		/// The labels for the two groups live in slots numbered 0 to 3. This is the same numbering
		/// that SalaryExtended uses for its LoaBezeichnung texts.
		/// </summary>
		public string LA_15_Bezeichnung0 { get; set; }
		public string LA_15_Bezeichnung1 { get; set; }
		public string LA_15_Bezeichnung2 { get; set; }
		public string LA_15_Bezeichnung3 { get; set; }
		public string LA_14_Bezeichnung0 { get; set; }
		public string LA_14_Bezeichnung1 { get; set; }
		public string LA_14_Bezeichnung2 { get; set; }
		public string LA_14_Bezeichnung3 { get; set; }
	}
}
