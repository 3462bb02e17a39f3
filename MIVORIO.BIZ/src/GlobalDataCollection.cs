/*
 * Builds the static lookup tables used while importing. First, every nationality name from the
 * older program that has no exactly matching sal_nationalitaeten row is inserted. Then four
 * dictionaries are rebuilt from the database: salutations and nationalities by trimmed name, and
 * towns and banks by key. FillDefaultData must run before any dictionary is read, because the
 * dictionaries stay null until then.
 */
using System.Collections.Generic;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Microsoft.CSharp.RuntimeBinder;
using WL32;

namespace MIVORIO.BIZ
{
	public static class GlobalDataCollection
	{
		public static Dictionary<string, int> dictNationalitaet;
		public static Dictionary<string, int> dictAnreden;
		public static Dictionary<int, Plz_Ort> dictPLZOrt;
		public static Dictionary<int, sal_bankenstamm> dictClearing;
		///<summary>
		///baut ein dictionary auf, welches für das einlesen von SAGE verwendet wird
		///</summary>
		public static void FillDefaultData()
		{
			IOleNationalitaet Nat = (IOleNationalitaet)WinLohn.log.GetObject(mWinLohnLogin.OleNationalitaet);
			// Inside a do-while, continue jumps to the ReadNextRec condition, so an existing name
			// is skipped but the loop still advances.
			if (Nat.ReadFirstRec(0))
			{
				Nationalitaet nt = new Nationalitaet();
				do
				{
					string sWert = Nat.GetTFeld(1);
					// This check matches bezeichnung0 exactly, while the dictionaries below use
					// trimmed names.
					XPBaseCollection c = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_nationalitaeten)));
					CriteriaOperator cr = new BinaryOperator("bezeichnung0", sWert);
					c.Criteria = cr;
					if (c.Count != 0) continue;
					nt.Insert(sWert);

				} while (Nat.ReadNextRec(0));
			}
			dictAnreden = new Dictionary<string, int>();
			foreach (sal_anreden o in new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_anreden))))
			{
				// With duplicate trimmed names the first row wins, so "Herr" and "Herr " both
				// become "Herr" and keep the first key.
				if (!dictAnreden.ContainsKey(o.bezeichnung0.SecureTrim()))
					dictAnreden.Add(o.bezeichnung0.SecureTrim(), o.key_anrede);
			}
			// This dictionary is built after the inserts, so newly added nationalities are
			// included.
			dictNationalitaet = new Dictionary<string, int>();
			foreach (sal_nationalitaeten o in new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_nationalitaeten))))
			{
				if (!dictNationalitaet.ContainsKey(o.bezeichnung0.SecureTrim()))
					dictNationalitaet.Add(o.bezeichnung0.SecureTrim(), o.key_nationalitaet);
			}

			dictPLZOrt = new Dictionary<int, Plz_Ort>();
			foreach (sal_ortschaften o in new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_ortschaften))))
			{
				if (!dictPLZOrt.ContainsKey(o.key_plzortnr))
					dictPLZOrt.Add(o.key_plzortnr, new Plz_Ort(o.plz, o.ort));
			}

			dictClearing = new Dictionary<int, sal_bankenstamm>();
			foreach (sal_bankenstamm o in new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_bankenstamm))))
			{
				// Unlike the other dictionaries, banks are added without a ContainsKey check.
				dictClearing.Add(o.key_bank, o);
			}
		}
	}

	/// <summary>
	/// Holds the postcode and town stored as the values of dictPLZOrt.
	/// </summary>
	public class Plz_Ort
	{
		public string plz;
		public string ort;

		public Plz_Ort(string plz, string ort)
		{
			this.plz = plz;
			this.ort = ort;
		}
	}
}
