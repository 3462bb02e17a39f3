/*
 * Reads and writes one active flag per salary cycle in sal_fakverb and maps those rows to
 * FakVerband models. Public methods without a Session parameter open their own Session and dispose
 * it when done. The DeleteHistory overloads that take a Session run the deletion inside a session
 * the caller owns. Every lookup goes through BySalaryCycle, which filters on FkLohnlauf.
 * AddHistory uses that lookup to update the cycle's existing row or insert a new one, stamping
 * audit fields from the logged-in user.
 */
namespace MIVORIO.BIZ.Dao
{
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using Payroll.Model.Impl;
    using Mdo;
    using Commons.Exceptions;
    using System;

    public class FakVerbandDao : BaseModelDao<sal_fakverb, FakVerband, int>
    {
        /// <summary>
        /// Keys are not produced by this method; any call throws ShouldNotHappenException.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            throw new ShouldNotHappenException("Seed set");
        }

        /// <summary>
        /// Returns the aktiv flag of the FakVerband of the given salary cycle (LIQ.key_Lohnlauf).
        /// If that salary cycle has no FakVerband, the flag of the current salary cycle is returned.
        /// </summary>
        /// <param name="salaryCycleId">Key of the salary cycle</param>
        /// <returns>true if fakverband is aktive, false if it is not or none exists</returns>
        public bool IsFakVerbAktiv(int salaryCycleId)
        {
            using (var session = new Session())
            {
                // res is null when the cycle has no row, so that case falls through to the current
                // cycle. For example, if cycle 5 has no row and current cycle 7 has Aktiv true,
                // the result is true; if 7 has no row either, the result is false.
                var res = BySalaryCycle(session, salaryCycleId)?.Aktiv;
                if (res != null)
                {
                    return (bool)res;
                }

                // default
                return BySalaryCycle(session, Lohnlauf.AktuellerKey)?.Aktiv ?? false;
            }
        }

        public void DeleteHistory(Session session, int salaryCycleId)
        {
            var coll = new XPCollection<sal_fakverb>(session);
            // The filter matches every row of the cycle, so all of its history is removed through
            // the caller's session, not just the first row.
            coll.Criteria = CriteriaOperator.Parse($"FkLohnlauf == {salaryCycleId}");
            var fakVerb = coll.ToList();
            session.Delete(fakVerb);
        }

        public void DeleteHistory(int salaryCycleId)
        {
            using (var session = new Session())
            {
                DeleteHistory(session, salaryCycleId);
            }
        }

        public void DeleteHistory(Session session, List<int> salaryCycleIds)
        {
            var coll = new XPCollection<sal_fakverb>(session);
            // InOperator matches FkLohnlauf against every key in the list, so the rows of several
            // cycles are deleted from one query.
            coll.Criteria = new InOperator("FkLohnlauf", salaryCycleIds);
            var fakVerb = coll.ToList();
            session.Delete(fakVerb);
        }

        public void DeleteHistory(List<int> salaryCycleIds)
        {
            using (var session = new Session())
            {
                DeleteHistory(session, salaryCycleIds);
            }
        }

        public void AddHistory(FakVerband model)
        {
            using(var session = new Session())
            {
                // This is an upsert that keeps one row per cycle, found by FkLohnlauf. Only a
                // missing row gets the insert stamps, while the flag and modification stamps are
                // set on both paths. SessionManager.Current.LoggedInUser must be set, because both
                // paths read its Id.
                var mdo = BySalaryCycle(session, model.SalaryCycleId);
                if (mdo == null)
                {
                    mdo = new sal_fakverb(session);
                    mdo.IsNew = true;
                    mdo.FkLohnlauf = model.SalaryCycleId;
                    mdo.Inserted = DateTime.Now;
                    mdo.InsertedBy = SessionManager.Current.LoggedInUser.Id;
                }

                mdo.Aktiv = model.IsActive;
                mdo.Modified = DateTime.Now;
                mdo.ModifiedFrom = SessionManager.Current.LoggedInUser.Id;
                session.Save(mdo);
            }
        }

        public FakVerband GetBySalaryCycle(int llKey)
        {
            using (var session = new Session())
            {
                var mdo = BySalaryCycle(session, llKey);
                return ToModel(mdo);
            }
        }

        private sal_fakverb BySalaryCycle(Session session, int llKey)
        {
            var coll = new XPCollection<sal_fakverb>(session);
            coll.Criteria = CriteriaOperator.Parse($"FkLohnlauf == {llKey}");

            // No sort is applied, so if several rows share a cycle, this code does not fix which
            // one comes back; null means the cycle has no row.
            return coll.FirstOrDefault();
        }

        public override void MdoToModel(sal_fakverb mdo, FakVerband model)
        {
            // Both guards throw when their argument is null.
            DevExpress.Utils.Guard.ArgumentNotNull(model, "model");
            DevExpress.Utils.Guard.ArgumentNotNull(mdo, "mdo");

            model.Id = mdo.Id;
            model.IsActive = mdo.Aktiv;
            model.SalaryCycleId = mdo.FkLohnlauf;
            model.CreatedBy = mdo.InsertedBy;
            model.UpdatedBy = mdo.ModifiedFrom;
            model.CreatedOn = mdo.Inserted;
            model.UpdatedOn = mdo.Modified;
        }

        public override void ModelToMdo(Session session, FakVerband model, sal_fakverb mdo)
        {
            mdo.Id = model.Id;
            mdo.Aktiv = model.IsActive;
            mdo.FkLohnlauf = model.SalaryCycleId;
            // Insert stamps are left unchanged; only the modification time and user are refreshed,
            // from the clock and the logged-in user.
            mdo.Modified = DateTime.Now;
            mdo.ModifiedFrom = SessionManager.Current.LoggedInUser.Id;
        }
    }
}
