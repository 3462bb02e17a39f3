/*
 * Maps the AHV income split headers (sal_ahvsplit) to their models; AhvSplitItemDao gives each split item its split
 * through ToModel. Keys come from the database seed.
 */
using System;
using DevExpress.Utils;
using DevExpress.Xpo;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class AhvSplitDao : BaseModelDao<sal_ahvsplit, AhvSplit, int>
    {
        /// <summary>
        /// BaseModelDao.Save calls this only for a new row whose model Id is 0, whose key the
        /// database does not generate and for which HasToGetKey is true; such a save throws
        /// NotSupportedException here.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            throw new NotSupportedException();
        }

        public override void MdoToModel(sal_ahvsplit mdo, AhvSplit model)
        {
            // Both guards run before anything is copied, so a null model or row throws and leaves
            // the other untouched.
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");
            model.Id = mdo.Id;
            model.Bemerkung0 = mdo.Bemerkung0;
            model.Bemerkung1 = mdo.Bemerkung1;
            model.Bemerkung2 = mdo.Bemerkung2;
            model.Bemerkung3 = mdo.Bemerkung3;
            model.FkEmployeeId = mdo.FkMitarbeiter;
            model.FkEmploymentId = mdo.FkStelle;
            model.Date = mdo.Date;
            model.Additionaldeliverydate = mdo.Additionaldeliverydate;
            // The row keeps Income as a double; Convert.ToDecimal throws OverflowException for
            // NaN, infinities or values outside decimal's range.
            model.Income = Convert.ToDecimal(mdo.Income);
            model.CreatedBy = mdo.Insertuser;
            model.UpdatedBy = mdo.Updateuser;
            model.CreatedOn = mdo.Insertdate;
            model.UpdatedOn = mdo.Updatedate;
        }

        public override void ModelToMdo(Session session, AhvSplit model, sal_ahvsplit mdo)
        {
            mdo.Id = model.Id;
            mdo.Bemerkung0 = model.Bemerkung0;
            mdo.Bemerkung1 = model.Bemerkung1;
            mdo.Bemerkung2 = model.Bemerkung2;
            mdo.Bemerkung3 = model.Bemerkung3;
            mdo.FkMitarbeiter = model.FkEmployeeId;
            mdo.FkStelle = model.FkEmploymentId;
            mdo.Date = model.Date;
            mdo.Additionaldeliverydate = model.Additionaldeliverydate;
            mdo.Income = Convert.ToDouble(model.Income);
            // A positive Id marks an existing row. It gets now and the logged-in user as update
            // stamps, and its insert stamps are copied back from the model so a save does not lose
            // them. A null CreatedBy becomes 0.
            if (model.Id > 0)
            {
                mdo.Updatedate = DateTime.Now;
                mdo.Updateuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
                mdo.Insertuser = model.CreatedBy ?? 0;
                mdo.Insertdate = model.CreatedOn;
            }
            else
            {
                // For a new row only the insert stamps are set, and the update stamps are left as
                // the new row holds them. With no session or no logged-in user, the user id is 0.
                mdo.Insertdate = DateTime.Now;
                mdo.Insertuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
            }
        }
    }
}
