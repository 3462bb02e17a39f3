/*
 * Keeps the bank master table in step with an imported bank list and offers simple reads, lookups
 * and a soft delete on it. UpdateOrInsert matches imported and stored banks by Sicnummer and
 * splits them into three sets: update, insert and delete. UpdateDB then applies all three sets in
 * one UnitOfWork that is committed once at the end. The other members each open or reuse their own
 * Session, falling back to XpoDefault.Session when none is passed. Deletion is soft: isdeleted is
 * set, and the reads filter on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Commons;
using NLog;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Model.API;

namespace MIVORIO.BIZ
{
    public class Clearing : Basis
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #region Public Methods

        /// <summary>
        /// Returns every bank whose isdeleted flag is 0, loaded through the given session, as a
        /// detached list.
        /// </summary>
        public List<sal_bankenstamm> GetList(Session session)
        {
            var list = new XPCollection<sal_bankenstamm>(session);
            list.Criteria = CriteriaOperator.Parse("isdeleted == 0");
            list.Reload();
            return list.ToList();
        }

        /// <summary>
        /// Soft-deletes one bank in a fresh session by setting isdeleted and saving. A null key or
        /// an unknown key returns without doing anything.
        /// </summary>
        public void MarkAsDeleted(int? pk)
        {
            if (pk == null)
                return;

            using (var oszSession = new Session())
            {
                var category = oszSession.GetObjectByKey<sal_bankenstamm>(pk);
                if (category == null)
                    return;

                category.isdeleted = true;
                category.Save();
            }
        }

        /// <summary>
        /// Leading zeros are stripped before matching, so "000123" looks up bcnummer "123". Returns
        /// null when nothing matches.
        /// </summary>
        public sal_bankenstamm FindByClearing(string bcnr, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            var trimmed = bcnr.TrimStart('0');
            return new XPQuery<sal_bankenstamm>(session).FirstOrDefault(t => t.bcnummer.Equals(trimmed));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Unlike GetList, this keeps the live collection on the default session. With
        /// DeleteObjectOnRemove, removing an item from it deletes the row itself rather than
        /// flagging it.
        /// </summary>
        public XPCollection<sal_bankenstamm> Data()
        {
            var data = new XPCollection<sal_bankenstamm>(XpoDefault.Session);
            data.Criteria = CriteriaOperator.Parse("isdeleted == 0");
            data.DeleteObjectOnRemove = true;
            data.Reload();
            return data;
        }

        public static sal_bankenstamm Data(int? key, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            return session.GetObjectByKey<sal_bankenstamm>(key);
        }

        #endregion

        /// <summary>
        /// Prefers the key from DBHelper, which signals failure with -1. In that case it falls back
        /// to the highest key_bank plus one, so with keys up to 41 it returns 42.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            var generated = DBHelper.GetUNIQUEKey("sal_bankenstamm");
            if (generated != -1) return generated;

            return new XPQuery<sal_bankenstamm>(session).Max(t => t.key_bank) + 1;
        }

        /// <summary>
        /// Sicnummer is the only matching key. Imported banks already stored are updated, unknown
        /// ones are inserted, and stored banks missing from the import are soft-deleted. The three
        /// LINQ queries are deferred and are enumerated again inside UpdateDB.
        /// </summary>
        public void UpdateOrInsert(List<IBankenstammModel> toBeImported, Action<int, int> progressStep)
        {
            Logger.Debug($"Start synchronising {toBeImported?.Count} bankenstaemme");
            var comparer = new BankenstammUtils.BankenstammModelComparer(a => a.Sicnummer);

            var existing = GetFromDB();
            var toBeUpdated = toBeImported.Intersect(existing, comparer);
            Logger.Debug($"Found {toBeUpdated.Count()} items to be updated");
            var toBeInserted = toBeImported.Except(existing, comparer);
            Logger.Debug($"Found {toBeInserted.Count()} items to be inserted");
            var toBeDeleted = existing.Except(toBeImported, comparer);
            Logger.Debug($"Found {toBeDeleted.Count()} items to be deleted");

            UpdateDB(toBeUpdated, toBeInserted, toBeDeleted, progressStep);

            Logger.Debug("Synchronisation Bankenstaemme successful");
        }

        /// <summary>
        /// Only rows with a sicnummer take part in the sync. The filter does not exclude
        /// soft-deleted rows, so those can still match and be updated.
        /// </summary>
        private static List<IBankenstammModel> GetFromDB()
        {
            var existing = new XPCollection<sal_bankenstamm>(XpoDefault.Session);
            existing.Criteria = CriteriaOperator.Parse("sicnummer is not null");
            existing.Reload();
            return BankenstammUtils.ConvertList(existing.ToList());
        }

        /// <summary>
        /// Materialises the three sets first so counts and loops see stable lists. The extra 1 in
        /// total is the commit step. With 2 updates, 1 delete and 3 inserts, total is 7, and the
        /// final report is (7, 7) if no item was skipped. Skipped items leave step lower.
        /// </summary>
        private void UpdateDB(IEnumerable<IBankenstammModel> toBeUpdated, IEnumerable<IBankenstammModel> toBeInserted, IEnumerable<IBankenstammModel> toBeDeleted, Action<int, int> progressStep)
        {
            var utc = DateTime.UtcNow;
            var deleted = toBeDeleted.ToList();
            var inserted = toBeInserted.ToList();
            var updated = toBeUpdated.ToList();
            var total = deleted.Count() + inserted.Count() + updated.Count() + 1;
            var step = 0;

            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                Logger.Debug("Updating banks");
                foreach (var model in updated)
                {
                    Logger.Debug($"Updating Bank  {model.Id}-{model.Bank_Institut}");

                   // A bank without a Sicnummer cannot be located by the lookup below, so it is
                   // skipped and no progress is reported for it.
                   if (model.Sicnummer.IsNullOrEmpty())
                   {
                       Logger.Debug($"Kein Sicnnummer gefunden bei {model.Id}-{model.Bank_Institut}");
                       continue;
                   }

                    sal_bankenstamm entity = unitOfWork.FindObject<sal_bankenstamm>(CriteriaOperator.Parse("sicnummer = ?", model.Sicnummer));
                    if (entity == null)
                    {
                        Logger.Debug("Keine Bank gefunden mit Sicnummer " + model.Sicnummer);
                        continue;
                    }
                   
                    Logger.Debug("Bank gefunden mit Sicnummer " + model.Sicnummer + "->" + model.Bank_Institut + ", updating");
                    BankenstammUtils.CopyAttributes(model, entity);
                    // Updates and deletes also write the insert* audit fields with this machine,
                    // the logged-in user and the shared UTC timestamp.
                    entity.insertmachine = Environment.MachineName;
                    entity.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                    entity.insertdate = utc;
                    step++;
                    progressStep?.Invoke(total, step);
                }

                Logger.Debug("Deleting old banks");
                foreach (var model in deleted)
                {
                    Logger.Debug($"Deleting Bank  {model.Id}-{model.Bank_Institut}");
                    sal_bankenstamm entityToDelete = unitOfWork.FindObject<sal_bankenstamm>(CriteriaOperator.Parse("sicnummer = ?", model.Sicnummer));
                    if (entityToDelete == null)
                    {
                        Logger.Debug($"Keine Bank gefunden mit Sicnummer {model.Id}-{model.Sicnummer}");
                        continue;
                    }

                    Logger.Debug("Bank gefunden mit Sicnummer " + model.Sicnummer + "->" + model.Bank_Institut +", deleting");

                    entityToDelete.isdeleted = true;
                    entityToDelete.insertmachine = Environment.MachineName;
                    entityToDelete.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                    entityToDelete.insertdate = utc;
                    step++;
                    progressStep?.Invoke(total, step);
                }

                Logger.Debug("Inserting new banks");
                // GetUniqueKey may return the same value for several inserts before the commit.
                // The loop bumps the key until it is unused in this run, so a second 5 becomes 6.
                var assignedKeys = new HashSet<int>();
                foreach (var model in inserted)
                {
                    var newKey = GetUniqueKey();
                    while (!assignedKeys.Add(newKey)) newKey++;
                    var entity = new sal_bankenstamm(unitOfWork)
                    {
                        key_bank = newKey,
                        insertmachine = Environment.MachineName,
                        insertuser = SessionManager.Current.LoggedInUser.Loginname,
                        insertdate = utc
                    };

                    Logger.Debug($"inserting new bank gefunden mit Sicnummer {model.Sicnummer}:{entity.key_bank}-{entity.Bank_Institut}");

                    BankenstammUtils.CopyAttributes(model, entity);
                    step++;
                    progressStep?.Invoke(total, step);
                }

                // Nothing is written until this single commit, so an exception earlier in any loop
                // leaves the database unchanged.
                unitOfWork.CommitChanges();
                progressStep?.Invoke(total, step + 1);
            }
        }
    }
}
