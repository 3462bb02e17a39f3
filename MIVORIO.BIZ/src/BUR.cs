/*
 * Manages BUR records (sal_bur) and their dated assignments to employee positions (sal_burstelle)
 * through XPO. BUR reads, formats, saves and deletes BUR records, wraps them in Burstruct and
 * hands out new integer keys. BURStelle works out which BUR applies to a Stelle: the newest
 * assignment overall, the newest up to a date, or the newest starting in or before a year. It also
 * maps assignments to BurStelleModel with their place and finds canton changes between a Stelle's
 * two latest assignments. Some methods open and dispose their own Session while others use
 * XpoDefault.Session, so objects from different methods may belong to different sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using MIVORIO.BIZ;
using Commons;
using Commons.Model;
using Commons.Service;
using Payroll.Model;
using MIVORIO.BIZ.SwissDecXml.Models;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Model.Mappers;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ {
	/// <summary>
	/// Business-Layer Klasse für die Formel der DB-Tabelle [sal_bur]
	/// </summary>
	public class BUR : Basis{
		#region Public Methods

		/// <summary>
		/// Liefert den BUR-Eintrag zum übergebenen Key
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Burstruct ById(int id) {
			// The Burstruct is built inside the using block, so the session is still open while
			// the entity's values are read.
			using (Session session = new Session()) {
				sal_bur zl = session.GetObjectByKey<sal_bur>(id);
				if (zl == null)
					return null;

				return new Burstruct(zl);
			}
		}
		/// <summary>
		/// gibt alle BUR-Einträge zurück
		/// </summary>
		/// <returns></returns>
		public List<Burstruct> DataList() {
			using (Session session = new Session()) {
				// Loads every row into memory first, then wraps each one in a Burstruct.
				return (from bur in new XPCollection<sal_bur>(session).ToList()
						select new Burstruct(bur)).ToList();
			}
		}
		public static int AnzahlBur() {
			// Uses the default session, and Reload in DataColl re-reads the table, so the count
			// reflects the database at call time.
			XPCollection<sal_bur> coll = DataColl();
			return coll.Count;
		}

		#endregion

		#region Private Methods


		public List<sal_bur> GetAll(Session session) {
			var xpc = new XPCollection<sal_bur>(session);
			// Reload makes the collection re-read the table instead of using objects the session
			// already holds.
			xpc.Reload();
			return xpc.ToList();
		}

		public static XPCollection<sal_bur> DataColl(Session session = null) {
			// Without a session the shared default session is used, so the returned objects belong
			// to it.
			if (session == null)
				session = XpoDefault.Session;

			XPCollection<sal_bur> coll = new XPCollection<sal_bur>(session);
			coll.Reload();
			return coll;
		}

		public static sal_bur FirstBur(Session session = null) {
			// Returns null when the table is empty, which ErfasseBur checks for.
			return DataColl(session).FirstOrDefault();
		}

		/// <summary>
		/// Builds the text "Nr, Name, (Ort)", for example "12, Zentrale, ()" when no place is
		/// found; an unknown key gives an empty string.
		/// </summary>
		public static string Bezeichnung(int key) {
			sal_bur bur = XpoDefault.Session.GetObjectByKey<sal_bur>(key);
			if (bur != null) {
				var ort = string.Empty;
				sal_ortschaften plzort = PLZOrt.Data(bur.PLZOrt_ID);
				if (plzort != null)
					ort = plzort.ort.SecureTrim();

				return bur.Nr + ", " + bur.Name + ", (" + ort + ")";
			} else {
				return string.Empty;
			}
		}

		/// <summary>
		/// Each entry is saved on its own, so an exception part way through leaves earlier entries
		/// already saved.
		/// </summary>
		public void Save(List<Burstruct> list) {
			foreach (Burstruct bur in list) {
				sal_bur burSaveData = XpoDefault.Session.GetObjectByKey<sal_bur>(bur.BUR_ID);
				// A key that matches no row is treated as a new record.
				if (burSaveData == null) {
					burSaveData = new sal_bur();
					// The key is written back into the caller's Burstruct before Convert, so the
					// converter copies it onto the new entity and the caller sees the assigned
					// key.
					bur.BUR_ID = GetUniqueKey();		// Um nutzbaren int-Key zu bekommen. Ansonsten gibt es GUID bzw kann genullt werden.
				}
				burSaveData = BizHelper.GenericConverter<Burstruct, sal_bur>.Convert(bur, burSaveData);
				burSaveData.Save();

			}
		}

		/// <summary>
		/// An unknown key does nothing, because of the null-conditional call.
		/// </summary>
		public void Delete(int key) {
			try {
				XpoDefault.Session.GetObjectByKey<sal_bur>(key)?.Delete();
			} catch (Exception) {
				// Any failure while deleting, whatever its cause, is reported with the single
				// resource message about the record already being in use.
				throw new Exception(Resources.KannNichtGelöschtWerdenDaSchonVerwendet);
			}
		}

		/// <summary>
		/// The session is only used by the fallback query; the DBHelper call does not use it.
		/// </summary>
		public override int GetUniqueKey(Session session = null) {
			if (session == null)
				session = XpoDefault.Session;

			int retkey = -1;
			retkey = Connection.DBHelper.GetUNIQUEKey("sal_bur", null);
			// A result of -1 from DBHelper means no key was supplied, so the highest existing
			// BUR_ID is used instead.
			if (retkey != -1)
				return retkey;

			var query = new XPQuery<sal_bur>(session);
			object val = query.Max(x => x.BUR_ID);
			if (val == null)
				throw new Exception("ERROR by GetUniqueKey() sal_bur");

			// Example: a highest BUR_ID of 7 gives 8.
			retkey = ((int)val) + 1;

			return retkey;
		}

		#endregion
	}

	public class BURStelle {

		private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
		private readonly PLZOrt _plzOrtDao;
		private readonly CantonService _cantonService;

		/// <summary>
		/// The place lookup and canton service are needed only by the instance methods; the static
		/// methods call PLZOrt and XpoDefault.Session directly.
		/// </summary>
		public BURStelle(PLZOrt plzOrtDao, CantonService cantonService) {
			_plzOrtDao = plzOrtDao;
			_cantonService = cantonService;
		}

		/// <summary>
		/// Liefert die BUR-Nr eines Stellkeys
		/// </summary>
		/// <param name="stellkey"></param>
		/// <returns></returns>
		public static String BURNr(int stellkey) {
			sal_burstelle burstelle = DataClass(stellkey);
			// A Stelle with no assignment gives an empty string, not null.
			if (burstelle == null)
				return string.Empty;
			// Takes the newest assignment of the Stelle, not the one valid at a date.
			return burstelle.fk_bur.Nr;
		}

		public List<sal_burstelle> GetAll(Session session) {
			var xpc = new XPCollection<sal_burstelle>(session);
			xpc.Reload();
			return xpc.ToList();
		}

		public List<int> GetAllActive(List<int> stellenIds)
		{
			// The map holds the latest assignment per Stelle that starts on or before the billing
			// date.
			var dict = GetAllBurStellenFrom(Lohnlauf.Abrechnungsdatum);
			var burIds = new List<int>();

			foreach (var stellenId in stellenIds)
			{
				// Stellen missing from the map, or whose model or Bur is null, are skipped;
				// Contains keeps each BUR id once, in the order first met. Example: Stellen 1, 2,
				// 3 mapped to BUR 5, 9, 5 give [5, 9].
				if (dict.TryGetValue(stellenId, out var burStellenModel) &&
				    burStellenModel?.Bur?.Id is { } burId &&
				    !burIds.Contains(burStellenModel.Bur.Id))
				{
					burIds.Add(burStellenModel.Bur.Id);
				}
			}
			
			return burIds;
		}
		
		public sal_burstelle ByPk(int pk) {
			return XpoDefault.Session.GetObjectByKey<sal_burstelle>(pk);
		}
		public Dictionary<int, BurStelleModel> GetAllBurStellenFrom(DateTime date) {
			using (var session = new Session()) {
				var burStellen = session.Query<sal_burstelle>()
										.Where(x => date >= x.Von)
										.ToList();

				// GroupBy keeps the descending order inside each group, so the first element is
				// the assignment with the latest Von not after the date. Example: assignments
				// starting in January and March, with a February date, give the January one.
				return burStellen.OrderByDescending(x => x.Von)
								 .GroupBy(x => x.fk_Stelle_Key)
								 .ToDictionary(g => g.Key.Key_MaStelle, g => {
									 var burStelle = g.FirstOrDefault();
									 if (burStelle == null)
										 return null;
									 // ToDictionary runs the mapping right away, while the session
									 // is still open for reading fk_bur.
									 return BurStelleModelMapper.Map(burStelle, _plzOrtDao.ByPk(burStelle.fk_bur.PLZOrt_ID, false));
								 });
			}
		}
		public Dictionary<int, BaseValueChange<BurStelleChangeItem>> GetFakCantonChangesInMonth(DateTime date) {
			using (var session = new Session()) {
				var burStellen = session.Query<sal_burstelle>()
										.Where(x => date >= x.Von)
										.ToList();

				// Keeps at most the two latest assignments starting on or before the date for each
				// Stelle, newest first, which is the order HasCantonChanged expects.
				var burStellenPerStelle = burStellen.GroupBy(x => x.fk_Stelle_Key)
													.Select(g => new {
														Stelle_Key = g.Key,
														BurStellen = g.OrderByDescending(x => x.Von).Take(2).ToList()
													}).ToDictionary(x => x.Stelle_Key, x => x.BurStellen.OrderByDescending(y => y.Von).ToList());

				var fakCantonChanges = new Dictionary<int, BaseValueChange<BurStelleChangeItem>>();

				foreach (var burStelleList in burStellenPerStelle)
				{
					if (HasCantonChanged(burStelleList.Value, date, out var cantonChange)) {
						// The key is the employee key, not the Stelle key; if two Stellen of one
						// employee both report a change for the month, the last one found is kept.
						fakCantonChanges[burStelleList.Key.fk_mitarbeiter.key_mitarbeiter] = cantonChange;
					}
				}

				return fakCantonChanges;
			}
		}

		private bool HasCantonChanged(List<sal_burstelle> burstellen, DateTime date, out BaseValueChange<BurStelleChangeItem> cantonChange) {
			var value = new BaseValueChange<BurStelleChangeItem>();
			// A change needs at least two assignments, and the newest must start in the same year
			// and month as the date; otherwise nothing is reported.
			if (burstellen.IsNullOrEmpty() || burstellen.Count == 1 || !burstellen[0].Von.HasSameYearMonth(date)) {
				cantonChange = null;
				return false;
			}
			// A canton with no short name becomes an empty string, so two unresolved cantons count
			// as unchanged.
			var newCanton = _cantonService.GetCantonShortName(PLZOrt.Data(burstellen[0].fk_bur.PLZOrt_ID, null)?.fk_kanton) ?? string.Empty;
			var oldCanton = _cantonService.GetCantonShortName(PLZOrt.Data(burstellen[1].fk_bur.PLZOrt_ID, null)?.fk_kanton) ?? string.Empty;

			var isDifferent = !newCanton.Equals(oldCanton);

			// Both EmploymentEntry values come from the newest assignment; all entries in the list
			// belong to the same Stelle.
			value = isDifferent ? new BaseValueChange<BurStelleChangeItem> {
				NewValue = new BurStelleChangeItem {
					Canton = newCanton,
					From = burstellen[0].Von,
					EmploymentEntry = burstellen[0].fk_Stelle_Key.Stelle_Eintritt,
				},
				OldValue = new BurStelleChangeItem {
					Canton = oldCanton,
					From = burstellen[1].Von,
					EmploymentEntry = burstellen[0].fk_Stelle_Key.Stelle_Eintritt,
				}
			}
				: null;
			cantonChange = value;
			return isDifferent;
		}

		public void Save(BurStelleModel model) {
			using (var session = new Session()) {
				var burStelle = session.GetObjectByKey<sal_burstelle>(model.Id);
				// The Stelle is set only when the row is created, so saving an existing assignment
				// never moves it to another Stelle; BUR and Von are always overwritten.
				if (burStelle == null) {
					burStelle = new sal_burstelle(session);
					burStelle.fk_Stelle_Key = session.GetObjectByKey<sal_xxmitarbeiterstelle>(model.FkStelleKey);
				}
				// model.Bur must not be null, because its Id is read here.
				burStelle.fk_bur = session.GetObjectByKey<sal_bur>(model.Bur.Id);
				burStelle.Von = model.Von;
				burStelle.Save();
			}
		}

		public static List<sal_burstelle> FindBurStellen(int stelleKey, DateTime date) {
			var dbSet = new XPCollection<sal_burstelle>(XpoDefault.Session);
			dbSet.Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {stelleKey}");
			dbSet.Reload();

			// The date filter runs in memory after all assignments of the Stelle are loaded;
			// ascending order puts the latest one valid at the date last.
			return dbSet.ToList().Where(x => x.Von <= date).OrderBy(x => x.Von).ToList();
		}

		/// <summary>
		/// Liefert die letzte gültige BUR-Stelle zu dem übergebenen Stelle Key
		/// </summary>
		/// <param name="stellkey">Key der MA Stelle von PD</param>
		/// <param name="meldeJahr">Jahr des Abrechnungsdatum oder Austrittsmonats</param>
		/// <returns></returns>
		/// <seealso cref="PersonalData.ListMaStellen"/>
		public static sal_burstelle GetLetzteBurStelle(int stellkey, int meldeJahr) {
			XPCollection<sal_burstelle> zlColl = new XPCollection<sal_burstelle>(XpoDefault.Session);
			// Only the year of Von is compared, so an assignment starting in any month of
			// meldeJahr counts, even one starting after the billing month.
			zlColl.Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {stellkey} && GetYear(Von) <= {meldeJahr}");
			zlColl.Sorting.Add(new SortProperty("Von", DevExpress.Xpo.DB.SortingDirection.Descending));
			zlColl.Reload();

			return zlColl.FirstOrDefault();
		}

		public static sal_burstelle DataClass(int stellkey) {
			XPCollection<sal_burstelle> zlColl = new XPCollection<sal_burstelle>(XpoDefault.Session);
			zlColl.Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {stellkey}");
			zlColl.Sorting.Add(new SortProperty("Von", DevExpress.Xpo.DB.SortingDirection.Descending));
			zlColl.Reload();

			// Sorted by Von descending, so the newest assignment comes first when a Stelle has
			// several.
			return zlColl.FirstOrDefault();
		}

		public static void ErfasseBur(int stellkey) {
			// Nothing is created when the Stelle already has an assignment or when no BUR exists.
			if (!HatBur(stellkey) && BUR.AnzahlBur() > 0) {
				sal_burstelle b = new sal_burstelle();
				sal_bur bur = BUR.FirstBur();
				if (bur == null)
					return;
				b.fk_bur = bur;

				sal_xxmitarbeiterstelle maStelle = MitarbeiterStelle.ByPK(stellkey);
				if (maStelle == null)
					return;

				b.fk_Stelle_Key = maStelle;
				// Example: an entry in the middle of year Y gives a Von of 1 January of Y; without
				// an entry date, the year of the billing date is used.
				DateTime firstDay = maStelle.Stelle_Eintritt.HasValue
										? new DateTime(maStelle.Stelle_Eintritt.Value.Year, 1, 1)
										: new DateTime(Lohnlauf.Abrechnungsdatum.Year, 1, 1);
				b.Von = firstDay;				// 01.01. des Eintrittsjahres
				b.Save();
			}
		}

		public static bool HatBur(int stellkey) {
			using (Session session = new Session()) {
				XPCollection<sal_burstelle> burstelleColl = new XPCollection<sal_burstelle>(session);
				burstelleColl.Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {stellkey}");
				burstelleColl.Reload();
				// Runs in its own short-lived session, so it sees only what is stored in the
				// database.
				return burstelleColl.Count > 0;
			}
		}

		public List<BurStelleModel> GetAllActualBurStellen(DateTime billingDate) {
			using (var session = new Session()) {
				// Stellen without a Stelle reference or with key 0 are left out; Distinct makes
				// sure each Stelle is looked up only once.
				var stellenIds = new XPCollection<sal_burstelle>(session)
								.ToList()
								.Where(x => x.fk_Stelle_Key != null && x.fk_Stelle_Key.Key_MaStelle != 0)
								.Select(x => x.fk_Stelle_Key.Key_MaStelle)
								.Distinct();

				var burStellen = new List<BurStelleModel>();
				foreach (var stellenId in stellenIds) {
					// GetLetzteBurStelle queries the default session, not the session opened
					// above.
					var burStelle = GetLetzteBurStelle(stellenId, billingDate.Year);
					if (burStelle != null) {
						burStellen.Add(BurStelleModelMapper.Map(burStelle, _plzOrtDao.ByPk(burStelle.fk_bur.PLZOrt_ID, false)));
					}
				}
				return burStellen;
			}
		}

		public List<BurStelleModel> GetAll(int stellkey) {
			using (var session = new Session()) {
				var burStellen = new XPCollection<sal_burstelle>(session);
				burStellen.Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {stellkey}");
				// Entries are mapped first, then sorted with the newest Von first.
				return burStellen.ToList().ConvertAll(x => BurStelleModelMapper.Map(x, _plzOrtDao.ByPk(x.fk_bur.PLZOrt_ID, true))).OrderByDescending(x => x.Von).ToList();
			}
		}
		public XPCollection<sal_burstelle> Data(int stellkey) {
			XPCollection<sal_burstelle> burStellen = new XPCollection<sal_burstelle>(XpoDefault.Session);
			burStellen.Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {stellkey}");
			// Removing an item from this collection deletes that assignment, not only its entry in
			// the collection.
			burStellen.DeleteObjectOnRemove = true;
			return burStellen;
		}

		public void Delete(int key) {
			using (var session = new Session()) {
				var burStelle = session.GetObjectByKey<sal_burstelle>(key);
				// An unknown key does nothing.
				if (burStelle == null)
					return;

				burStelle.Delete();
			}
		}
		/// <summary>
		/// Deletes every assignment of the Stelle, using the given session or the default one.
		/// </summary>
		public static void Delete(int stellkey, Session session = null) {
			if (session == null)
				session = XpoDefault.Session;

			XPCollection<sal_burstelle> coll = new XPCollection<sal_burstelle>(session);
			coll.Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {stellkey}");
			session.Delete(coll);
		}


		/// <summary>
		/// Liefert Orschaft und Strasse der aktuell gültigen BUR-Stelle
		/// </summary>
		/// <param name="stellKey"></param>
		/// <returns></returns>
		public static BURStelleOrtschaft GetAktuelleBUROrtschaft(int stellKey) {
			// Uses the same year cutoff as GetLetzteBurStelle, so the result can be an assignment
			// starting later in the billing year.
			sal_burstelle burstelle = BURStelle.GetLetzteBurStelle(stellKey, Lohnlauf.Abrechnungsdatum.Year);
			if (burstelle == null)
				return null;

			BURStelleOrtschaft burOrt = new BURStelleOrtschaft() { Ort = PLZOrt.Data(burstelle.fk_bur.PLZOrt_ID) };
			burOrt.Strasse = burstelle.fk_bur?.Strasse.SecureTrim();
			burOrt.Nr = burstelle.fk_bur?.Nr.SecureTrim();
			return burOrt;
		}

		/// <summary>
		/// Get the <see cref="BURStelle"/> based on the stellKey param and if there are multiple <see cref="BURStelle"/> get the last one... 
		/// then it provides the <see cref="PLZOrt"/> and returns a new <see cref="BURStelleOrtschaft"/> with the Street=<see cref="sal_bur.Strasse"/> and HouseNumber=<see cref="sal_bur.Nr"/> and Place=<see cref="PLZOrt"/>
		/// </summary>
		/// <param name="stellKey"></param>
		/// <param name="date"></param>
		/// <returns>new <see cref="BURStelleOrtschaft"/> with the Street=<see cref="sal_bur.Strasse"/> and HouseNumber=<see cref="sal_bur.Nr"/> and Place=<see cref="PLZOrt"/>, otherwise null</returns>
		public BURStelleOrtschaft GetBUROrtschaft(int? stellKey, DateTime date) {
			if (!stellKey.HasValue)
				return null;

			// Unlike GetAktuelleBUROrtschaft, this uses the exact date: the last item of the
			// ascending list is the latest assignment starting on or before the date.
			sal_burstelle burstelle = FindBurStellen(stellKey.Value, date).LastOrDefault();
			if (burstelle == null)
				return null;

			BURStelleOrtschaft burOrt = new BURStelleOrtschaft() { Ort = PLZOrt.Data(burstelle.fk_bur.PLZOrt_ID) };
			burOrt.Strasse = burstelle.fk_bur?.Strasse.SecureTrim();
			burOrt.Nr = burstelle.fk_bur?.Nr.SecureTrim();
			return burOrt;

		}

	}
}
