/*
 * Reads, deletes and converts `sal_ema` records for the `Ema` model. Each query method opens its
 * own `Session` and filters the records. The two mapping overrides copy fields between the
 * persistent record and the model. `Delete`, `HasData` and `ByDate` match on the calendar year of
 * `Date`, not on the exact day. `ByEmployee` matches on `FkMitarbeiter`. `ModelToMdo` also fills
 * the audit columns, and it picks insert or update stamps from the model's `Id`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Mdo;
using StructureMap;


namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class EmaDao : BaseModelDao<sal_ema, Payroll.Model.Impl.Ema, int>
    {
        /// <summary>
        /// Removes every `sal_ema` record whose `Date` falls in the same year as `date`. The month
        /// and day of `date` play no part in the match.
        /// </summary>
        public void Delete(DateTime date)
        {
            using (var session = new Session())
            {
                // The query is materialised with `ToList` first, so the delete gets a fixed set of
                // objects loaded in this session.
                var list = new XPCollection<sal_ema>(session)
                {
                    Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("GetYear(Date) = GetYear(?)", date)
                }.ToList();

                session.Delete(list);
            }
        }

        /// <summary>
        /// Returns true if at least one record exists for the year of `date`, using the same year
        /// filter as `Delete`.
        /// </summary>
        public bool HasData(DateTime date)
        {
            using (var session = new Session())
            {
                var list = new XPCollection<sal_ema>(session)
                {
                    Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("GetYear(Date) = GetYear(?)", date)
                };

                return list.Any();
            }
        }

        /// <summary>
        /// Returns the records of the whole year of `date`, each converted through `ToModel`. For
        /// example, a date in March returns the records of every month of that year.
        /// </summary>
        public List<Ema> ByDate(DateTime date)
        {
            using (var session = new Session())
            {
                var xpc = new XPCollection<sal_ema>(session)
                {
                    Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("GetYear(Date) = GetYear(?)", date)
                };

                return xpc.ToList().ConvertAll(ToModel);
            }
        }

        /// <summary>
        /// The criteria text is built from the property name and the integer value. For example, id
        /// 42 gives `FkMitarbeiter == 42`.
        /// </summary>
        public List<Ema> ByEmployee(int employeeId)
        {
            using (var session = new Session())
            {
                var xpc = new XPCollection<sal_ema>(session)
                {
                    Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse($"{nameof(sal_ema.FkMitarbeiter)} == {employeeId}")
                };

                return xpc.ToList().ConvertAll(ToModel);
            }
        }

        /// <summary>
        /// Any call throws, so callers cannot get keys from this DAO.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies every stored field, including the audit columns, into `model`. It throws through
        /// `Guard` if either argument is null.
        /// </summary>
        public override void MdoToModel(sal_ema mdo, Ema model)
        {
            DevExpress.Utils.Guard.ArgumentNotNull(model, nameof(model));
            DevExpress.Utils.Guard.ArgumentNotNull(mdo, nameof(mdo));

            model.Id              = mdo.Id;

            model.CreatedBy       = mdo.InsertedBy;
            model.UpdatedBy       = mdo.ModifiedFrom;
            model.CreatedOn       = mdo.Inserted;
            model.UpdatedOn       = mdo.Modified;

            model.FkEmployeeId    = mdo.FkMitarbeiter;
            model.Date            = mdo.Date;
            model.Ersatzmeldung   = mdo.Ersatzmeldung;
            model.Testdata        = mdo.Testdata;
            model.Type            = mdo.Type;
            // The stored integer is cast directly to `Commons.EmaType`. An integer that matches no
            // enum member still gives an enum value, with no error.
            model.InsuranceType   = (Commons.EmaType)mdo.Insurancetype;
            model.Subtype         = mdo.Subtype;
            model.Gemeldet        = mdo.Gemeldet;
            model.FkEmploymentId  = mdo.FkEmploymentId;
            model.LeaveCanton     = mdo.LeaveCanton;
            model.EntryCanton     = mdo.EntryCanton;
            model.EntryFrom       = mdo.EntryFrom;
            model.EntryValidAsOf  = mdo.EntryValidAsOf;
            model.LeaveFrom       = mdo.LeaveFrom;
            model.LeaveValidAsOf  = mdo.LeaveValidAsOf;
            model.Salary          = mdo.Salary;
            model.Workload        = mdo.Workload;
            model.Lppcode         = mdo.Lppcode;
            model.Address         = mdo.Address;
            model.FkPlzort        = mdo.FkPlzort;
            model.ValidAsOf       = mdo.ValidAsOf;
        }

        /// <summary>
        /// Copies the model's fields onto `mdo`, then sets the audit stamps. `Id` decides whether
        /// the record is new. There is no null check here, unlike in `MdoToModel`.
        /// </summary>
        public override void ModelToMdo(Session session, Ema model, sal_ema mdo)
        {
            mdo.Id              = model.Id;
            mdo.Date            = model.Date;
            mdo.FkMitarbeiter   = model.FkEmployeeId;
            mdo.Ersatzmeldung   = model.Ersatzmeldung;
            mdo.Testdata        = model.Testdata;
            mdo.Type            = model.Type;
            mdo.Insurancetype   = Convert.ToInt32( model.InsuranceType);
            mdo.Subtype         = model.Subtype;
            mdo.Gemeldet        = model.Gemeldet;
            mdo.FkEmploymentId  = model.FkEmploymentId;
            mdo.LeaveCanton     = model.LeaveCanton;
            mdo.EntryCanton     = model.EntryCanton;
            mdo.EntryFrom       = model.EntryFrom;
            mdo.LeaveFrom       = model.LeaveFrom;
            mdo.LeaveValidAsOf  = model.LeaveValidAsOf;
            mdo.EntryValidAsOf  = model.EntryValidAsOf;
            mdo.Salary          = model.Salary;
            mdo.Workload        = model.Workload;
            mdo.Lppcode         = model.Lppcode;
            mdo.Address         = model.Address;
            mdo.FkPlzort        = model.FkPlzort;
            mdo.ValidAsOf       = model.ValidAsOf;
            
            // A positive `Id` is treated as an update. The modification stamp becomes the current
            // time and user, and the creation stamp is carried over from the model, with a null
            // `CreatedBy` becoming 0.
            if (model.Id > 0)
            {
                mdo.Modified        = DateTime.Now;
                // If there is no current session or no logged-in user, the user id falls back to
                // 0.
                mdo.ModifiedFrom    = SessionManager.Current?.LoggedInUser?.Id ?? 0;
                mdo.InsertedBy      = model.CreatedBy.GetValueOrDefault();
                mdo.Inserted        = model.CreatedOn;
            }
            else
            {
                // `Id` of 0 or less is treated as a new record. Only the insert stamps are set,
                // and `Modified` is left as it was.
                mdo.Inserted        = DateTime.Now;
                mdo.InsertedBy      = SessionManager.Current?.LoggedInUser?.Id ?? 0;
            }
        }
    }
}
