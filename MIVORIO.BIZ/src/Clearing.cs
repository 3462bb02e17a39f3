/*
 * Synchronises imported Swiss bank master records with the sal_bankenstamm table and offers
 * lookups that hide soft-deleted banks. UpdateOrInsert loads every stored bank that has a clearing
 * number and compares it with the import by clearing number plus SWIFT code. It then updates
 * matches, soft-deletes stored banks missing from the import, and inserts new ones inside one unit
 * of work. Progress is reported after each record and once more after the commit. Single-bank
 * reads default to the shared XPO session when no session is passed.
 */
using Commons;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Model.API;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class Clearing : Basis
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns only banks that are not soft-deleted and whose key_bank appears in ids.
        /// </summary>
        public List<sal_bankenstamm> ByKeys(Session session, List<int> ids)
        {
            XPCollection<sal_bankenstamm> data = new XPCollection<sal_bankenstamm>(session);
            data.Criteria = CriteriaOperator.And(
                CriteriaOperator.Parse("isdeleted == 0"),
                new InOperator("key_bank", ids));

            return data.ToList();
        }

        public List<sal_bankenstamm> GetList(Session session)
        {
            XPCollection<sal_bankenstamm> data = new XPCollection<sal_bankenstamm>(session);
            // Reload forces a fresh database read instead of reusing objects already cached in the
            // session.
            data.Criteria = CriteriaOperator.Parse("isdeleted == 0");
            data.Reload();
            return data.ToList();
        }


        /// <summary>
        /// Uses its own short-lived session, so the soft delete is written at once and is
        /// independent of any caller's unit of work. A null key is ignored.
        /// </summary>
        public void MarkAsDeleted(int? pk)
        {
            if (pk == null) return;
            using (Session session = new Session())
            {
                var bank = session.GetObjectByKey<sal_bankenstamm>(pk);
                if (bank != null)
                {
                    bank.isdeleted = true;
                    bank.Save();
                }
            }
        }

        public sal_bankenstamm FindByClearing(string bcnr, Session session = null)
        {
            if (session is null)
            {
                session = XpoDefault.Session;
            }

            // Stored clearing numbers are compared without leading zeros, so "00230" looks up
            // "230".
            var trimmed = bcnr.TrimStart('0');
            return new XPQuery<sal_bankenstamm>(session).FirstOrDefault(t => t.bcnummer.Equals(trimmed) && !t.isdeleted);
        }

        public XPCollection<sal_bankenstamm> Data()
        {
            var data = new XPCollection<sal_bankenstamm>(XpoDefault.Session);
            data.Criteria = CriteriaOperator.Parse("isdeleted == 0");
            // With DeleteObjectOnRemove, removing an item from the returned collection deletes the
            // row in XPO, not just soft-deletes it.
            data.DeleteObjectOnRemove = true;
            data.Reload();
            return data;
        }

        public static sal_bankenstamm Data(int? key, Session session = null)
        {
            if (session is null)
            {
                session = XpoDefault.Session;
            }

            return session.GetObjectByKey<sal_bankenstamm>(key);
        }

        /// <summary>
        /// The session is used only by the fallback query.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session is null)
            {
                session = XpoDefault.Session;
            }

            var key = DBHelper.GetUNIQUEKey("sal_bankenstamm");
            // A result of -1 from DBHelper means it produced no key, so the next key falls back to
            // the current highest key_bank plus one.
            if (key != -1)
            {
                return key;
            }

            return new XPQuery<sal_bankenstamm>(session).Max(t => t.key_bank) + 1;
        }

        public void UpdateOrInsert(List<IBankenstammModel> toBeImported, Action<int, int> progressStep)
        {
            Logger.Debug($"Start synchronising {toBeImported?.Count} bankenstaemme");
            // Records count as the same bank when clearing number and SWIFT code both match, e.g.
            // "230-ABC". A change to either one turns the record into one delete plus one insert.
            var comparer = new BankenstammUtils.BankenstammModelComparer(item => item.Bcnummer.SecureTrim() + "-" + item.Swift.SecureTrim());

            BizHelper.ExecuteInOneSeparateTransaction((UnitOfWork uow) =>
           {
               var fromDB = GetFromDB(uow);

               // Intersect yields the imported objects, so the update step copies the new values
               // from the import. These three sequences are lazy, and the Count calls in the log
               // lines enumerate them.
               var needUpdate = toBeImported.Intersect(fromDB, comparer);
               Logger.Debug($"Found {needUpdate.Count()} items to be updated");

               var newInserted = toBeImported.Except(fromDB, comparer);
               Logger.Debug($"Found {newInserted.Count()} items to be inserted");

               var deleted = fromDB.Except(toBeImported, comparer);
               Logger.Debug($"Found {deleted.Count()} items to be deleted");

               UpdateDB(uow, needUpdate, newInserted, deleted, progressStep);

               Logger.Debug("Synchronisation Bankenstaemme successful");
           }, ex =>
           {
               // Any failure inside the unit of work is rethrown wrapped in ManagedException.
               throw new ManagedException(ex);
           }, true);
        }

        /// <summary>
        /// Soft-deleted rows are not filtered out. An import that matches one takes the update
        /// path, and a stored row that is already deleted can appear again in the delete set.
        /// </summary>
        private static List<IBankenstammModel> GetFromDB(UnitOfWork uow)
        {
            var fromDB = new XPCollection<sal_bankenstamm>(uow);
            fromDB.Criteria = CriteriaOperator.Parse("bcnummer is not null");
            return BankenstammUtils.ConvertList(fromDB.ToList());
        }

        private void UpdateDB(UnitOfWork uow, IEnumerable<IBankenstammModel> update, IEnumerable<IBankenstammModel> insert, IEnumerable<IBankenstammModel> delete, Action<int, int> progressStep)
        {
            var time = DateTime.UtcNow;

            var deleteList = delete.ToList();
            var insertList = insert.ToList();
            var updateList = update.ToList();

            // The extra 1 is the commit step. With 3 updates, 1 delete and 2 inserts, total is 7,
            // the loops report 1 to 6, and the final call reports 7.
            int total = deleteList.Count() + insertList.Count() + updateList.Count() + 1;
            var current = 0;

            Logger.Debug("Updating banks");
            foreach (var m in updateList)
            {
                Logger.Debug($"Updating Bank  {m.Id}-{m.Bank_Institut}");
                // Imports without a clearing number and matches that cannot be found are skipped
                // without advancing the progress counter.
                if (m.Bcnummer.IsNullOrEmpty())
                {
                    Logger.Debug($"Kein Bcnummer gefunden bei {m.Id}-{m.Bank_Institut}");
                    continue;
                }

                var bank = uow.FindObject<sal_bankenstamm>(CriteriaOperator.Parse("bcnummer = ? AND Swift = ?", m.Bcnummer, m.Swift));
                if (bank == null)
                {
                    Logger.Debug("Keine Bank gefunden mit Bcnummer " + m.Bcnummer);
                    continue;
                }

                Logger.Debug("Bank gefunden mit Bcnummer " + m.Bcnummer + "->" + m.Bank_Institut + ", updating");

                BankenstammUtils.CopyAttributes(m, bank);

                // The insert* audit fields are overwritten on every update and delete, so they
                // record the last synchronisation, not the creation.
                bank.insertmachine = Environment.MachineName;
                bank.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                bank.insertdate = time;

                current++;
                progressStep?.Invoke(total, current);
            }

            Logger.Debug("Deleting old banks");
            // Deletion is soft: the row stays and only isdeleted is set.
            foreach (var m in deleteList)
            {
                Logger.Debug($"Deleting Bank  {m.Id}-{m.Bank_Institut}");
                var bank = uow.GetObjectByKey<sal_bankenstamm>(m.Id);
                if (bank == null)
                {
                    Logger.Debug($"Keine Bank gefunden mit Bcnummer {m.Id}-{m.Bcnummer}");
                    continue;
                }

                Logger.Debug("Bank gefunden mit Bcnummer " + m.Bcnummer + "->" + m.Bank_Institut + ", deleting");

                bank.isdeleted = true;
                bank.insertmachine = Environment.MachineName;
                bank.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                bank.insertdate = time;

                current++;
                progressStep?.Invoke(total, current);
            }

            Logger.Debug("Inserting new banks");
            var lastKey = 0;
            foreach (var m in insertList)
            {
                // Each new bank's key is taken before its attributes are copied.
                var bank = new sal_bankenstamm(uow);

                bank.key_bank = Math.Max(GetUniqueKey(uow), lastKey + 1);
                lastKey = bank.key_bank;

                bank.insertmachine = Environment.MachineName;
                bank.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                bank.insertdate = time;

                Logger.Debug($"inserting new bank gefunden mit Bcnummer {m.Bcnummer}:{bank.key_bank}-{bank.Bank_Institut}");

                BankenstammUtils.CopyAttributes(m, bank);

                current++;
                progressStep?.Invoke(total, current);
            }

            // All updates, deletes and inserts are persisted together here. Nothing is written if
            // an earlier step throws.
            uow.CommitChanges();
            progressStep?.Invoke(total, current + 1);
        }
    }
}
