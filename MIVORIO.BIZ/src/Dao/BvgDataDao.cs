/*
 * Reads and writes sal_bvgdata rows, each holding a value for one employee on one date with a
 * calculation date and forecast and sent flags, and maps them to BvgData models. Queries list the
 * distinct dates, fetch rows for an exact date (optionally for one employee), or find the newest
 * row on or before a date, preferring rows already sent. Overloads that take a Session return
 * persistent objects for use inside the caller's session, while the others open their own session
 * and return models. ModelToMdo fills the audit stamps differently for new and existing rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using Commons.Properties;
using Commons.Service;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.Model;
using Payroll.Model.API;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class BvgDataDao : BaseModelDao<sal_bvgdata, BvgData, int>
    {
        /// <summary>
        /// Returns every distinct date across all employees, newest first. For example, rows dated
        /// 31 Jan, 31 Jan and 28 Feb give [28 Feb, 31 Jan].
        /// </summary>
        public List<DateTime> GetDates()
        {
            using (var session = new Session())
            {
               return (from x in new XPQuery<sal_bvgdata>(session)
                    select x.Date).Distinct().OrderByDescending(x => x).ToList();
            }
        }

        /// <summary>
        /// Matches the date exactly, including any time part, and returns persistent objects bound
        /// to the given session.
        /// </summary>
        public List<sal_bvgdata> GetByDate(Session session, DateTime date,int employeeId)
        {
            var collection = new XPCollection<sal_bvgdata>(session);
            collection.Criteria =
                CriteriaOperator.And(CriteriaOperator.Parse("[Date] = ?", date),
                    CriteriaOperator.Parse("[FkMitarbeiterId] = ?", employeeId));
            return collection.ToList();
        }
        
        public List<sal_bvgdata> GetByDate(Session session, DateTime date)
        {
            var collection = new XPCollection<sal_bvgdata>(session);
            collection.Criteria =
                CriteriaOperator.Parse("[Date] = ?", date);
            return collection.ToList();
        }

        /// <summary>
        /// Runs in two passes: the first considers only rows with Sent = 1, and the second, used
        /// only if the first finds nothing, considers any row. Example: an employee with a sent row
        /// on 31 Jan and an unsent row on 31 Mar, asked for 30 Apr, gets the 31 Jan row; without
        /// the sent row, the 31 Mar row would be returned.
        /// </summary>
        public BvgData LatestByDate(DateTime date,
            int employeeId)
        {
            using (var session = new Session())
            {
                var collection = new XPCollection<sal_bvgdata>(session);
                collection.Criteria =
                    CriteriaOperator.And(CriteriaOperator.Parse("[Date] <= ?", date),
                        CriteriaOperator.Parse("[FkMitarbeiterId] = ?", employeeId),
                        CriteriaOperator.Parse("[Sent] = 1"));
                collection.Sorting.Add(new SortProperty("[Date]", SortingDirection.Descending));
                var all = collection.ToList();
                // When several rows share the newest date, the sort does not fix which of them
                // comes first.
                var single = all.FirstOrDefault();
                if (single == null)
                {
                    collection = new XPCollection<sal_bvgdata>(session);
                    collection.Criteria =
                        CriteriaOperator.And(CriteriaOperator.Parse("[Date] <= ?", date),
                            CriteriaOperator.Parse("[FkMitarbeiterId] = ?", employeeId));
                    collection.Sorting.Add(new SortProperty("[Date]", SortingDirection.Descending));
                    all = collection.ToList();
                    single = all.FirstOrDefault();
                }

                // single may still be null here when the employee has no row on or before the
                // date.
                return ToModel(single);
            }
        }
        
        public List<BvgData> GetByDate(DateTime date, int employeeId)
        {
            using (var session = new Session())
            {
                return GetByDate(session, date, employeeId).ConvertAll(ToModel);
            }
        }
        
        public List<BvgData> GetByDate(DateTime date)
        {
            using (var session = new Session())
            {
                return GetByDate(session, date).ConvertAll(ToModel);
            }
        }

        /// <summary>
        /// Always throws ShouldNotHappenException, so this DAO never hands out keys itself.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            throw new ShouldNotHappenException("Automatic seed");
        }

        public override void MdoToModel(sal_bvgdata mdo, BvgData model)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));

            model.Id = mdo.Id;
            model.CreatedBy = mdo.Insertuser;
            model.UpdatedBy = mdo.Updateuser;
            model.CreatedOn = mdo.Insertdate;
            model.UpdatedOn = mdo.Updatedate;
            model.Value = mdo.Value;
            model.Date = mdo.Date;
            model.Calcdate = mdo.Calcdate;
            model.FkMitarbeiterId = mdo.FkMitarbeiterId;
            model.Forecast = mdo.Forecast;
            model.Sent = mdo.Sent;
        }

        public override void ModelToMdo(Session session, BvgData model, sal_bvgdata mdo)
        {
            mdo.Id = model.Id;
            mdo.Value = model.Value;
            mdo.Date = model.Date;
            mdo.Calcdate = model.Calcdate;
            mdo.FkMitarbeiterId = model.FkMitarbeiterId;
            mdo.Forecast = model.Forecast;
            mdo.Sent = model.Sent;
            // A positive Id marks an existing row. Its update stamp takes the current time and
            // user, falling back to 0 when no session or user is set, and its insert stamp is
            // restored from the model, with a missing CreatedBy stored as 0.
            if (model.Id > 0)
            {
                mdo.Updatedate = DateTime.Now;
                mdo.Updateuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
                mdo.Insertuser = model.CreatedBy ?? 0;
                mdo.Insertdate = model.CreatedOn;
            }
            else
            {
                // A new row gets only the insert stamp; its update fields keep what the persistent
                // object already holds.
                mdo.Insertdate = DateTime.Now;
                mdo.Insertuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
            }
        }
    }
}
