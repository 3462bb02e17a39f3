/*
 * Manages the wage-type records (sal_lohnarten) of the standard company through DevExpress XPO:
 * reading them by status, flags and year-end evaluation type, creating and updating them from two
 * input shapes, and moving a record to a new number. Most readers build an XPCollection with a
 * criteria string on either the passed session or XpoDefault.Session, so which objects come back
 * depends on the session the caller supplies. Writes that touch dependent data go through the two
 * DAOs handed to the constructor, one for individual bases and one for salary-certificate
 * (Lohnausweis) rows, which the list Save and ChangeLohnartKey keep in step with the records. Keys
 * built here take their company part from Firma.StandardFirmaData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using NLog;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Derives from Basis and overrides GetUniqueKey; static members read through
	/// XpoDefault.Session directly, while the instance members that write dependent data need the
	/// two DAOs.
	/// </summary>
	public class Lohnart : Basis
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The net wage, the wage type whose amount is paid out (70000, as the payment messages name it).
		/// </summary>
		public const int NETTO = 70000;

		/// <summary>
		/// Salary-certificate DAO: ChangeLohnartKey copies its rows to the new number, and the list
		/// Save deletes and rewrites them.
		/// </summary>
		private readonly LA_Loa _LAloaDao;
		/// <summary>
		/// Individual-bases DAO; the list Save reads all current assignments from it once, then
		/// adds or removes single base links per wage type.
		/// </summary>
		private readonly LohnartIndivBasen _lohnartIndivBasenDao;
		/// <summary>
		/// Fills each of bezeichnung0 to bezeichnung3 from the source only where the target's
		/// value, after SecureTrim, is null, empty or whitespace, so an existing description
		/// survives; CopyAttributes runs it before it may overwrite all four when asked to.
		/// </summary>
		private readonly Action<SalaryItem, sal_lohnarten> UpdateBezeichnungenIfEmpty = (source, target) =>
		{
			if (string.IsNullOrWhiteSpace(target.bezeichnung0.SecureTrim()))
			{
				target.bezeichnung0 = source.bezeichnung0.SecureTrim();
			}
			if (string.IsNullOrWhiteSpace(target.bezeichnung1.SecureTrim()))
			{
				target.bezeichnung1 = source.bezeichnung1.SecureTrim();
			}
			if (string.IsNullOrWhiteSpace(target.bezeichnung2.SecureTrim()))
			{
				target.bezeichnung2 = source.bezeichnung2.SecureTrim();
			}
			if (string.IsNullOrWhiteSpace(target.bezeichnung3.SecureTrim()))
			{
				target.bezeichnung3 = source.bezeichnung3.SecureTrim();
			}
		};

		/// <summary>
		/// Both DAOs are stored as given; the list Save, UpdateIndivBasen and ChangeLohnartKey are
		/// the members that use them.
		/// </summary>
		public Lohnart(LA_Loa LAloaDao, LohnartIndivBasen lohnartIndivBasenDao)
		{
			_LAloaDao = LAloaDao;
			_lohnartIndivBasenDao = lohnartIndivBasenDao;
		}

		/// <summary>
		/// Re-keys a wage type: copies the record under targetKey, copies its individual bases and
		/// certificate data, then deletes the source's bases, certificate row and record, all in
		/// one session passed by ExecuteInOneSeparateTransaction. A target of zero or less, or a
		/// missing source, only logs an error and returns, so the caller gets no signal. The error
		/// callback rethrows as ManagedException. Example: 5010 to 5011 leaves a 5011 record
		/// carrying the old flags and no 5010 record.
		/// </summary>
		public void ChangeLohnartKey(int sourceKey, int targetKey)
		{
			BizHelper.ExecuteInOneSeparateTransaction(session =>
			{
				Logger.Debug($"Changing LohnartKey from {sourceKey} to {targetKey}");

				if (targetKey <= 0)
				{
					Logger.Error($"Cannot change LohnartKey, target key is <=0: {targetKey}");
					return;
				}

				// Looks the source up under the standard company of this session; GetObjectByKey
				// gives null when it is absent.
				var lohnart = session.GetObjectByKey<sal_lohnarten>(new LohnartenKey(sourceKey, Firma.StandardFirmaData(session)));
				if (lohnart == null)
				{
					Logger.Error($"Cannot change LohnartKey, source key was not found: {sourceKey}");
					return;
				}

				Logger.Debug($"Copying lohnart info from {sourceKey} to {targetKey}");

				// Audit fields take the current time, machine and logged-in user; every other
				// field is copied one by one, so a new column on sal_lohnarten must be added here
				// or the re-keyed record loses it. Standard and deleted are not in this list and
				// keep whatever the new object starts with.
				var newLohnart = new sal_lohnarten(session)
				{
					key = new LohnartenKey(targetKey, Firma.StandardFirmaData(session)),
					insertdate = DateTime.Now,
					insertmachine = Environment.MachineName,
					insertuser = SessionManager.Current.LoggedInUser.Loginname,
					aufabrundungsdelta = lohnart.aufabrundungsdelta,
					ansatz = lohnart.ansatz,
					b_abzug = lohnart.b_abzug,
					b_ansatzenable = lohnart.b_ansatzenable,
					b_basislohnart = lohnart.b_basislohnart,
					b_betrag = lohnart.b_betrag,
					b_einheitenable = lohnart.b_einheitenable,
					b_hilfslohnart = lohnart.b_hilfslohnart,
					b_immersichtbar = lohnart.b_immersichtbar,
					b_kumulativ = lohnart.b_kumulativ,
					b_leistdritter = lohnart.b_leistdritter,
					b_mehrfacheingabe = lohnart.b_mehrfacheingabe,
					b_netto = lohnart.b_netto,
					b_nichtrechnen = lohnart.b_nichtrechnen,
					b_pflichtahv = lohnart.b_pflichtahv,
					b_pflichtalv = lohnart.b_pflichtalv,
					b_pflichtbvg = lohnart.b_pflichtbvg,
					b_pflichtkk = lohnart.b_pflichtkk,
					b_pflichtktg = lohnart.b_pflichtktg,
					b_pflichtpk = lohnart.b_pflichtpk,
					b_pflichtsteuer = lohnart.b_pflichtsteuer,
					b_pflichtsuva = lohnart.b_pflichtsuva,
					b_pflichtuvgz = lohnart.b_pflichtuvgz,
					b_unsichtbar = lohnart.b_unsichtbar,
					b_vorgabe = lohnart.b_vorgabe,
					STDBezeichnung = lohnart.STDBezeichnung,
					bezeichnung0 = lohnart.bezeichnung0,
					bezeichnung1 = lohnart.bezeichnung1,
					bezeichnung2 = lohnart.bezeichnung2,
					bezeichnung3 = lohnart.bezeichnung3,
					d_anzrep = lohnart.d_anzrep,
					d_genauigkeit = lohnart.d_genauigkeit,
					einheit = lohnart.einheit,
					fk_aufrechloa = lohnart.fk_aufrechloa,
					fk_dritterloa = lohnart.fk_dritterloa,
					StatistikKuerzel = lohnart.StatistikKuerzel,
					fromdate = lohnart.fromdate,
					lc_feld1 = lohnart.lc_feld1,
					lc_feld2 = lohnart.lc_feld2,
					lc_feld3 = lohnart.lc_feld3,
					lc_feld4 = lohnart.lc_feld4,
					lc_individuell = lohnart.lc_individuell,
					lc_operator1 = lohnart.lc_operator1,
					lc_operator2 = lohnart.lc_operator2,
					lc_operator3 = lohnart.lc_operator3,
					lc_operator4 = lohnart.lc_operator4,
					lc_sollwert1 = lohnart.lc_sollwert1,
					lc_sollwert2 = lohnart.lc_sollwert2,
					lc_sollwert3 = lohnart.lc_sollwert3,
					lc_sollwert4 = lohnart.lc_sollwert4,
					lc_verbuchen_pers = lohnart.lc_verbuchen_pers,
					lcverknuepfung1u2 = lohnart.lcverknuepfung1u2,
					lcverknuepfung3u4 = lohnart.lcverknuepfung3u4,
					lcverknuepfungindividuell = lohnart.lcverknuepfungindividuell,
					lcverknuepfungstelle = lohnart.lcverknuepfungstelle,
					Loa_Nr = lohnart.Loa_Nr,
					loastatus = lohnart.loastatus,
					loblaansatzanzkomma = lohnart.loblaansatzanzkomma,
					loblaansatzbezeichnung0 = lohnart.loblaansatzbezeichnung0,
					loblaansatzbezeichnung1 = lohnart.loblaansatzbezeichnung1,
					loblaansatzbezeichnung2 = lohnart.loblaansatzbezeichnung2,
					loblaansatzbezeichnung3 = lohnart.loblaansatzbezeichnung3,
					loblaansatzblank = lohnart.loblaansatzblank,
					loblaansatzfaktor = lohnart.loblaansatzfaktor,
					loblabetraganzkomma = lohnart.loblabetraganzkomma,
					loblabetragbezeichnung0 = lohnart.loblabetragbezeichnung0,
					loblabetragbezeichnung1 = lohnart.loblabetragbezeichnung1,
					loblabetragbezeichnung2 = lohnart.loblabetragbezeichnung2,
					loblabetragbezeichnung3 = lohnart.loblabetragbezeichnung3,
					loblabetragblank = lohnart.loblabetragblank,
					loblabetragfaktor = lohnart.loblabetragfaktor,
					loblaeinheitanzkomma = lohnart.loblaeinheitanzkomma,
					loblaeinheitbezeichnung0 = lohnart.loblaeinheitbezeichnung0,
					loblaeinheitbezeichnung1 = lohnart.loblaeinheitbezeichnung1,
					loblaeinheitbezeichnung2 = lohnart.loblaeinheitbezeichnung2,
					loblaeinheitbezeichnung3 = lohnart.loblaeinheitbezeichnung3,
					loblaeinheitblank = lohnart.loblaeinheitblank,
					loblaeinheitfaktor = lohnart.loblaeinheitfaktor,
					loblasummierung = lohnart.loblasummierung,
					memo0 = lohnart.memo0,
					memo1 = lohnart.memo1,
					memo2 = lohnart.memo2,
					memo3 = lohnart.memo3,
					memoIntern0 = lohnart.memoIntern0,
					memoIntern1 = lohnart.memoIntern1,
					memoIntern2 = lohnart.memoIntern2,
					memoIntern3 = lohnart.memoIntern3,
					rundung = lohnart.rundung,
					todate = lohnart.todate,
					verbuch_beimspeichern = lohnart.verbuch_beimspeichern,
					verbuchungsformel = lohnart.verbuchungsformel,
					fk_loaklasse = lohnart.fk_loaklasse,
					b_BVGRueck = lohnart.b_BVGRueck,
					FaktorBVG = lohnart.FaktorBVG,
					QSTKorr = lohnart.QSTKorr,
					TypJahresAuswertung = lohnart.TypJahresAuswertung,
					QSTTyp = lohnart.QSTTyp,
					Jahresabschluss = lohnart.Jahresabschluss,
					ConsiderCHTageJahr = lohnart.ConsiderCHTageJahr,
					OncePerMonth = lohnart.OncePerMonth,
				};

				// The copy is saved before its dependants are copied and before the source is
				// deleted, so within this session both numbers exist at once.
				newLohnart.Save();
				Logger.Debug($"New Lohnart {targetKey} saved");

				Logger.Debug($"Copying Basen from {sourceKey} to {targetKey}");
				// Bases are copied through the static LohnartIndivBasen.Copy with this session,
				// not through the injected DAO instance.
				LohnartIndivBasen.Copy(lohnart.key.Key_Lohnart, newLohnart.key.Key_Lohnart, session);

				Logger.Debug($"Lohnausweis from {sourceKey} to {targetKey}");
				_LAloaDao.Copy(lohnart.key.Key_Lohnart, newLohnart.key.Key_Lohnart, session);

				Logger.Debug($"Cleanup {sourceKey} ");

				// The source's individual bases are found by key.fk_Lohnart; the number is
				// formatted into the criteria text as an integer.
				var xpCol = new XPCollection<sal_lohnartenIndividuelleBasen>(session);
				xpCol.Criteria = CriteriaOperator.Parse($"key.fk_Lohnart == {lohnart.key.Key_Lohnart} ");
				var basenList = xpCol.ToList();
				session.Delete(basenList);
				Logger.Debug($"Basis für Lohnart  {sourceKey} deleted");

				// The certificate row is fetched by the bare wage-type number, not by the company
				// key used for sal_lohnarten.
				var loas = session.GetObjectByKey<sal_lauweis_loa>(lohnart.key.Key_Lohnart);
				session.Delete(loas);
				Logger.Debug($"Lohnausweis für Lohnart  {sourceKey} deleted");

				// The source record goes last, after the rows that refer to its number.
				session.Delete(lohnart);
				Logger.Debug($"Lohnart  {sourceKey} deleted");

			}, ex => throw new ManagedException(ex), true);
		}

		/// <summary>
		/// Loads every wage type, with no status or deleted filter, in a fresh Session that is
		/// disposed afterwards; the conversion to LoaStruct finishes inside the using block because
		/// GetData already materialises a list.
		/// </summary>
		public List<LoaStruct> GetDataStruct()
		{
			using (var session = new Session())
				return GetData(session).ConvertAll(x => new LoaStruct(x));
		}

		public List<sal_lohnarten> GetData(Session session)
		{
			// No criteria are set, so inactive and deleted rows are included; Reload makes the
			// collection fetch from the data store at this point.
			var col = new XPCollection<sal_lohnarten>(session);
			col.Reload();
			return col.ToList();
		}

		public Dictionary<int, string> GetAhvLohnartenMappings(Session session)
		{
			// Mapping von LohnartenNr und Bezeichnung. Die Lohnart muss einer AHV Lohnart zugeordnet sein
			var lohnartXPCol = new XPCollection<sal_lohnarten>(session);
			// Only the b_pflichtahv flag is filtered; status and deleted are not. Keys are
			// Key_Lohnart alone, so ToDictionary throws if two rows share a number.
			lohnartXPCol.Criteria = CriteriaOperator.Parse("b_pflichtahv == 1");
			return lohnartXPCol.ToDictionary(x => x.key.Key_Lohnart, x => I18nUtils.GetBezeichnung(x));
		}

		public List<int> GetLohnartenByTypJahresAuswertung(TypJahresAuswertung typ, Session session = null)
		{
			// A null session falls back to XpoDefault.Session.
			if (session == null)
			{
				session = XpoDefault.Session;
			}
			var col = new XPCollection<sal_lohnarten>(session);
			// The enum is cast to int inside the criteria text, so the column is compared with the
			// enum's numeric value.
			col.Criteria = CriteriaOperator.Parse($"TypJahresAuswertung == {(int)typ} ");
			// Only numbers are returned; no sorting is set, so their order is whatever the
			// collection yields.
			return col.Select(x => x.key.Key_Lohnart).ToList();
		}

		public List<LohnartModel> GetAll(bool nurAktive = true)
		{
			using (var session = new Session())
			{
				var col = new XPCollection<sal_lohnarten>(session);
				// Active means loastatus > 0; in both modes rows flagged deleted are left out. The
				// models are built before the session is disposed.
				col.Criteria = CriteriaOperator.Parse(nurAktive ? "loastatus > 0 and deleted = 0" : "deleted = 0");
				return col.ToList().ConvertAll(x => new LohnartModel(x));
			}
		}

		/// <summary>
		/// Returns the List of Loa from XPO
		/// </summary>
		/// <returns></returns>
		public XPCollection<sal_lohnarten> Data(bool nurAktive = true, bool reload = false)
		{
			// Bound to the shared XpoDefault.Session, so returned objects live as long as that
			// session. Unlike GetAll, deleted rows are not filtered here; BerechData filters them
			// afterwards in memory.
			var LObj = new XPCollection<sal_lohnarten>(XpoDefault.Session);
			if (reload) { LObj.Reload(); }
			if (nurAktive) { LObj.Criteria = CriteriaOperator.Parse("loastatus > 0 "); }
			// Removing an item from the returned collection deletes the persistent object, so
			// callers that remove items delete records.
			LObj.DeleteObjectOnRemove = true;
			return LObj;
		}

		/// <summary>
		/// Returns the List of editable Loa from XPO
		/// </summary>
		/// <returns></returns>
		public List<sal_lohnarten> EditableLohnarten(Session session)
		{
			var LObj = new XPCollection<sal_lohnarten>(session);
			// Editable means active with b_einheitenable or b_ansatzenable set.
			LObj.Criteria = CriteriaOperator.Parse("loastatus > 0 && ( b_einheitenable == 1 || b_ansatzenable == 1)");
			return LObj.ToList();
		}

		/// <summary>
		/// Returns the list of all Loas for the YearWage;Lohnabschluss (noetig fuer  SALB usw. und LSTAB nicht mehr benutzt)
		/// </summary>
		/// <returns></returns>
		public static XPCollection<sal_lohnarten> DataTypJahresAuswertung(Session session = null)
		{
			if (session == null)
				session = XpoDefault.Session;

			var xpCol = new XPCollection<sal_lohnarten>(session);
			// Any TypJahresAuswertung of 1 or more counts; rows with 0 or null are excluded.
			xpCol.Criteria = CriteriaOperator.Parse("TypJahresAuswertung >= 1");
			xpCol.Reload();
			return xpCol;
		}

		public static List<int> DataTypJa()
		{
			// Same filter as DataTypJahresAuswertung on the default session, returning only the
			// numbers.
			var xpCol = new XPCollection<sal_lohnarten>(XpoDefault.Session);
			xpCol.Criteria = CriteriaOperator.Parse("TypJahresAuswertung >= 1");
			xpCol.Reload();
			return xpCol.Select(x => x.key.Key_Lohnart).ToList();
		}

		/// <summary>
		/// The keys of the wage types whose statistics code (StatistikKuerzel) is the given one.
		/// </summary>
		public static List<int> DataFromStatistic(string statistikKuerzel)
		{
			var xpCol = new XPCollection<sal_lohnarten>(XpoDefault.Session);
			// BinaryOperator passes the code as a parameter value rather than splicing it into
			// criteria text.
			xpCol.Criteria = new BinaryOperator("StatistikKuerzel", statistikKuerzel);
			xpCol.Reload();
			// Distinct keeps each number once even if several rows share it.
			return xpCol.Select(x => x.key.Key_Lohnart).Distinct().ToList();
		}

		/// <summary>
		/// Returns the smallest active number equal to or above loaKey, or -1 when there is none;
		/// the loop returns on its first item, which the ascending sort makes the lowest. Example:
		/// with active 500 and 520, loaKey 505 gives 520, loaKey 500 gives 500 and loaKey 530 gives
		/// -1.
		/// </summary>
		public int GetSimilarLoa(int loaKey)
		{
			var xpCol = new XPCollection<sal_lohnarten>(XpoDefault.Session);
			xpCol.Criteria = CriteriaOperator.Parse($"loastatus > 0 && key.Key_Lohnart >= {loaKey}");
			xpCol.Sorting.Add(new SortProperty("key.Key_Lohnart", DevExpress.Xpo.DB.SortingDirection.Ascending));
			foreach (var lohnart in xpCol)
			{
				var key = lohnart.key;
				return key.Key_Lohnart;
			}
			return -1;
		}

		/// <summary>
		/// True when any row has this number, whatever its status, deleted flag or company.
		/// </summary>
		public static bool FindLoaNr(int loa)
		{
			var rows = from p in new XPQuery<sal_lohnarten>(XpoDefault.Session) where p.key.Key_Lohnart == loa select p;
			return rows.Count() != 0;
		}

		/// <summary>
		/// Builds the calculation table: one LoaStruct per active, non-deleted wage type, keyed by
		/// its number in ascending order, with dbetrag, deinheit and dansatz at 0, IsValid false
		/// and vorerfkey -1 as a blank start. The filter excludes: a wage type for which it returns
		/// true is skipped. Each entry is reloaded through DataStru, one lookup per record.
		/// </summary>
		public SortedList<double, LoaStruct> BerechData(Func<LoaStruct, bool> filter = null)
		{
			var spl = new SortedList<double, LoaStruct>();
			foreach (var objLoa in Data(nurAktive: true).Where(x => x.deleted == false))
			{
				var rec = DataStru(objLoa.key.Key_Lohnart);
				if (filter != null && filter(rec))
				{
					Logger.Debug($"Lohnart wird nicht bertrachtet ->{rec.Key_Lohnart}");
					continue;
				}

				Logger.Debug($"Lohnart wird hinzugefügt->{rec.Key_Lohnart}");
				rec.dbetrag = rec.deinheit = rec.dansatz = 0;
				rec.IsValid = false;
				rec.vorerfkey = -1;
				// SortedList.Add throws ArgumentException if the same number comes up twice.
				spl.Add(rec.Key_Lohnart, rec);
			}
			return spl;
		}

		/// <summary>
		/// Creates mapping for all mapped Lohnarten
		/// </summary>
		/// <param name="mappedLohnarten"></param>
		/// <returns></returns>
		public SortedList<double, LoaStruct> BerechDataSpezLL(List<LoaStruct> mappedLohnarten)
		{
			// Same reset as BerechData but on the caller's structs, which are changed in place
			// rather than reloaded, so the caller's objects lose their values too; capacity is
			// preset to the input count.
			var spl = new SortedList<double, LoaStruct>(mappedLohnarten.Count);
			// Deleted entries are dropped; a repeated number throws in Add as in BerechData.
			foreach (var lohnart in mappedLohnarten.Where(x => x.Deleted == false))
			{
				lohnart.dbetrag = lohnart.deinheit = lohnart.dansatz = 0;
				lohnart.IsValid = false;
				lohnart.vorerfkey = -1;
				spl.Add(lohnart.Key_Lohnart, lohnart);
			}
			return spl;
		}

		public List<sal_lohnarten> BasisData(Session session)
		{
			var xpCol = new XPCollection<sal_lohnarten>(session);
			// Active wage types marked b_basislohnart, in ascending number order.
			xpCol.Criteria = CriteriaOperator.Parse("loastatus > 0 && b_basislohnart == 1");
			xpCol.Sorting.Add(new SortProperty("key.Key_Lohnart", DevExpress.Xpo.DB.SortingDirection.Ascending));
			return xpCol.ToList();
		}

		public static sal_lohnarten Data(int? key)
		{
			// A null key returns null without a query.
			if (!key.HasValue)
				return null;

			var LObjKey = new LohnartenKey(key.Value, Firma.StandardFirmaData());
			// Looks up the standard company's record in XpoDefault.Session; returns null if that
			// session is null or no record exists.
			return XpoDefault.Session?.GetObjectByKey<sal_lohnarten>(LObjKey);
		}

		public sal_lohnarten ByPK(Session session, int key)
		{
			// Same lookup as Data(int?) but in the caller's session; returns null if absent.
			return session.GetObjectByKey<sal_lohnarten>(new LohnartenKey(key, Firma.StandardFirmaData()));
		}

		public static Dictionary<int, sal_lohnarten> GetLohnartenMappings(Session session = null)
		{
			if (session == null)
				session = XpoDefault.Session;

			var xpCol = new XPCollection<sal_lohnarten>(session);
			xpCol.Reload();
			// Every row, with no status or deleted filter, keyed by number; a repeated number
			// throws in ToDictionary.
			return xpCol.ToDictionary(lohnart => lohnart.key.Key_Lohnart, lohnart => lohnart);
		}

		/// <summary>
		/// Imports SalaryItem entries: each is matched by number, and a missing one becomes a new
		/// object. An existing non-standard record is never replaced by an incoming standard one.
		/// CopyAttributes always runs, overwriting the protected fields only when the record is new
		/// or anpassungenUeberschreiben is set; in that case the certificate row is deleted and, if
		/// the item has certificate data, rewritten. Bases and certificates are written per item
		/// through the DAOs, before the single save of all records at the end.
		/// </summary>
		public void Save(List<SalaryItem> source, bool anpassungenUeberschreiben)
		{
			Logger.Debug($"Start saving {source.Count} Lohnarten..");
			var loasToSave = new List<sal_lohnarten>();
			// Read once before the loop: the stored base numbers per wage type, against which each
			// item's incoming list is compared.
			var mappings = _lohnartIndivBasenDao.GetZugewieseneBasen();
			foreach (var lohnartTemp in source)
			{
				Logger.Debug($"Processing Lohnart {lohnartTemp.Key_Lohnart}");
				var neu = false;

				var lohnart = Data(lohnartTemp.Key_Lohnart);
				if (lohnart == null)
				{
					Logger.Debug($"Lohnart {lohnartTemp.Key_Lohnart} not found, setting as new");
					neu = true;
					lohnart = new sal_lohnarten();
				}
				
				// Example: stored 600 non-standard and incoming 600 standard means the item is
				// skipped entirely, bases and certificate included; a stored standard record or a
				// new number is processed.
				if (!neu && !lohnart.Standard && lohnartTemp.Standard)
				{
					Logger.Debug($"Lohnart {lohnartTemp.Key_Lohnart} is standard but current one is not, skip");
					continue;
				}
				
				var doOverwrite = neu || anpassungenUeberschreiben;
				
				CopyAttributes(lohnartTemp, lohnart, doOverwrite);
				loasToSave.Add(lohnart);
				// Bases are synced even when the protected attributes are not overwritten.
				UpdateIndivBasen(lohnartTemp, mappings);

				if (!doOverwrite)
				{
					continue;
				}
				
				Logger.Debug($"Lohnart {lohnartTemp.Key_Lohnart} is new or should overwrite values");
				Logger.Debug($"Create Lohnausweis for {lohnartTemp.Key_Lohnart} ");
				// The old certificate row is removed first, so an overwritten item without
				// SalaryCertificate ends up with none.
				_LAloaDao.Delete(lohnartTemp.Key_Lohnart);
				if (lohnartTemp.SalaryCertificate == null)
				{
					continue;
				}
				
				// Each LA_ value is copied one to one; a new certificate field must be added here
				// as well.
				var loa = new LohnausweisStruct
				{
					fk_loa = lohnartTemp.Key_Lohnart,
					LA_1 = lohnartTemp.SalaryCertificate.LA_1,
					LA_101 = lohnartTemp.SalaryCertificate.LA_101,
					LA_102 = lohnartTemp.SalaryCertificate.LA_102,
					LA_11 = lohnartTemp.SalaryCertificate.LA_11,
					LA_12 = lohnartTemp.SalaryCertificate.LA_12,
					LA_1311 = lohnartTemp.SalaryCertificate.LA_1311,
					LA_1312 = lohnartTemp.SalaryCertificate.LA_1312,
					LA_1321 = lohnartTemp.SalaryCertificate.LA_1321,
					LA_1322 = lohnartTemp.SalaryCertificate.LA_1322,
					LA_1323 = lohnartTemp.SalaryCertificate.LA_1323,
					LA_133 = lohnartTemp.SalaryCertificate.LA_133,
					LA_21 = lohnartTemp.SalaryCertificate.LA_21,
					LA_22 = lohnartTemp.SalaryCertificate.LA_22,
					LA_23 = lohnartTemp.SalaryCertificate.LA_23,
					LA_3 = lohnartTemp.SalaryCertificate.LA_3,
					LA_4 = lohnartTemp.SalaryCertificate.LA_4,
					LA_5 = lohnartTemp.SalaryCertificate.LA_5,
					LA_6 = lohnartTemp.SalaryCertificate.LA_6,
					LA_7 = lohnartTemp.SalaryCertificate.LA_7,
					LA_8 = lohnartTemp.SalaryCertificate.LA_8,
					LA_9 = lohnartTemp.SalaryCertificate.LA_9,
					LA_14 = lohnartTemp.SalaryCertificate.LA_14,
					LA_15 = lohnartTemp.SalaryCertificate.LA_15,
					LA_G = lohnartTemp.SalaryCertificate.LA_G,
					LA_F = lohnartTemp.SalaryCertificate.LA_F
				};
				_LAloaDao.Save(loa);
				Logger.Debug($"Lohnausweis attributen {loa} successfully saved");
			}

			// The records themselves are persisted only here, after every DAO write of the loop.
			XpoDefault.Session.Save(loasToSave);
		}

		private void UpdateIndivBasen(
			SalaryItem lohnartTemp,
			Dictionary<int, List<int>> mappings)
		{
			// A null incoming list is treated as empty.
			var currentBasis = lohnartTemp.BasisLohnarten ?? new List<int>();
			Logger.Debug($"Lohnart:{lohnartTemp.Key_Lohnart},  Current basis:{string.Join(",", currentBasis)}");
			List<int> allocatedBasenList = new List<int>();
			// A wage type missing from mappings, or with an empty entry, starts from an empty
			// stored list.
			if (mappings.TryGetValue(lohnartTemp.Key_Lohnart, out List<int> currentBasen) && currentBasen.IsNotNullOrEmpty())
			{
				Logger.Debug($"Lohnart:{lohnartTemp.Key_Lohnart},  Current:{string.Join(",", currentBasen)}");
				allocatedBasenList = currentBasen;
			}
			// CollectionHandler receives the stored list and the incoming list; its delete and
			// insert actions call the DAO's Delete and Add for this wage type's number.
			var collectionHandler = new CollectionHandler<int>(allocatedBasenList, currentBasis);
			collectionHandler
				.DeleteAction(toDelete => _lohnartIndivBasenDao.Delete(lohnartTemp.Key_Lohnart, toDelete))
				.InsertAction(toInsert => _lohnartIndivBasenDao.Add(lohnartTemp.Key_Lohnart, toInsert))
				.Execute();
		}

		/// <summary>
		/// Always sets the key, flags, conditions, memos, dates, the deleted flag and the audit
		/// fields from the source; insertdate, insertuser and insertmachine come from the source,
		/// not from the clock or the logged-in user. Empty descriptions are then filled, and
		/// loastatus is set only if the record has none. When overwriteKuspe is true it also
		/// overwrites descriptions, status, rounding, the BVG fields, visibility, the lobla fields,
		/// internal memos and the statistics code. Example: a record with bezeichnung0 'X' and
		/// loastatus 1 keeps both when overwriteKuspe is false.
		/// </summary>
		private void CopyAttributes(
			SalaryItem source,
			sal_lohnarten loa,
			bool overwriteKuspe)
		{
			// The key is rebuilt on every call, for existing records too.
			loa.key = new LohnartenKey
			{
				Key_Lohnart = source.Key_Lohnart,
				FK_Firma = Firma.StandardFirmaData()
			};
			loa.Standard = source.Standard;
			loa.Loa_Nr = source.Loa_Nr;
			loa.STDBezeichnung = source.STDBezeichnung;
			loa.b_mehrfacheingabe = source.b_mehrfacheingabe;
			loa.lc_verbuchen_pers = source.lc_verbuchen_pers;
			loa.b_pflichtahv = source.b_pflichtahv;
			loa.b_pflichtalv = source.b_pflichtalv;
			loa.b_pflichtsuva = source.b_pflichtsuva;
			loa.b_pflichtuvgz = source.b_pflichtuvgz;
			loa.b_pflichtsteuer = source.b_pflichtsteuer;
			loa.b_pflichtktg = source.b_pflichtktg;
			loa.b_pflichtkk = source.b_pflichtkk;
			loa.b_pflichtpk = source.b_pflichtpk;
			loa.b_betrag = source.b_betrag;
			loa.b_abzug = source.b_abzug;
			loa.b_kumulativ = source.b_kumulativ;
			loa.b_nichtrechnen = source.b_nichtrechnen;
			loa.b_hilfslohnart = source.b_hilfslohnart;
			loa.b_vorgabe = source.b_vorgabe;
			loa.b_netto = source.b_netto;
			loa.fk_aufrechloa = source.fk_aufrechloa;
			loa.d_genauigkeit = source.d_genauigkeit;
			loa.d_anzrep = source.d_anzrep;
			loa.memo0 = source.memo0;
			loa.memo1 = source.memo1;
			loa.memo2 = source.memo2;
			loa.memo3 = source.memo3;
			loa.verbuchungsformel = source.verbuchungsformel;
			loa.einheit = source.einheit;
			loa.ansatz = source.ansatz;
			loa.lc_individuell = source.lc_individuell;
			loa.lc_feld1 = source.lc_feld1;
			loa.lc_operator1 = source.lc_operator1;
			loa.lc_sollwert1 = source.lc_sollwert1;
			loa.lcverknuepfung1u2 = source.lcverknuepfung1u2;
			loa.lc_feld2 = source.lc_feld2;
			loa.lc_operator2 = source.lc_operator2;
			loa.lc_sollwert2 = source.lc_sollwert2;
			loa.lc_feld3 = source.lc_feld3;
			loa.lc_operator3 = source.lc_operator3;
			loa.lc_sollwert3 = source.lc_sollwert3;
			loa.lcverknuepfung3u4 = source.lcverknuepfung3u4;
			loa.lc_feld4 = source.lc_feld4;
			loa.lc_operator4 = source.lc_operator4;
			loa.lc_sollwert4 = source.lc_sollwert4;
			loa.lcverknuepfungstelle = source.lcverknuepfungstelle;
			loa.lcverknuepfungindividuell = source.lcverknuepfungindividuell;
			loa.b_leistdritter = source.b_leistdritter;
			loa.b_basislohnart = source.b_basislohnart;
			loa.fk_loaklasse = source.fk_loaklasse;
			loa.fk_dritterloa = source.fk_dritterloa;
			loa.fromdate = source.fromdate;
			loa.todate = source.todate;
			loa.insertdate = source.insertdate;
			loa.insertuser = source.insertuser;
			loa.insertmachine = source.insertmachine;
			loa.verbuch_beimspeichern = source.verbuch_beimspeichern;
			loa.QSTKorr = source.QSTKorr;
			loa.TypJahresAuswertung = source.TypJahresAuswertung;
			loa.QSTTyp = source.QstTyp;
			loa.deleted = source.Deleted;
			UpdateBezeichnungenIfEmpty(source, loa);
			// Only a null status is filled; a stored value, including 0, stays unless
			// overwriteKuspe replaces it below.
			if (!loa.loastatus.HasValue)
			{
				loa.loastatus = source.loastatus;
			}

			if (!overwriteKuspe)
			{
				return;
			}
			
			loa.Jahresabschluss = source.Jahresabschluss;
			loa.ConsiderCHTageJahr = source.ConsiderCHTageJahr;
			loa.bezeichnung0 = source.bezeichnung0;
			loa.bezeichnung1 = source.bezeichnung1;
			loa.bezeichnung2 = source.bezeichnung2;
			loa.bezeichnung3 = source.bezeichnung3;
			loa.loastatus = source.loastatus;
			loa.rundung = source.rundung;
			loa.aufabrundungsdelta = source.aufabrundungsdelta;
			loa.b_BVGRueck = source.b_BVGRueck;
			loa.FaktorBVG = source.FaktorBVG;
			loa.b_pflichtbvg = source.b_pflichtbvg;
			loa.b_einheitenable = source.b_einheitenable;
			loa.b_ansatzenable = source.b_ansatzenable;
			loa.b_unsichtbar = source.b_unsichtbar;
			loa.b_immersichtbar = source.b_immersichtbar;
			loa.loblaeinheitbezeichnung1 = source.loblaeinheitbezeichnung1;
			loa.loblaeinheitbezeichnung2 = source.loblaeinheitbezeichnung2;
			loa.loblaeinheitbezeichnung3 = source.loblaeinheitbezeichnung3;
			loa.loblaansatzbezeichnung1 = source.loblaansatzbezeichnung1;
			loa.loblaansatzbezeichnung2 = source.loblaansatzbezeichnung2;
			loa.loblaansatzbezeichnung3 = source.loblaansatzbezeichnung3;
			loa.loblabetragbezeichnung0 = source.loblabetragbezeichnung0;
			loa.loblabetragbezeichnung1 = source.loblabetragbezeichnung1;
			loa.loblabetragbezeichnung2 = source.loblabetragbezeichnung2;
			loa.loblabetragbezeichnung3 = source.loblabetragbezeichnung3;
			loa.loblaeinheitblank = source.loblaeinheitblank;
			loa.loblaeinheitfaktor = source.loblaeinheitfaktor;
			loa.loblaeinheitanzkomma = source.loblaeinheitanzkomma;
			loa.loblaansatzblank = source.loblaansatzblank;
			loa.loblaansatzfaktor = source.loblaansatzfaktor;
			loa.loblaansatzanzkomma = source.loblaansatzanzkomma;
			loa.loblabetragblank = source.loblabetragblank;
			loa.loblabetragfaktor = source.loblabetragfaktor;
			loa.loblabetraganzkomma = source.loblabetraganzkomma;
			loa.loblasummierung = source.loblasummierung;
			loa.loblaeinheitbezeichnung0 = source.loblaeinheitbezeichnung0;
			loa.loblaansatzbezeichnung0 = source.loblaansatzbezeichnung0;
			loa.memoIntern0 = source.memoIntern0;
			loa.memoIntern1 = source.memoIntern1;
			loa.memoIntern2 = source.memoIntern2;
			loa.memoIntern3 = source.memoIntern3;
			loa.StatistikKuerzel = source.StatistikKuerzel;
		}

		/// <summary>
		/// saves an lohnart
		/// </summary>
		/// <param name="ls"></param>
		/// <param name="bNeu"></param>
		/// <returns>the Key of new/saved ancestor</returns>
		public int Save(LoaStruct ls, bool bNeu = false)
		{
			// Works on XpoDefault.Session. With bNeu the number must be free, otherwise
			// CustomException is thrown, and the record is created with the current audit fields;
			// without bNeu the record must already exist.
			var session = XpoDefault.Session;

			sal_lohnarten ancestor = Data(ls.Key_Lohnart);
			if (bNeu)
			{
				if (ancestor != null)
				{
					throw new CustomException(SeverityLevel.Error, Commons.LogLevel.ERROR, new Exception(Resources.Lohnart_Save_Lohnartenschlüssel_bereits_vorhanden),
						"Lohnart kann nicht erstellt werden!");
				}

				ancestor = new sal_lohnarten(session);
				// The company part comes from StandardFirmaData bound to the same session.
				ancestor.key = new LohnartenKey(ls.Key_Lohnart, Firma.StandardFirmaData(session));
				ancestor.insertdate = DateTime.Now;
				ancestor.insertmachine = System.Environment.MachineName;
				ancestor.insertuser = SessionManager.Current.LoggedInUser.Loginname;
			}

			// Every field is overwritten from ls, with no keep-if-empty rule as on the SalaryItem
			// path; a new column must be added here too.
			ancestor.Standard = ls.Standard;
			ancestor.aufabrundungsdelta = ls.aufabrundungsdelta;
			ancestor.ansatz = ls.ansatz;
			ancestor.b_abzug = ls.b_abzug;
			ancestor.b_ansatzenable = ls.b_ansatzenable;
			ancestor.b_basislohnart = ls.b_basislohnart;
			ancestor.b_betrag = ls.b_betrag;
			ancestor.b_einheitenable = ls.b_einheitenable;
			ancestor.b_hilfslohnart = ls.b_hilfslohnart;
			ancestor.b_immersichtbar = ls.b_immersichtbar;
			ancestor.b_kumulativ = ls.b_kumulativ;
			ancestor.b_leistdritter = ls.b_leistdritter;
			ancestor.b_mehrfacheingabe = ls.b_mehrfacheingabe;
			ancestor.b_netto = ls.b_netto;
			ancestor.b_nichtrechnen = ls.b_nichtrechnen;
			ancestor.b_pflichtahv = ls.b_pflichtahv;
			ancestor.b_pflichtalv = ls.b_pflichtalv;
			ancestor.b_pflichtbvg = ls.b_pflichtbvg;
			ancestor.b_pflichtkk = ls.b_pflichtkk;
			ancestor.b_pflichtktg = ls.b_pflichtktg;
			ancestor.b_pflichtpk = ls.b_pflichtpk;
			ancestor.b_pflichtsteuer = ls.b_pflichtsteuer;
			ancestor.b_pflichtsuva = ls.b_pflichtsuva;
			ancestor.b_pflichtuvgz = ls.b_pflichtuvgz;
			ancestor.b_unsichtbar = ls.b_unsichtbar;
			ancestor.b_vorgabe = ls.b_vorgabe;
			ancestor.STDBezeichnung = ls.STDBezeichnung;
			ancestor.bezeichnung0 = ls.Bezeichnung0;
			ancestor.bezeichnung1 = ls.Bezeichnung1;
			ancestor.bezeichnung2 = ls.Bezeichnung2;
			ancestor.bezeichnung3 = ls.Bezeichnung3;
			ancestor.d_anzrep = ls.d_anzrep;
			ancestor.d_genauigkeit = ls.d_genauigkeit;
			ancestor.einheit = ls.einheit;
			ancestor.fk_aufrechloa = ls.fk_aufrechloa;
			ancestor.fk_dritterloa = ls.fk_dritterloa;
			ancestor.StatistikKuerzel = ls.StatistikKuerzel;
			ancestor.fk_loaklasse = ls.fk_loaklasse;
			ancestor.fromdate = ls.fromdate;
			ancestor.lc_feld1 = ls.lc_feld1;
			ancestor.lc_feld2 = ls.lc_feld2;
			ancestor.lc_feld3 = ls.lc_feld3;
			ancestor.lc_feld4 = ls.lc_feld4;
			ancestor.lc_individuell = ls.lc_individuell;
			ancestor.lc_operator1 = ls.lc_operator1;
			ancestor.lc_operator2 = ls.lc_operator2;
			ancestor.lc_operator3 = ls.lc_operator3;
			ancestor.lc_operator4 = ls.lc_operator4;
			ancestor.lc_sollwert1 = ls.lc_sollwert1;
			ancestor.lc_sollwert2 = ls.lc_sollwert2;
			ancestor.lc_sollwert3 = ls.lc_sollwert3;
			ancestor.lc_sollwert4 = ls.lc_sollwert4;
			ancestor.lc_verbuchen_pers = ls.lc_verbuchen_pers;
			ancestor.lcverknuepfung1u2 = ls.lcverknuepfung1u2;
			ancestor.lcverknuepfung3u4 = ls.lcverknuepfung3u4;
			ancestor.lcverknuepfungindividuell = ls.lcverknuepfungindividuell;
			ancestor.lcverknuepfungstelle = ls.lcverknuepfungstelle;
			ancestor.Loa_Nr = ls.Loa_Nr;
			ancestor.loastatus = ls.loastatus;
			ancestor.loblaansatzanzkomma = ls.loblaansatzanzkomma;
			ancestor.loblaansatzbezeichnung0 = ls.loblaansatzbezeichnung0;
			ancestor.loblaansatzbezeichnung1 = ls.loblaansatzbezeichnung1;
			ancestor.loblaansatzbezeichnung2 = ls.loblaansatzbezeichnung2;
			ancestor.loblaansatzbezeichnung3 = ls.loblaansatzbezeichnung3;
			ancestor.loblaansatzblank = ls.loblaansatzblank;
			ancestor.loblaansatzfaktor = ls.loblaansatzfaktor;
			ancestor.loblabetraganzkomma = ls.loblabetraganzkomma;
			ancestor.loblabetragbezeichnung0 = ls.loblabetragbezeichnung0;
			ancestor.loblabetragbezeichnung1 = ls.loblabetragbezeichnung1;
			ancestor.loblabetragbezeichnung2 = ls.loblabetragbezeichnung2;
			ancestor.loblabetragbezeichnung3 = ls.loblabetragbezeichnung3;
			ancestor.loblabetragblank = ls.loblabetragblank;
			ancestor.loblabetragfaktor = ls.loblabetragfaktor;
			ancestor.loblaeinheitanzkomma = ls.loblaeinheitanzkomma;
			ancestor.loblaeinheitbezeichnung0 = ls.loblaeinheitbezeichnung0;
			ancestor.loblaeinheitbezeichnung1 = ls.loblaeinheitbezeichnung1;
			ancestor.loblaeinheitbezeichnung2 = ls.loblaeinheitbezeichnung2;
			ancestor.loblaeinheitbezeichnung3 = ls.loblaeinheitbezeichnung3;
			ancestor.loblaeinheitblank = ls.loblaeinheitblank;
			ancestor.loblaeinheitfaktor = ls.loblaeinheitfaktor;
			ancestor.loblasummierung = ls.loblasummierung;
			ancestor.memo0 = ls.memo0;
			ancestor.memo1 = ls.memo1;
			ancestor.memo2 = ls.memo2;
			ancestor.memo3 = ls.memo3;
			ancestor.memoIntern0 = ls.memoIntern0;
			ancestor.memoIntern1 = ls.memoIntern1;
			ancestor.memoIntern2 = ls.memoIntern2;
			ancestor.memoIntern3 = ls.memoIntern3;
			ancestor.rundung = ls.rundung;
			ancestor.todate = ls.todate;
			ancestor.verbuch_beimspeichern = ls.verbuch_beimspeichern;
			ancestor.verbuchungsformel = ls.verbuchungsformel;

			// fk_loaklasse, set from ls above, is replaced by the record's own number, so the
			// stored value equals Key_Lohnart.
			ancestor.fk_loaklasse = ancestor.key.Key_Lohnart;
			ancestor.b_BVGRueck = ls.b_BVGRueck;
			ancestor.FaktorBVG = ls.FaktorBVG;
			ancestor.QSTKorr = ls.QSTKorr;
			ancestor.TypJahresAuswertung = ls.TypJahresAuswertung;
			ancestor.QSTTyp = ls.QSTTyp;
			ancestor.deleted = ls.Deleted;
			ancestor.Jahresabschluss = ls.Jahresabschluss;
			ancestor.ConsiderCHTageJahr = ls.ConsiderCHTageJahr;
            ancestor.OncePerMonth = ls.OncePerMonth;

            // Saved immediately; the returned number is the key, which equals ls.Key_Lohnart in
            // both the new and the update case.
            session.Save(ancestor);

			return ancestor.key.Key_Lohnart;
		}

		/// <summary>
		/// check if the lohnartNr is OK
		/// </summary>
		/// <param name="loaNr"></param>
		/// <returns>    //0=Nr ungültig oder nicht vorhanden,    1=Nr ist durch 10 teilbar,    2=vorhanden</returns>
		public static int IstLoaNrGueltig(string loaNr)
		{
			// Order matters: 0 for text that is not an integer, 1 for any multiple of 10 without a
			// database check, 0 for a number not found, 2 otherwise. Example: '500' gives 1, '501'
			// gives 2 if stored and 0 if not, 'abc' gives 0, '-10' gives 1.
			if (!int.TryParse(loaNr, out var loa))
				return 0;
			else if (loa % 10 == 0)
				return 1;
			else if (new XPQuery<sal_lohnarten>(XpoDefault.Session).Any(t => t.key.Key_Lohnart == loa) == false)
				return 0;
			return 2;
		}

		/// <summary>
		/// returns a new valid  LOA-Nr (hinweis: übergibt freie Nr.) nach der Alten;
		/// Alte Lohnart-Nr = x00 (z.B. = 500 -> 501)
		/// </summary>
		/// <returns>die erste freie Lohnart-Nr nach der alten, die nicht durch 10 teilbar ist</returns>
		public static int GetNeueLoa(int alteNr)
		{
			var xpCol = new XPCollection<sal_lohnarten>(XpoDefault.Session);
			// Only numbers above alteNr are loaded, ascending, since only they can collide with
			// the candidates.
			xpCol.Criteria = CriteriaOperator.Parse($"key.Key_Lohnart > {alteNr}");
			xpCol.Sorting.Add(new SortProperty("key.Key_Lohnart", DevExpress.Xpo.DB.SortingDirection.Ascending));
			xpCol.Reload();
			var lohnarten = xpCol.Select(x => x.key.Key_Lohnart).ToList();

			var neueLohnartNr = alteNr + 1;
			// If no higher number exists, only the divisibility check applies.
			// Example: 509 gives 511.
			if (!lohnarten.IsNullOrEmpty() || neueLohnartNr % 10 == 0)
			{
				// Steps upward until the number is neither taken nor a multiple of 10. Example:
				// alteNr 500 with 501 and 502 stored gives 503; alteNr 508 with 509 stored gives
				// 511.
				while (lohnarten.Contains(neueLohnartNr) || neueLohnartNr % 10 == 0)
				{
					++neueLohnartNr;
				}
			}

			return neueLohnartNr;
		}


		/// <summary>
		/// Delete a Lohnart in sal_lohnarten
		/// </summary>
		/// <param name="key"></param>
		public void Delete(int key)
		{
			// An unknown key does nothing. Only the record is deleted here; its bases and
			// certificate rows are left untouched by this method.
			Data(key)?.Delete();
		}

		/// <summary>
		/// Returns a struct of loa data with initialized variables
		/// </summary>
		/// <param name="loakey"></param>
		/// <returns></returns>
		public LoaStruct DataStru(int loakey)
		{
			var result = new LoaStruct();
			var loa = Data(loakey);
			// An unknown key returns a default-constructed LoaStruct, not null.
			if (loa == null) { return result; }
			// After the generic conversion, the key parts and the trimmed descriptions are set
			// explicitly, since they come from the nested key and need SecureTrim.
			result = BizHelper.GenericConverter<sal_lohnarten, LoaStruct>.Convert(loa, result);
			result.Key_Lohnart = loa.key.Key_Lohnart;
			// FK_Firma takes the company's key_firma value, not the company object.
			result.FK_Firma = loa.key.FK_Firma.key_firma;
			result.Bezeichnung0 = loa.bezeichnung0.SecureTrim();
			result.Bezeichnung1 = loa.bezeichnung1.SecureTrim();
			result.Bezeichnung2 = loa.bezeichnung2.SecureTrim();
			result.Bezeichnung3 = loa.bezeichnung3.SecureTrim();
			return result;
		}

		public static string Bezeichnung(int? key, bool extended = true)
		{
			// Uses the default session; a null or unknown key gives an empty string.
			var lohnart = Data(key);
			if (lohnart == null)
			{
				return string.Empty;
			}


			var bezeichnung = I18nUtils.GetBezeichnung(lohnart);
			// With extended the number is prefixed: 501 with text 'X' gives '501, X', and a null
			// text gives '501, '. Without extended the plain text is returned, or an empty string
			// if it is null.
			return extended ? $"{lohnart.key.Key_Lohnart}, {bezeichnung}" : bezeichnung ?? string.Empty;
		}

		public override int GetUniqueKey(Session session = null)
		{
			if (session == null)
				session = XpoDefault.Session;

			var key = -1;
			// A value from DBHelper other than -1 is used as it is, without checking the table.
			key = DBHelper.GetUNIQUEKey("sal_lohnarten");
			if (key != -1)
				return key;

			// The fallback takes the highest stored number in the given or default session plus
			// one; example: highest 5020 gives 5021.
			var result = new XPQuery<sal_lohnarten>(session).Max(t => t.key.Key_Lohnart);
			if (result == null)
			{
				throw new Exception("ERROR by GetUniqueKey() sal_lohnarten");
			}
			key = result + 1;
			return key;
		}

		public List<sal_lohnarten> GetKSLohnartenOhneQstTyp()
		{
			var xpCol = new XPCollection<sal_lohnarten>(XpoDefault.Session);
			// Non-standard, active wage types with no QSTTyp set; Reload fetches them from the
			// data store now.
			xpCol.Criteria = CriteriaOperator.Parse("QSTTyp is null && Standard = 0 and loastatus > 0");
			xpCol.Reload();
			return xpCol.ToList();
		}
	}
}
