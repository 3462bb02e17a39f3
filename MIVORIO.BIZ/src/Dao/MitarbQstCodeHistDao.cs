/*
 * Keeps one tax-code history row per employee and salary cycle (sal_mitarbQstCodeHist), maps those
 * rows to and from MitQstCodeHistoryModel, and looks them up by employee, cycle, date or year.
 * When a cycle has no row for an employee, CopyFromLatest builds an unsaved row for it from that
 * employee's newest row by settlement date. Get, AddHistory and AddQstCodeHistory all rely on
 * CopyFromLatest. CopyToNextSalaryCycle first clears a target cycle and then clones every row of a
 * source cycle into it. Instance methods mostly take the caller's Session, while the static
 * lookups fall back to XpoDefault.Session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Commons;
using Commons.API.DAL;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class MitarbQstCodeHistDao : BaseModelDao<sal_mitarbQstCodeHist, MitQstCodeHistoryModel, int>, IDaoHistory
    {
        #region Salary Cycle

        /// <summary>
        /// Removes every history row whose cycle key is in salaryCycleIds, for all employees,
        /// through the caller's session.
        /// </summary>
        public void DeleteHistory(Session session, List<int> salaryCycleIds)
        {
            XPCollection<sal_mitarbQstCodeHist> historyColl =
                new XPCollection<sal_mitarbQstCodeHist>(session);
            historyColl.Criteria = new InOperator("fk_lohnlauf.key_Lohnlauf", salaryCycleIds);
            // Loads the matching rows into a list so that Session.Delete gets the loaded objects.
            var dbData = historyColl.ToList();
            session.Delete(dbData);
        }

        public void UpdateHistory(Session session, int employeeId, int employmentId, int lohnlauf)
        {
        }

        /**
         * Necessary for a new salary cycle
         */
        private List<int> GetMissingHistory(Session session, int salaryCyleId)
        {
            // Lists every employee key that has no history row for the given cycle; AddHistory
            // uses the result to fill those gaps.
            string sql = "select distinct key_mitarbeiter from sal_mitarbeiter where key_mitarbeiter not in (" +
                         String.Format(
                             "   select distinct FK_Mitarbeiter from sal_mitarbQstCodeHist where fk_lohnlauf = {0})",
                             salaryCyleId);

            // With metadata, ResultSet[0] describes the columns and ResultSet[1] holds the data
            // rows.
            SelectedData resultSet = session.ExecuteQueryWithMetadata(sql);
            // Used below as a lookup from column name to position inside each row's Values.
            var columnNames = resultSet.ResultSet[0].ColumnNames();

            // All is also true when there are no rows at all, so an empty result returns an empty
            // list.
            if (resultSet.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
                return new List<int>();

            return resultSet.ResultSet[1].Rows
                .Where(row => row.Values.IsNotNullOrEmpty())
                .Select(row => (int)row.Values[columnNames["key_mitarbeiter"]]).ToList();
        }
        
        /// <summary>
        /// Gives every employee without a row for the cycle a new row derived from their newest
        /// existing row, then stores all of them with a single Save.
        /// </summary>
        public void AddHistory(Session session, int salaryCyleId)
        { 
            var missingEmployees = GetMissingHistory(session, salaryCyleId);
            List<sal_mitarbQstCodeHist> mdoList = new List<sal_mitarbQstCodeHist>(missingEmployees.Count);
            foreach (var emplId in missingEmployees)
            {
                // The new row is already bound to this employee and cycle. When the employee has
                // no earlier history it comes back with IsNew set and only those two links filled.
                sal_mitarbQstCodeHist qsthist = CopyFromLatest(session, emplId, salaryCyleId);
                mdoList.Add(qsthist);
            }

            session.Save(mdoList);
        }

        public void ReplaceByHistory(Session session, int salaryCyleId)
        {
        }

        #endregion

        #region Implementation of IDAOBase<MitQstCodeHistoryModel,int,MitarbQstCodeHist>

        /// <summary>
        /// Copies the row into the model. The cycle and employee links must be set, because their
        /// keys are read directly. Tax location and branch may be missing and then give null keys.
        /// </summary>
        public override void MdoToModel(sal_mitarbQstCodeHist mdo, MitQstCodeHistoryModel model)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));
            model.Id = mdo.Id;
            model.Nebenerwerb = mdo.Nebenerwerb;
            model.NachzahlungAlsKorr = mdo.NachzahlungAlsKorr;
            model.FK_qst = mdo.FK_qst;
            model.CHTage = mdo.CHTage;
            model.Fklohnlauf = mdo.fk_lohnlauf.key_Lohnlauf;
            model.FkMitarbeiter = mdo.FK_Mitarbeiter.key_mitarbeiter;
            model.FkQstort = mdo.fk_qstort?.key_plzortnr;
            model.QstCode = mdo.QstCode;
            model.Kinder = mdo.Kinder;
            model.Sonderfall = mdo.Sonderfall;
            model.Canton = mdo.fk_kanton;
            model.FkFiliale = mdo.FK_Filiale?.Id;
            model.PlaceOfBirth = mdo.PlaceOfBirth;
            model.TaxID = mdo.TaxID;
            model.CrossborderValidAsOf = mdo.CrossborderValidAsOf;
        }

        /// <summary>
        /// Copies model values back into the row. Each link is resolved by key in the given
        /// session, so the row only references objects of that same session.
        /// </summary>
        public override void ModelToMdo(Session session, MitQstCodeHistoryModel model, sal_mitarbQstCodeHist mdo)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));
            mdo.Id = model.Id;
            mdo.Nebenerwerb = model.Nebenerwerb;
            mdo.NachzahlungAlsKorr = model.NachzahlungAlsKorr;
            mdo.FK_qst = model.FK_qst;
            mdo.CHTage = model.CHTage;
            mdo.fk_lohnlauf = session.GetObjectByKey<sal_firmaLohnlaeufe>(model.Fklohnlauf);
            mdo.FK_Mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(model.FkMitarbeiter);
            mdo.fk_qstort = session.GetObjectByKey<sal_ortschaften>(model.FkQstort);
            mdo.QstCode = model.QstCode;
            mdo.Kinder = model.Kinder;
            mdo.Sonderfall = model.Sonderfall;
            mdo.fk_kanton = model.Canton;
            mdo.FK_Filiale = session.GetObjectByKey<Mdo.sal_qstfiliale>(model.FkFiliale);
            mdo.PlaceOfBirth = model.PlaceOfBirth;
            mdo.TaxID = model.TaxID;
            mdo.CrossborderValidAsOf = model.CrossborderValidAsOf;
        }

        /// <summary>
        /// Keys for this table are not produced here, and this method always throws.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            throw new ShouldNotHappenException("Automatic seed");
        }

        #endregion
        
        /// <summary>
        /// Replaces all rows of cycle toLL with copies of the rows of cycle fromLL, using a private
        /// session that is disposed at the end.
        /// </summary>
        public void CopyToNextSalaryCycle(int fromLL, int toLL)
        {
            using (var unitOfWork = new Session())
            {
                var targetCollection = new XPCollection<sal_mitarbQstCodeHist>(unitOfWork);
                targetCollection.Criteria = CriteriaOperator.Parse(string.Format("fk_lohnlauf.key_Lohnlauf == {0}", toLL));
                // Clears the target cycle first, so repeating the copy does not leave two rows per
                // employee in toLL.
                unitOfWork.Delete(targetCollection);

                var sourceCollection = new XPCollection<sal_mitarbQstCodeHist>(unitOfWork);
                sourceCollection.Criteria = CriteriaOperator.Parse(string.Format("fk_lohnlauf.key_Lohnlauf == {0}", fromLL));
                var targetList = new List<sal_mitarbQstCodeHist>(sourceCollection.Count);
                // The target cycle object is loaded once and shared by every copied row.
                var targetLl = unitOfWork.GetObjectByKey<sal_firmaLohnlaeufe>(toLL);
                foreach (var source in sourceCollection)
                {
                    // Each source row is copied into a new row for the target run, so the source
                    // run keeps its own rows.
                    var target = new sal_mitarbQstCodeHist(unitOfWork)
                                 {
                                     Nebenerwerb = source.Nebenerwerb,
                                     NachzahlungAlsKorr = source.NachzahlungAlsKorr,
                                     FK_qst = source.FK_qst,
                                     CHTage = source.CHTage,
                                     fk_lohnlauf = targetLl,
                                     FK_Mitarbeiter = source.FK_Mitarbeiter,
                                     fk_qstort = source.fk_qstort,
                                     QstCode = source.QstCode,
                                     Kinder = source.Kinder,
                                     Sonderfall = source.Sonderfall,
                                     fk_kanton = source.fk_kanton,
                                     FK_Filiale = source.FK_Filiale,
                                     PlaceOfBirth = source.PlaceOfBirth,
                                     TaxID = source.TaxID,
                                     CrossborderValidAsOf = source.CrossborderValidAsOf,
                                 };
                    // Id is not copied, so each copy is stored as a new record.
                    targetList.Add(target);
                }
                unitOfWork.Save(targetList);
            }
        }

        /// <summary>
        /// Returns the stored row as a model, or, when none exists, a model built from an unsaved
        /// copy of the employee's newest row.
        /// </summary>
        public MitQstCodeHistoryModel GetCurrent(int persKey, int lohnlaufKey)
        {
            using (var unitOfWork = new Session())
                return ToModel(Get(unitOfWork, persKey, lohnlaufKey));
        }

        /// <summary>
        /// If no session is passed, a new one is created and disposed at the end.
        /// </summary>
        public void AddQstCodeHistory(int persKey, int lohnlaufKey, Session session = null)
        {
            // An own session is created only when none is passed. A using block over null is
            // allowed, so a caller's session is left open.
            using (var ownSession = session == null ? new Session() : null)
            {
                session = session ?? ownSession;
                var assylum = Get(session, persKey, lohnlaufKey);
                // Get may return an unsaved copy from CopyFromLatest, and an Id of zero or below
                // is treated here as not yet stored, so only such a copy gets saved.
                if (assylum.Id <= 0)
                {
                    assylum?.Save();
                }
            }
        }

        /// <summary>
        /// Unlike Get, this does not fall back to a copy: it is true only when a stored row exists
        /// for this employee and cycle.
        /// </summary>
        public bool Exists(int persKey, int lohnlaufKey)
        {
            using (var unitOfWork = new Session())
            {
                var salaryCycleQstHistories = new XPCollection<sal_mitarbQstCodeHist>(unitOfWork);
                salaryCycleQstHistories.Criteria = CriteriaOperator.Parse(String.Format(
                    " fk_lohnlauf.key_Lohnlauf == {0} && FK_Mitarbeiter.key_mitarbeiter == {1}", lohnlaufKey, persKey));
                return salaryCycleQstHistories.FirstOrDefault() != null;
            }
        }

        public sal_mitarbQstCodeHist Get(Session session, int persKey, int lohnlaufKey)
        {
            var salaryCycleQstHistories = new XPCollection<sal_mitarbQstCodeHist>(session);
            salaryCycleQstHistories.Criteria = CriteriaOperator.Parse(String.Format(
                " fk_lohnlauf.key_Lohnlauf == {0} && FK_Mitarbeiter.key_mitarbeiter == {1}", lohnlaufKey, persKey));
            // Never returns null. If no stored row matches, it returns a new unsaved row from
            // CopyFromLatest, which the caller must save for it to persist.
            return salaryCycleQstHistories.FirstOrDefault() ?? CopyFromLatest(session, persKey, lohnlaufKey);
        }

        /// <summary>
        /// Returns the employee's row from the latest cycle that is settled strictly before ll's
        /// settlement date and has lohnlauftyp 0, or null if none; ll must not be null.
        /// </summary>
        public sal_mitarbQstCodeHist GetLastKnown(Session session, int emplId, sal_firmaLohnlaeufe ll)
        {
            var histories = new XPCollection<sal_mitarbQstCodeHist>(session);
            histories.Criteria = CriteriaOperator.And(CriteriaOperator.Parse(
                                                          string.Format("FK_Mitarbeiter.key_mitarbeiter == {0}", emplId)),
                                                      new BinaryOperator("fk_lohnlauf.abrechnungsdatum",
                                                                         ll.abrechnungsdatum,
                                                                         BinaryOperatorType.Less),
                                                      new BinaryOperator("fk_lohnlauf.lohnlauftyp",
                                                                         0));
            histories.Sorting = new SortingCollection(new SortProperty("fk_lohnlauf.abrechnungsdatum",
                                                                       DevExpress.Xpo.DB.SortingDirection.Descending));
            return histories.FirstOrDefault();
        }

        /// <summary>
        /// Builds a new unsaved row in the session for the given employee and cycle, based on the
        /// employee's newest row by settlement date across all cycles.
        /// </summary>
        private sal_mitarbQstCodeHist CopyFromLatest(Session session, int emplId, int lohnlaufKey)
        {
            var histories = new XPCollection<sal_mitarbQstCodeHist>(session);
            histories.Criteria = CriteriaOperator.Parse(String.Format("FK_Mitarbeiter.key_mitarbeiter == {0}", emplId));
            histories.Sorting.Add(new SortProperty("fk_lohnlauf.abrechnungsdatum",
                                                   DevExpress.Xpo.DB.SortingDirection.Descending));
            var last = histories.ToList().FirstOrDefault();
            var ast = new sal_mitarbQstCodeHist(session)
                      {
                          FK_Mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(emplId),
                          fk_lohnlauf = session.GetObjectByKey<sal_firmaLohnlaeufe>(lohnlaufKey),
                          IsNew = last == null,
                      };
            if (last != null)
            {
                // Tax-specific fields are carried over only when the previous row has FK_qst above
                // 0; otherwise they reset to null, 0 or false. For example, a previous row with
                // FK_qst 0 and Kinder 2 gives Kinder 2 but QstCode null and Sonderfall 0.
                ast.CHTage = last.FK_qst > 0 ? last.CHTage : null;
                ast.CrossborderValidAsOf = last.CrossborderValidAsOf;
                // Linked objects are reloaded by key in this session rather than taken from the
                // previous row's object.
                ast.FK_Filiale = last.FK_Filiale != null ? session.GetObjectByKey<Mdo.sal_qstfiliale>(last.FK_Filiale.Id) : null;
                ast.FK_qst = last.FK_qst > 0 ? last.FK_qst : 0;
                // Children, correction flag, place of birth, tax ID, crossborder date and branch
                // are copied whatever FK_qst holds.
                ast.Kinder = last.Kinder;
                ast.NachzahlungAlsKorr = last.NachzahlungAlsKorr;
                ast.Nebenerwerb = last.FK_qst > 0 && last.Nebenerwerb;
                ast.PlaceOfBirth = last.PlaceOfBirth;
                ast.QstCode = last.FK_qst > 0 ? last.QstCode : null;
                ast.Sonderfall = last.FK_qst > 0 ? last.Sonderfall : 0;
                ast.TaxID = last.TaxID;
                ast.fk_kanton = last.FK_qst > 0 ? last.fk_kanton : null;
                ast.fk_qstort = last.FK_qst > 0 && last.fk_qstort != null ? session.GetObjectByKey<sal_ortschaften>(last.fk_qstort?.key_plzortnr) : null;
            }
            return ast;
        }

        /// <summary>
        /// Matches rows whose cycle settlement date falls in the same year and month as date, and
        /// takes the newest; returns null if none. Uses the default session.
        /// </summary>
        public sal_mitarbQstCodeHist ByPersonAndDate(int persKey, DateTime date)
        {
            var histories = new XPCollection<sal_mitarbQstCodeHist>(DevExpress.Xpo.XpoDefault.Session);
            histories.Criteria =
                CriteriaOperator.Parse(String.Format("GetYear(fk_lohnlauf.abrechnungsdatum) == {0} && ", date.Year) +
                                       String.Format("GetMonth(fk_lohnlauf.abrechnungsdatum) == {0} && ", date.Month) +
                                       String.Format("FK_Mitarbeiter.key_mitarbeiter == {0}",
                                                     persKey));
            histories.Sorting.Add(new SortProperty("fk_lohnlauf.abrechnungsdatum",
                                                   DevExpress.Xpo.DB.SortingDirection.Descending));
            return histories.FirstOrDefault();
        }

        /// <summary>
        /// Returns up to maxSize of the employee's rows, newest settlement date first. A maxSize of
        /// 0 or below gives an empty list.
        /// </summary>
        public List<sal_mitarbQstCodeHist> ByEmployee(int persKey, int maxSize)
        {
            var histories = new XPCollection<sal_mitarbQstCodeHist>(DevExpress.Xpo.XpoDefault.Session);
            histories.Criteria = CriteriaOperator.Parse(String.Format("FK_Mitarbeiter.key_mitarbeiter == {0}",
                                                                      persKey));
            histories.Sorting = new SortingCollection(new SortProperty("fk_lohnlauf.abrechnungsdatum",
                                                                       DevExpress.Xpo.DB.SortingDirection.Descending));
            return histories.Take(maxSize).ToList();
        }

        /// <summary>
        /// Same filter as Get, but returns null when no row is stored instead of building a copy.
        /// </summary>
        public sal_mitarbQstCodeHist ByLL(int persKey, int lohnlaufKey, Session session)
        {
            var histories = new XPCollection<sal_mitarbQstCodeHist>(session);
            histories.Criteria = CriteriaOperator.Parse(String.Format(
                " fk_lohnlauf.key_Lohnlauf == {0} && FK_Mitarbeiter.key_mitarbeiter == {1}", lohnlaufKey, persKey));
            return histories.FirstOrDefault();
        }

        /// <summary>
        /// Returns the rows of all employees for any of the given cycles.
        /// </summary>
        public List<sal_mitarbQstCodeHist> ByLLs(Session session, List<int> lohnlaufKeys)
        {
            var histories = new XPCollection<sal_mitarbQstCodeHist>(session);
            histories.Criteria = new InOperator("fk_lohnlauf.key_Lohnlauf", lohnlaufKeys);
            return histories.ToList();
        }

        /// <summary>
        /// Takes the row for the current cycle, otherwise the last item of Data, which sorts by
        /// ascending date and so gives the newest row. Returns null if the employee has no rows.
        /// </summary>
        public sal_mitarbQstCodeHist GetCurrentOrLastKnown(int persKey)
        {
            return Current(persKey) ?? Data(persKey).LastOrDefault();
        }

        /// <summary>
        /// The current cycle is the one whose key is Lohnlauf.AktuellerKey. Returns null if the
        /// employee has no row for it.
        /// </summary>
        public static sal_mitarbQstCodeHist Current(int persKey)
        {
            var qstHost = new XPCollection<sal_mitarbQstCodeHist>(XpoDefault.Session);
            qstHost.Criteria =
                CriteriaOperator.Parse(String.Format("FK_Mitarbeiter.key_mitarbeiter == {0} && fk_lohnlauf.key_Lohnlauf == {1}",
                                                     persKey, Lohnlauf.AktuellerKey));
            return qstHost.FirstOrDefault();
        }

        /// <summary>
        /// Returns the employee's rows sorted oldest first. Removing an item from the returned
        /// collection also deletes that row in the session.
        /// </summary>
        public static XPCollection<sal_mitarbQstCodeHist> Data(int persKey, Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;

            var host = new XPCollection<sal_mitarbQstCodeHist>(session);
            host.Criteria = CriteriaOperator.Parse(String.Format(
                "FK_Mitarbeiter.key_mitarbeiter == {0}", persKey));
            host.Sorting.Add(new SortProperty("fk_lohnlauf.abrechnungsdatum",
                                              DevExpress.Xpo.DB.SortingDirection.Ascending));
            host.DeleteObjectOnRemove = true;
            // Reload makes the collection fetch from the database again instead of reusing rows
            // already loaded.
            host.Reload();
            return host;
        }

        /// <summary>
        /// Like the other Data overload, limited to cycles settled in year jahr. If no session is
        /// passed, a new one is created here and not disposed, so it stays bound to the returned
        /// collection.
        /// </summary>
        public static XPCollection<sal_mitarbQstCodeHist> Data(int persKey, int jahr, Session session = null)
        {
            if (session == null)
                session = new Session();
            var host = new XPCollection<sal_mitarbQstCodeHist>(session);
            host.Criteria =
                CriteriaOperator.Parse(String.Format("GetYear(fk_lohnlauf.abrechnungsdatum) == {0} && ", jahr) +
                                       String.Format("FK_Mitarbeiter.key_mitarbeiter == {0}",
                                                     persKey));
            host.Sorting.Add(new SortProperty("fk_lohnlauf.abrechnungsdatum",
                                              DevExpress.Xpo.DB.SortingDirection.Ascending));
            host.DeleteObjectOnRemove = true;
            host.Reload();
            return host;
        }
        
        /// <summary>
        /// Deletes every history row of the employee in the given session, or in the default
        /// session if none is passed.
        /// </summary>
        public static void DeleteByMitarbeiterKey(int mitarbeiterKey, Session session = null)
        {
            if (session == null)
                session = DevExpress.Xpo.XpoDefault.Session;
            
            var data = new XPCollection<sal_mitarbQstCodeHist>(session)
            {
                Criteria = new BinaryOperator("FK_Mitarbeiter.key_mitarbeiter", mitarbeiterKey)
            };
            
            
            session.Delete(data);
        }
    }
}
