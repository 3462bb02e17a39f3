/*
 * Reads and writes sal_LohncodeMAHistMapping rows, each of which links a wage-code history record
 * (fk_lchist) to an insurance, a company insurance, a wage code and the VersCtrl, VersCode and
 * VersTyp values. Query methods filter by history key, insurance key or VersCtrl, and then often
 * filter further in memory. SaveOrUpdate builds the desired entries from an IdMappingContainer and
 * copies stored ids onto matching ones. A CollectionHandler then inserts, updates or deletes
 * entries. GetBvgChanges compares an employee's mappings under the history records valid at two
 * salary-cycle dates and returns change items per employee. Some methods use XpoDefault.Session,
 * some open their own Session, and others take the caller's session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using static Commons.API.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using NLog;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// The base class is typed with the persistent class, its model entry and an int key.
    /// MdoToModel and ModelToMdo below supply the field-by-field conversion between the two.
    /// </summary>
    [Singleton]
    public class LohncodeMAHistMappingDao : BaseModelDao<sal_LohncodeMAHistMapping, LohncodeHistMappingModelEntry, int>
    {
        private readonly IVersicherungDao _versicherungDao;
        private readonly MitarbeiterStelle _mitarbeiterStelleDao;

        /// <summary>
        /// These person properties are the only ones GetMappings turns into mapping entries, and it
        /// visits them in this order. A container entry for any other property is ignored when
        /// saving.
        /// </summary>
        private readonly List<LohncodePerson> _versLohncodes = new List<LohncodePerson>()
            { LohncodePerson.Versicherung, LohncodePerson.BvgJahr, LohncodePerson.Nbu, LohncodePerson.AhvBedingung, LohncodePerson.AvgPruefung, LohncodePerson.Kollektiv, LohncodePerson.Fak, LohncodePerson.BvgPflicht, LohncodePerson.PgkOvk, LohncodePerson.KvgPflicht, LohncodePerson.Zzp, LohncodePerson.BvgBeginn };

        public LohncodeMAHistMappingDao(IVersicherungDao dao, MitarbeiterStelle mitarbeiterStelleDao)
        {
            _versicherungDao = dao;
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
        }

        /// <summary>
        /// Loads every mapping whose history key is in the given list, then projects the insurance
        /// keys and removes duplicates in memory. fk_versich is dereferenced for each row.
        /// </summary>
        public List<int> GetVersicherungenByLCHistory(Session session, List<int> lohncodeIstoryId)
        {
            var mapping = new XPCollection<sal_LohncodeMAHistMapping>(session) { Criteria = new InOperator("fk_lchist", lohncodeIstoryId) };
            return mapping.ToList().Select(x => x.fk_versich.key_versicherung).Distinct().ToList();
        }

        /// <summary>
        /// Checks if a Person Property used in Lohncode has changed. 
        /// </summary>
        /// <param name="personKey">Employee Id</param>
        /// <param name="date">Date of the year</param>
        /// <param name="lcp">Person Property</param>
        /// <returns>true if value has changed and the date value of change</returns>
        public (bool Changed, DateTime ChangeDate) HasCodeChanged(int personKey, DateTime date, LohncodePerson lcp)
        {
            // A new detector is built per call, so this DAO keeps no state between change checks.
            var detector = new InsuranceCodeChangeDetector(personKey, date, lcp);
            return detector.HasCodeChanged();
        }

        public DateTime? WhenHasCodeChanged(int personKey, DateTime date, LohncodePerson lcp)
        {
            // Uses the same detector as HasCodeChanged but returns only the change date.
            return new InsuranceCodeChangeDetector(personKey, date, lcp).WhenHasCodeChanged();
        }

        /// <summary>
        /// Returns the first mapping for the history key whose VersCtrl equals the integer value of
        /// lcp, or null if there is none. The session is disposed on return, so the model's
        /// referenced objects come from a closed session.
        /// </summary>
        public LohncodeHistMappingModelEntry Get(int lohncodeHistId, LohncodePerson lcp)
        {
            using var session = new Session();
            var mapping = new XPCollection<sal_LohncodeMAHistMapping>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_lchist == {lohncodeHistId} && VersCtrl == {Convert.ToInt32(lcp)}")
            };
            var entry = mapping.FirstOrDefault();
            return entry == null ? null : ToModel(entry);
        }

        /// <summary>
        /// Creates one new mapping on newLCHist for each mapping of oldLCHist, in the caller's
        /// session or the default one. Referenced insurance, company insurance and wage-code
        /// objects are fetched again by key in the target session so the new object does not point
        /// to objects owned by another session. Key_LCMapping is not assigned here.
        /// </summary>
        public void Copy(sal_lohncodeHist oldLCHist, sal_lohncodeHist newLCHist, Session session = null)
        {
            session ??= XpoDefault.Session;
            // Materialised before any new object is created in the same session, so the loop works
            // on a fixed set of source rows.
            var dataList = Data(session, oldLCHist.key_lohncodeHist).ToList();
            foreach (var versMapping in dataList)
            {
                var newMapping = new sal_LohncodeMAHistMapping(session)
                {
                    fk_lchist = newLCHist.key_lohncodeHist,
                    PersLohn = versMapping.PersLohn,
                    VersCode = versMapping.VersCode,
                    VersCtrl = versMapping.VersCtrl,
                    VersTyp = versMapping.VersTyp,
                    fk_versich = versMapping.fk_versich?.Id != null ? session.GetObjectByKey<sal_versicherungen>(versMapping.fk_versich.key_versicherung) : null,
                    fk_firmaVersich = versMapping.fk_firmaVersich?.Id != null ? session.GetObjectByKey<sal_firmaversicherungen>(versMapping.fk_firmaVersich.key) : null,
                    fk_lohncodes = versMapping.fk_lohncodes?.Id != null ? session.GetObjectByKey<sal_lohncodes>(versMapping.fk_lohncodes.Id) : null
                };
                // No commit happens here. Whether the row is written now or at commit depends on
                // the kind of session passed in.
                newMapping.Save();
            }
            Logger.Debug($"Copied {dataList.Count} sal_LohncodeMAHistMapping from {oldLCHist.fk_mitarbeiter} to  {newLCHist.fk_mitarbeiter} ");
        }

        public XPCollection<sal_LohncodeMAHistMapping> Data(int histKey)
        {
            // Same query as the session overload, run on XpoDefault.Session.
            return Data(XpoDefault.Session, histKey);
        }

        public void DeleteByHistoryKey(int histKey)
        {
            // Uses a fresh session that is disposed on return. Every mapping of the history record
            // is deleted in one call.
            using var session = new Session();
            var data = new XPCollection<sal_LohncodeMAHistMapping>(session) { Criteria = CriteriaOperator.Parse($"fk_lchist == {histKey}") };
            session.Delete(data);
        }

        public XPCollection<sal_LohncodeMAHistMapping> Data(Session session, int histKey)
        {
            // The history key is an int and is interpolated straight into the criteria string. The
            // collection loads when it is first enumerated.
            return new XPCollection<sal_LohncodeMAHistMapping>(session) { Criteria = CriteriaOperator.Parse($"fk_lchist == {histKey}") };
        }

        /// <summary>
        /// The query depends on model.VersTyp. KTG1 or KTG2 reads the insurance's mappings with
        /// VersCtrl KTG1/KTG2, and UVGZ1 or UVGZ2 reads those with VersCtrl UVGZ1/UVGZ2. Any other
        /// value, including a null VersTyp read as 0 by GetValueOrDefault, returns an empty list.
        /// The matches are then narrowed to codes whose first character is pg.
        /// </summary>
        public List<sal_LohncodeMAHistMapping> GetEntriesWherePGUsed(VersicherungModel model, string pg)
        {
            var sessionMappings = XpoDefault.Session;
            var isLvGroup = model.VersTyp.GetValueOrDefault() == (int)LohncodePerson.KTG1 || model.VersTyp.GetValueOrDefault() == (int)LohncodePerson.KTG2;
            var isPgGroup = model.VersTyp.GetValueOrDefault() == (int)LohncodePerson.UVGZ1 || model.VersTyp.GetValueOrDefault() == (int)LohncodePerson.UVGZ2;
            List<sal_LohncodeMAHistMapping> allEntries;

            if (isLvGroup)
            {
                var mapping = new XPCollection<sal_LohncodeMAHistMapping>(sessionMappings)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse($"fk_versich.key_versicherung = {model.Id}"),
                        new InOperator("VersCtrl", new List<int>() { (int)LohncodePerson.KTG1, (int)LohncodePerson.KTG2 }))
                };
                allEntries = mapping.ToList();
            }
            else if (isPgGroup)
            {
                var mapping = new XPCollection<sal_LohncodeMAHistMapping>(sessionMappings)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse($"fk_versich.key_versicherung = {model.Id}"),
                        new InOperator("VersCtrl", new List<int>() { (int)LohncodePerson.UVGZ1, (int)LohncodePerson.UVGZ2 }))
                };
                allEntries = mapping.ToList();
            }
            else
            {
                return new List<sal_LohncodeMAHistMapping>();
            }

            // Entries without a VersCode are dropped. Left(1) is compared with pg by string
            // Equals. With pg "A", code "A3" is kept and "B1" is dropped.
            return allEntries.Where(x => x.VersCode != null && x.VersCode.Left(1).Equals(pg)).ToList();
        }

        public bool IstCodeVerwendet(int versId, string versCode)
        {
            // True when at least one mapping of this insurance carries exactly this code.
            return GetEntriesWhereCodeVerwendet(versId, versCode).Any();
        }

        private List<sal_LohncodeMAHistMapping> GetEntriesWhereCodeVerwendet(int versId, string versCode)
        {
            //Get all Mappings 
            var sessionMappings = XpoDefault.Session;
            // Loads all of the insurance's mappings regardless of VersCtrl, then filters in
            // memory.
            var mapping = new XPCollection<sal_LohncodeMAHistMapping>(sessionMappings) { Criteria = CriteriaOperator.Parse($"fk_versich.key_versicherung = {versId}") };
            var allEntries = mapping.ToList();
            // An exact, case-sensitive match. A null versCode never matches because null codes are
            // excluded first.
            return allEntries.Where(s => s.VersCode != null && s.VersCode == versCode).ToList();
        }

        public bool IstFirstLetterOfCodeVerwendet(int versId, string versCode)
        {
            // True when any NBU or SUVA mapping of the insurance has a code starting with
            // versCode.
            return GetEntriesWhereFirstLetterOfCode(versId, versCode).Any();
        }

        /// <summary>
        /// Only VersCtrl NBU and SUVA rows are considered. Left(1) of each code is compared with
        /// the whole of versCode, so a one-character versCode such as "A" matches "A1" and "AB". A
        /// longer versCode such as "A1" matches none of them.
        /// </summary>
        public List<sal_LohncodeMAHistMapping> GetEntriesWhereFirstLetterOfCode(int versId, string versCode)
        {
            //Get all Mappings 
            var sessionMappings = XpoDefault.Session;
            var mapping = new XPCollection<sal_LohncodeMAHistMapping>(sessionMappings)
            {
                Criteria = CriteriaOperator.And(CriteriaOperator.Parse($"fk_versich.key_versicherung = {versId}"), new InOperator("VersCtrl", new List<int>() { (int)LohncodePerson.NBU, (int)LohncodePerson.SUVA }))
            };
            var allEntries = mapping.ToList();
            return allEntries.Where(s => s.VersCode != null && s.VersCode.Left(1) == versCode).ToList();
        }

        public override int GetNextKey(object arg = null)
        {
            // The next key is the largest stored Key_LCMapping plus one, so a maximum of 41 gives
            // 42. It is read on the default session, not on a caller's session.
            return new XPQuery<sal_LohncodeMAHistMapping>(XpoDefault.Session).Max(t => t.Key_LCMapping) + 1;
        }

        /// <summary>
        /// Returns null both for a missing key and for a history record with no mappings, which is
        /// why callers chain with ?. and ??. Otherwise it returns one model entry per row.
        /// </summary>
        public LohncodeHistMappingModel Load(Session session, int? lohncodeHistKey)
        {
            Logger.Debug($"Loading mapping keys for LCHistory {lohncodeHistKey}..");

            if (!lohncodeHistKey.HasValue)
            {
                return null;
            }

            var mapping = new XPCollection<sal_LohncodeMAHistMapping>(session) { Criteria = CriteriaOperator.Parse($"fk_lchist = {lohncodeHistKey} ") };
            var container = mapping.ToList();

            if (container.Count == 0)
            {
                return null;
            }
            var resultList = new LohncodeHistMappingModel();
            foreach (var mdo in container)
            {
                resultList.AddEntry(ToModel(mdo));
            }
            Logger.Debug($"Loaded {resultList.GetMappings().Count} mapping keys");
            return resultList;
        }

        public void SaveOrUpdateEntry(Session session, int lohncodeHistKey, IdMappingContainerEntry idMappingContainerEntry)
        {
            Logger.Debug($"Saving mapping keys for LCHistory {lohncodeHistKey}..");
            // Looks for the stored entry with the same VersCtrl on this history record.
            // SingleOrDefault throws if more than one such entry exists, and a missing entry
            // yields null.
            var originalList = Load(session, lohncodeHistKey)?.FindByVersCtrl(idMappingContainerEntry.VersCtrl)?.SingleOrDefault();
            var lohncodes = GetLohncode(session, idMappingContainerEntry);
            // The insurance is resolved through the injected insurance DAO in the caller's
            // session.
            var versicherung = _versicherungDao.ByPk(session, idMappingContainerEntry.VersKey);

            if (originalList == null)
            {
                // A new entry keeps its default id, so Save treats it as an insert.
                originalList = new LohncodeHistMappingModelEntry();
            }

            // Every field except PersLohn is overwritten, so an existing entry keeps its PersLohn
            // value.
            originalList.FkFirmaVers = idMappingContainerEntry.FirmaVers;
            originalList.FkLohncodeHist = lohncodeHistKey;
            originalList.FkLohncodes = lohncodes;
            originalList.FkVersicherung = versicherung;
            originalList.VersCtrl = idMappingContainerEntry.VersCtrl;
            originalList.VersCode = idMappingContainerEntry.VersCode;
            originalList.VersTyp = idMappingContainerEntry.VersTyp;
            Save(session, originalList);
        }

        public void SaveOrUpdate(Session session, int lohncodeHistKey, IdMappingContainer idMappingContainer)
        {
            Logger.Debug($"Saving mapping keys for LCHistory {lohncodeHistKey}..");
            // The stored entries fall back to an empty list when Load returns null. In that case
            // the handler has nothing to update or delete.
            var originalList = Load(session, lohncodeHistKey)?.GetMappings() ?? new List<LohncodeHistMappingModelEntry>();
            // Entries built from the container come from GetMappings.
            var currentList = GetMappings(session, idMappingContainer);

            // Must run before the handler. Entries from GetMappings are created without a stored
            // id, and only after this step do those matching a stored entry carry its id.
            UpdateIds(originalList, currentList);

            new CollectionHandler<LohncodeHistMappingModelEntry>(originalList, currentList)
                .InsertAction(list => base.Save(session, list))
                .UpdateAction(list => base.Save(session, list))
                .DeleteAction(list =>
                {
                    foreach (var item in list)
                    {
                        // Deletions run one by one in the same session as the inserts and updates.
                        Delete(session, item);
                    }
                })
                .Execute();

            Logger.Debug($"Mapping keys for LCHistory {lohncodeHistKey} successfully saved");
        }

        /// <summary>
        /// For each stored entry, the first desired entry with the same VersTyp, VersCtrl and
        /// insurance id receives the stored Id. Desired entries without a match keep the id they
        /// were built with. FkVersicherung is dereferenced on both sides.
        /// </summary>
        private void UpdateIds(List<LohncodeHistMappingModelEntry> originalList, List<LohncodeHistMappingModelEntry> currentList)
        {
            foreach (var item in originalList)
            {
                var mapping = currentList.FirstOrDefault(x => x.VersTyp == item.VersTyp && x.VersCtrl == item.VersCtrl && x.FkVersicherung.Id == item.FkVersicherung.Id);
                if (mapping != null)
                {
                    mapping.Id = item.Id;
                }
            }
        }

        /// <summary>
        /// Returns null when the container entry has no wage-code key.
        /// </summary>
        private sal_lohncodes GetLohncode(Session session, IdMappingContainerEntry idMappingContainerEntry)
        {
            Logger.Debug("loading LohncodesKey");

            var lcKey = idMappingContainerEntry.LohncodesKey;

            if (lcKey == null)
            {
                return null;
            }

            // The whole sal_lohncodes table is loaded, and the match on both parts of the
            // composite key happens in memory.
            var lcQuery = new XPQuery<sal_lohncodes>(session).ToList();

            // The first row whose lohncodenr and fk_lohncode both equal the requested key's
            // values, or null.
            return lcQuery.FirstOrDefault(x => x.key.lohncodenr == lcKey.lohncodenr && x.key.fk_lohncode == lcKey.fk_lohncode);
        }

        /// <summary>
        /// Loads sal_lohncodes once for a whole container. It keeps rows whose composite key
        /// matches any requested key and indexes them by their own key object. GetMappings looks
        /// them up with TryGetValue, so a hit depends on the key type's Equals and GetHashCode
        /// treating the container's key and the row's key as equal.
        /// </summary>
        private Dictionary<ILohnCodeKey, sal_lohncodes> LohncodesKeyBulkLoad(Session session, IdMappingContainer idMappingContainer)
        {
            Logger.Debug("Bulk loading LohncodesKey entries");

            var lcKeys = idMappingContainer.GetLohncodekeys().Distinct();

            var result = new Dictionary<ILohnCodeKey, sal_lohncodes>();

            var allLcQuery = new XPQuery<sal_lohncodes>(session).ToList();
            var filteredQuery = new List<sal_lohncodes>();

            foreach (var m in allLcQuery)
            {
                // A row is added once for every requested key it matches, so the same row can
                // appear more than once here.
                filteredQuery.AddRange(lcKeys.Where(key => key.lohncodenr == m.key.lohncodenr && key.fk_lohncode == m.key.fk_lohncode)
                                                .Select(key => m));
            }

            foreach (var item in filteredQuery)
            {
                // Skips repeated rows so Dictionary.Add does not throw on a duplicate key.
                if (!result.ContainsKey(item.key))
                {
                    result.Add(item.key, item);
                }
            }

            // The logged count is taken before duplicates are removed, so it can exceed the
            // dictionary size.
            Logger.Debug($"Loaded {filteredQuery.Count()} LohncodesKey entries");

            return result;
        }

        /// <summary>
        /// The mirror of ModelToMdo. A field added to the mapping must be copied in both methods.
        /// Guard rejects a null model or mdo.
        /// </summary>
        public override void MdoToModel(sal_LohncodeMAHistMapping mdo, LohncodeHistMappingModelEntry model)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");
            model.Id = mdo.Key_LCMapping;
            model.PersLohn = mdo.PersLohn;
            model.FkVersicherung = mdo.fk_versich;
            model.FkLohncodeHist = mdo.fk_lchist;
            model.FkLohncodes = mdo.fk_lohncodes;
            model.FkFirmaVers = mdo.fk_firmaVersich;
            model.VersCtrl = mdo.VersCtrl;
            model.VersCode = mdo.VersCode;
            model.VersTyp = mdo.VersTyp;
        }

        public override void ModelToMdo(Session session, LohncodeHistMappingModelEntry model, sal_LohncodeMAHistMapping mdo)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");
            // The model id is written into Key_LCMapping, so a model with a stored id targets that
            // existing row.
            mdo.Key_LCMapping = model.Id;
            mdo.PersLohn = model.PersLohn;
            mdo.fk_versich = model.FkVersicherung;
            mdo.fk_lchist = model.FkLohncodeHist;
            mdo.fk_lohncodes = model.FkLohncodes;
            mdo.fk_firmaVersich = model.FkFirmaVers;
            mdo.VersCtrl = model.VersCtrl;
            mdo.VersCode = model.VersCode;
            mdo.VersTyp = model.VersTyp;
        }

        /// <summary>
        /// Builds the desired entries for a container. It loads the history record by LcHistKey and
        /// bulk-loads the referenced wage codes. It then creates one entry for each property in
        /// _versLohncodes that has a container entry, with a null first constructor argument.
        /// </summary>
        private List<LohncodeHistMappingModelEntry> GetMappings(Session session, IdMappingContainer idMappingContainer)
        {
            var modelList = new List<LohncodeHistMappingModelEntry>();
            var lcHist = session.GetObjectByKey<sal_lohncodeHist>(idMappingContainer.LcHistKey);
            var lohncodes = LohncodesKeyBulkLoad(session, idMappingContainer);

            foreach (var lcp in _versLohncodes)
            {
                var container = idMappingContainer.GetEntry(lcp);

                if (container == null)
                {
                    continue;
                }

                Logger.Debug($"Adding mapping for versicherung {lcp}..");

                sal_lohncodes lc = null;

                // Without a wage-code key, or without a match in the bulk load, the entry gets a
                // null wage code.
                if (container.LohncodesKey != null)
                {
                    lohncodes.TryGetValue(container.LohncodesKey, out lc);
                }

                // The insurance is loaded by VersKey in the same session as the history record.
                var versicherung = session.GetObjectByKey<sal_versicherungen>(container.VersKey);
                modelList.Add(new LohncodeHistMappingModelEntry(null, lcHist, versicherung, lc, container.VersCtrl, container.VersTyp, container.VersCode, container.FirmaVers));
            }

            return modelList;
        }

        /// <summary>
        /// Needs exactly two salary cycles. Index 0 is treated as the current cycle and index 1 as
        /// the previous one, and any other count returns an empty result. The result maps employee
        /// ids to their KvgBgTage and BginBgTage change items.
        /// </summary>
        public Dictionary<int, List<BvgChangeItem>> GetBvgChanges(List<LohnLaufStruct> salaryCycles, List<PersonProxy> activeEmployees)
        {
            if (salaryCycles.IsNullOrEmpty() || salaryCycles.Count != 2)
            {
                return new Dictionary<int, List<BvgChangeItem>>();
            }

            var personProps = new List<LohncodePerson>() { LohncodePerson.KvgBgTage, LohncodePerson.BginBgTage };

            var employeeIds = activeEmployees.Select(x => x.Id).Distinct().ToList();
            if (employeeIds.Count == 0)
            {
                return new Dictionary<int, List<BvgChangeItem>>();
            }
            // Selects the distinct employees that have a mapping with one of the person properties
            // above in any of their wage-code history records. The VersCtrl values are the integer
            // values of those enum members, and the employee ids are joined into the IN list, so
            // an empty employee list returns early above.
            var sqlStatement = "select distinct(fk_mitarbeiter) from sal_LohncodeMAHistMapping inner join sal_lohncodeHist on sal_lohncodeHist.key_lohncodeHist = sal_LohncodeMAHistMapping.fk_lchist where VersCtrl IN (" + string.Join(",", personProps.Select(x => Convert.ToInt32(x)))
                + ") and fk_mitarbeiter IN (" + string.Join(",", employeeIds) + ")";

            using (var session = new Session())
            {
                // In this metadata result, ResultSet[0] describes the columns and ResultSet[1]
                // holds the rows. The column names are used to find the fk_mitarbeiter index
                // within each row.
                var selectedData = session.ExecuteQueryWithMetadata(sqlStatement);
                var columnNames = selectedData.ResultSet[0].ColumnNames();
                // All() is also true when there are no rows, so an empty result set returns an
                // empty dictionary here.
                if (selectedData.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
                {
                    return new Dictionary<int, List<BvgChangeItem>>();
                }
                // Rows with no values are skipped, and the employee column is cast directly to
                // int.
                var empIds = selectedData.ResultSet[1].Rows.Where(row => row.Values.IsNotNullOrEmpty()).Select(row => (int)row.Values[columnNames["fk_mitarbeiter"]]).ToList();
                
                var changes = new Dictionary<int, List<BvgChangeItem>>();

                foreach (var employeeId in empIds)
                {
                    // Get Lohncodehist for ActualSalaryCycle.Abrechnungsdatum and LastSalaryCycle.Abrechnungsdatum
                    var lcHistActual = LohncodeHistory.GetActualData(employeeId, salaryCycles[0].abrechnungsdatum, session);
                    var lcHistLast = LohncodeHistory.GetActualData(employeeId, salaryCycles[1].abrechnungsdatum, session);

                    //check mapping entries 
                    if (lcHistActual != null && lcHistLast != null && lcHistActual.Id != lcHistLast.Id)
                    {
                        // Each Get call opens its own session, separate from the query session
                        // above.
                        var origKvgBgTage = Get(lcHistLast.Id, LohncodePerson.KvgBgTage);
                        var actualKvgBgTage = Get(lcHistActual.Id, LohncodePerson.KvgBgTage);

                        var origPgkbgTage = Get(lcHistLast.Id, LohncodePerson.BginBgTage);
                        var actualPgkbgTage = Get(lcHistActual.Id, LohncodePerson.BginBgTage);

                        if (CheckChanges(employeeId, origKvgBgTage, actualKvgBgTage, out var kvgChanges,
                                LohncodePerson.KvgBgTage, salaryCycles))
                        {
                            // Add merges items from both properties into one list per employee.
                            Add(changes, employeeId, kvgChanges.AsList());
                        }

                        if (CheckChanges(employeeId, origPgkbgTage, actualPgkbgTage, out var pgkChanges,
                                LohncodePerson.BginBgTage, salaryCycles))
                        {
                            Add(changes, employeeId, pgkChanges.AsList());
                        }
                    }
                }

                return changes;
            }
        }

        /// <summary>
        /// Compares one property's mapping between the previous and current history record. Both
        /// present with a differing key gives Modified, only the new one gives New, and only the
        /// old one gives Deleted. When both are null, it returns false and changes stays null. The
        /// employment is always looked up at the current cycle's settlement date.
        /// </summary>
        private bool CheckChanges(int employeeId, LohncodeHistMappingModelEntry oldOne, LohncodeHistMappingModelEntry newOne, out BvgChangeItem changes, LohncodePerson lcp, List<LohnLaufStruct> salaryCycles)
        {
            var change = false;
            changes = null;
            //Compare old with new one
            if (oldOne != null && newOne != null)
            {
                // A mapping counts as modified when either its dynamic AHV key or its wage-code
                // number differs. Both entries must have FkLohncodes set for this comparison to be
                // evaluated.
                if (oldOne.FkDynAHV?.Key_dynahv != newOne.FkDynAHV?.Key_dynahv || oldOne.FkLohncodes.Id.lohncodenr != newOne.FkLohncodes.Id.lohncodenr)
                {
                    // Example: old wage code 100 and new 200 give a Modified item whose text shows
                    // 100 and 200, with Value set to the new entry.
                    var mitarbeiterStelle = _mitarbeiterStelleDao.GetAktuelleStelleAt(employeeId, salaryCycles[0].abrechnungsdatum);
                    changes = new BvgChangeItem()
                    {
                        FkEmploymentId = mitarbeiterStelle.Key_MaStelle,
                        Type = BVGChangeType.Modified,
                        SubType = (int)BVGChangedItemType.LohncodeChanged,
                        Value = newOne,
                        ChangeText = string.Format(Resources.LohncodeMAHistMappingDao_CheckChanges__0__Code__1______2_, lcp.GetDescription(), oldOne.FkLohncodes.Id.lohncodenr, newOne.FkLohncodes.Id.lohncodenr)
                    };
                    change = true;
                }
            }
            else if (oldOne == null && newOne != null)
            {
                var mitarbeiterStelle = _mitarbeiterStelleDao.GetAktuelleStelleAt(employeeId, salaryCycles[0].abrechnungsdatum);
                changes = new BvgChangeItem()
                {
                    FkEmploymentId = mitarbeiterStelle.Key_MaStelle,
                    Type = BVGChangeType.New,
                    SubType = (int)BVGChangedItemType.LohncodeChanged,
                    Value = newOne,
                    ChangeText = string.Format(Resources.LohncodeMAHistMappingDao_CheckChanges_Neue__0__Lohncode___1_, lcp.GetDescription(), newOne)
                };
                change = true;
            }
            else if (newOne == null && oldOne != null)
            {
                var mitarbeiterStelle = _mitarbeiterStelleDao.GetAktuelleStelleAt(employeeId, salaryCycles[0].abrechnungsdatum);
                // A Deleted item has no Value, because no current mapping exists.
                changes = new BvgChangeItem()
                {
                    FkEmploymentId = mitarbeiterStelle.Key_MaStelle,
                    Type = BVGChangeType.Deleted,
                    SubType = 3,
                    ChangeText = string.Format(Resources.LohncodeMAHistMappingDao_CheckChanges___0__Lohncode_gelöscht, lcp.GetDescription())
                };
                change = true;
            }

            return change;
        }

        /// <summary>
        /// The first list for an employee is stored as given. Later lists are appended into that
        /// same list instance.
        /// </summary>
        private void Add(Dictionary<int, List<BvgChangeItem>> data, int employeeId, List<BvgChangeItem> changes)
        {
            if (!data.ContainsKey(employeeId))
            {
                data.Add(employeeId, changes);
            }
            else
            {
                var col = data[employeeId];
                col.AddRange(changes);
                data[employeeId] = col;
            }
        }

        /// <summary>
        /// A static logger shared by all instances of this DAO.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Pairs a person property with a persisted object. Id is null when no object is attached.
        /// </summary>
        private class DynTableEntry
        {
            public DynTableEntry(LohncodePerson lcp, BaseMDO<int> mdo)
            {
                LohncodePerson = lcp;
                Mdo = mdo;
            }

            public LohncodePerson LohncodePerson { get; }
            public int? Id => Mdo?.Id;
            public BaseMDO<int> Mdo { get; }

            public override string ToString()
            {
                // The property is printed as its integer value, and the object as its runtime type
                // name.
                return $"DynTableEntry[LohncodePerson:{(int)LohncodePerson}, Id:{Id}, Mdo:{Mdo?.GetType()}]";
            }
        }
    }
}
