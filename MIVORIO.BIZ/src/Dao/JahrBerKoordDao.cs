/*
 * Maintains sal_jahrberkoord rows: it hands out the next integer key, deletes rows by their
 * fk_lchist or fk_jahr value, and rebuilds rows for a list of sal_jahr records. Create loads the
 * code mapping for one lchist key through the injected LohncodeMAHistMappingDao. For each year it
 * first deletes that year's existing rows. If the year's FK_Lohnart appears both in the evaluation
 * list and in the lohnart dictionary, ExtractAndSaveLohnartCode picks mapping entries by the
 * lohnart's TypJahresAuswertung, and one row is built per entry. All new rows are saved together
 * at the end, in the session given to Create.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using NLog;
using StructureMap;
using Commons;
using MIVORIO.BIZ.Model;
using System;

namespace MIVORIO.BIZ.Dao
{
	[Singleton]
	public class JahrBerKoordDao : BaseDao<sal_jahrberkoord, int>
	{
		readonly static NLog.ILogger Logger = LogManager.GetCurrentClassLogger();
		readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao;


		public JahrBerKoordDao(LohncodeMAHistMappingDao lohncodeMaHistMappingDao) {
			_lohncodeMaHistMappingDao = lohncodeMaHistMappingDao;
		}

		/// <summary>
		/// Always queries XpoDefault.Session, even when other methods here work in a passed
		/// session.
		/// </summary>
		public override int GetNextKey(object arg = null)
		{
			// Max() over an empty table has no value to return, so the first key is then 1.
			return ((from kt in new XPQuery<sal_jahrberkoord>(XpoDefault.Session) select (int?)kt.key_jahrberkoor).Max() ?? 0) + 1;
		}

		/// <summary>
		/// Removes every row whose fk_lchist equals lcHistKey, for example 12 gives the criteria
		/// fk_lchist == 12, always through XpoDefault.Session.
		/// </summary>
		public void DeleteFromLCHist(int lcHistKey)
		{
			XPCollection<sal_jahrberkoord> jbcs = new XPCollection<sal_jahrberkoord>(XpoDefault.Session)
			{
				Criteria = CriteriaOperator.Parse(string.Format("fk_lchist == {0}", lcHistKey))
			};
            XpoDefault.Session.Delete(jbcs);
		}

		/// <summary>
		/// Removes every row of year jKey; with a null session it falls back to XpoDefault.Session,
		/// so Create can run the delete in the same session as its inserts.
		/// </summary>
		public void DeleteFromJahr(int jKey, global::DevExpress.Xpo.Session session = null)
		{
			Logger.Debug(String.Format("Deleting sal_jahrberkoord for sal_jahr {0}", jKey));
			if (session == null)
			{
				session = XpoDefault.Session;
			}
			XPCollection<sal_jahrberkoord> jbcs = new XPCollection<sal_jahrberkoord>(session)
			{
				Criteria = CriteriaOperator.Parse(string.Format("fk_jahr == {0}", jKey))
			};
			session.Delete(jbcs);
		}

		public void Create(Session session, Dictionary<int, sal_lohnarten> lohnartenMappings, List<sal_lohnarten> listLoaDataTypJahresAuswertung, int lchist, List<sal_jahr> jahrList)
		{
			LohncodeHistMappingModel percodes = _lohncodeMaHistMappingDao.Load(session, lchist);
			// Returning here comes before any delete, so with no mapping the existing rows of
			// every year stay untouched.
			if (percodes == null) return; 
			List<sal_jahrberkoord> createdList = new List<sal_jahrberkoord>();
			foreach (var salJahr in jahrList)
			{
				// The delete runs for every year, so a year whose lohnart fails the check below
				// ends up with no rows at all.
				DeleteFromJahr(salJahr.Key_Jahr, session);
				// The !All(!=) test is true only when some list entry has key.Key_Lohnart equal to
				// the year's FK_Lohnart; the dictionary lookup must also yield a non-null lohnart.
				if (!listLoaDataTypJahresAuswertung.All(t => t.key.Key_Lohnart != salJahr.FK_Lohnart) && lohnartenMappings.TryGetValue(salJahr.FK_Lohnart, out sal_lohnarten sl) && sl != null)
				{
					var typJahresAuswertung = sl.TypJahresAuswertung;
					foreach (var lohncodeHistMappingModelEntry in ExtractAndSaveLohnartCode((TypJahresAuswertung)typJahresAuswertung.Value, salJahr, percodes))
					{
						// fk_vers reads key_versicherung from FkVersicherung, so every selected
						// entry needs a non-null FkVersicherung; VersCtrl is stored as its int
						// value.
						createdList.Add(
						new sal_jahrberkoord(session)
						{
							Lohncode = lohncodeHistMappingModelEntry.VersCode,
							fk_jahr = salJahr.Key_Jahr,
							fk_vers = lohncodeHistMappingModelEntry.FkVersicherung.key_versicherung,
							IsUeberschuss = lohncodeHistMappingModelEntry.IsUeberschuss,
							fk_lchist = lohncodeHistMappingModelEntry.FkLohncodeHist,
							VersTyp = lohncodeHistMappingModelEntry.VersTyp,
							VersCtrl = (int)lohncodeHistMappingModelEntry.VersCtrl
						});
						Logger.Debug($"==> inserting new salJahrBerKoord for KeyJahr {salJahr.Key_Jahr}");
						
					}
				}
			}
			// One call stores all rows built for all years, in the session passed to Create.
			session.Save(createdList);
		}

		/// <summary>
		/// Appends only the non-null entries to source and returns that same list, so result is
		/// filled in place.
		/// </summary>
		private static IEnumerable<LohncodeHistMappingModelEntry> AddMappings(List<LohncodeHistMappingModelEntry> source, IEnumerable<LohncodeHistMappingModelEntry> entries) {
			source.AddRange(entries.Where(item => item != null));
			return source;
		}

		/// <summary>
		/// Only selects entries; the rows are built and saved by Create. Returns an empty list for
		/// None, for types not handled, and for lohnart numbers not listed under BVG, KTG_AN and
		/// KTG_UVG_AN.
		/// </summary>
		private IEnumerable<LohncodeHistMappingModelEntry> ExtractAndSaveLohnartCode(TypJahresAuswertung typJahresAuswertung, sal_jahr salJahr, LohncodeHistMappingModel model)
		{
			List<LohncodeHistMappingModelEntry> result = new List<LohncodeHistMappingModelEntry>();
			switch (typJahresAuswertung)
			{
				case TypJahresAuswertung.None: return result;
				case TypJahresAuswertung.Alvn:
				case TypJahresAuswertung.FinSt_Komm_Hinter:
				case TypJahresAuswertung.FinSt_Komm_Verg:
				case TypJahresAuswertung.FinSt_Kant_Hinter:
				case TypJahresAuswertung.FinSt_Kant_Verg:
				case TypJahresAuswertung.FinSt_Kant_Teil4_Verg:
				case TypJahresAuswertung.FinSt_Kant_Teil4:
					// The Alvn and all FinSt types share the AHV control lookup.
					return AddMappings(result, model.FindByVersCtrls(LohncodePerson.AHV.AsList()));
				case TypJahresAuswertung.KTG_KVG_UVG: return AddMappings(result, model.FindByVersCtrls(new List<LohncodePerson>() { LohncodePerson.KIGA, LohncodePerson.KTG_KVG }));
				// Ten types, from AHV_IV_EO to FinSt_Teil2, share the ALV lookup.
				case TypJahresAuswertung.AHV_IV_EO:
				case TypJahresAuswertung.ALV:
				case TypJahresAuswertung.ALVZ:
				case TypJahresAuswertung.FAK:
				case TypJahresAuswertung.VK:
				case TypJahresAuswertung.AHV_Rentner:
				case TypJahresAuswertung.AHV_Freibetrag:
				case TypJahresAuswertung.Bruttolohn:
				case TypJahresAuswertung.Qstn_Teil2:
				case TypJahresAuswertung.FinSt_Teil2:
					return AddMappings(result, model.FindByVersCtrl(LohncodePerson.ALV));
				// Each of the three UVG types uses both the NBU and BU controls, not only the one
				// its name mentions.
				case TypJahresAuswertung.UVG:
				case TypJahresAuswertung.UVG_NBU:
				case TypJahresAuswertung.UVG_BU:
					return AddMappings(result, model.FindByVersCtrls(new List<LohncodePerson>() { LohncodePerson.UVG_NBU, LohncodePerson.UVG_BU }));
				// Under BVG the year's lohnart number picks the control: 50500 gives BVG_AG, 50520
				// gives BVG_AG_Sonderbeitrag, anything else gives no entries.
				case TypJahresAuswertung.BVG:
					switch (salJahr.FK_Lohnart)
					{
						case 50500: return AddMappings(result, model.FindByVersCtrl(LohncodePerson.BVG_AG));
						case 50520: return AddMappings(result, model.FindByVersCtrl(LohncodePerson.BVG_AG_Sonderbeitrag));
						default: break;
					}
					return result;
				case TypJahresAuswertung.BVG_AG_BVG_NonBVG:
					return AddMappings(result, model.FindByVersCtrls(new List<LohncodePerson>() { LohncodePerson.BVG_AG, LohncodePerson.BVG_AG_Sonderbeitrag }));
				// These four cases filter by the Ueberschuss flag and VersTyp instead of VersCtrl:
				// the UV types pass false, the MIT types true, with the BVG_AG or PK_AN number as
				// VersTyp.
				case TypJahresAuswertung.BVG_AN_NonBVG_UV:
					return AddMappings(result, model.FindByUeberschussAndVersTyp(false, ((int)LohncodePerson.BVG_AG).AsList()));
				case TypJahresAuswertung.PK_NonBVG_AN_UV:
					return AddMappings(result, model.FindByUeberschussAndVersTyp(false, ((int)LohncodePerson.PK_AN).AsList()));
				case TypJahresAuswertung.BVG_AN_NonBVG_MIT:
					return AddMappings(result, model.FindByUeberschussAndVersTyp(true, ((int)LohncodePerson.BVG_AG).AsList()));
				case TypJahresAuswertung.PK_NonBVG_AN_MIT:
					return AddMappings(result, model.FindByUeberschussAndVersTyp(true, ((int)LohncodePerson.PK_AN).AsList()));					
				case TypJahresAuswertung.AN_BVG:
					return AddMappings(result, model.FindByVersCtrls(new List<LohncodePerson> { LohncodePerson.BVG_AN, LohncodePerson.BVG_AN_NOCHNET }));
				// KTG_AN picks BVG_AN entries by lohnart 50600 or 50610; KTG_UVG_AN below picks
				// PK_AN entries by 50400 or 50410.
				case TypJahresAuswertung.KTG_AN:
					switch (salJahr.FK_Lohnart)
					{
						case 50600: return AddMappings(result, model.FindByVersCtrl(LohncodePerson.BVG_AN));
						case 50610: return AddMappings(result, model.FindByVersCtrl(LohncodePerson.BVG_AN_NOCHNET));
						default: break;
					}
					return result;
				case TypJahresAuswertung.AN_PK: return AddMappings(result, model.FindByVersCtrls(new List<LohncodePerson> { LohncodePerson.PK_AN, LohncodePerson.PK_AN_NOCHNET }));
				case TypJahresAuswertung.KTG_UVG_AN:
					switch (salJahr.FK_Lohnart)
					{
						case 50400: return AddMappings(result, model.FindByVersCtrl(LohncodePerson.PK_AN));
						case 50410: return AddMappings(result, model.FindByVersCtrl(LohncodePerson.PK_AN_NOCHNET));
						default: break;
					}
					return result;
				default: break;
			}
			return result;
		}
	}
}
