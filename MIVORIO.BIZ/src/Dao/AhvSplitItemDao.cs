/*
 * Converts between stored AHV split item records and AhvSplitItem models, and loads all items of
 * one split. Reading the parent split is delegated to AhvSplitDao, while writing looks the parent
 * up by key in the caller's session and fills in the audit fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using Payroll.Model.API;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
	public class AhvSplitItemDao : BaseModelDao<sal_ahvsplititem, AhvSplitItem, int>
	{
        private readonly AhvSplitDao _splitDao;
        
        
        public AhvSplitItemDao(AhvSplitDao splitDao)
		{
            
            _splitDao = splitDao;
        }

        /// <summary>
        /// New keys are not produced here, so calling this always throws.
        /// </summary>
        public override int GetNextKey(object arg = null)
		{
			throw new NotSupportedException();
		}

		public List<sal_ahvsplititem> BySplitId(Session session, int splitId)
		{
            var xpcoll =
                new XPCollection<sal_ahvsplititem>(session)
                {
                    Criteria = CriteriaOperator.Parse($"FkAhvsplit.Id == {splitId}")
                };

            return xpcoll.ToList();
		}

		public List<AhvSplitItem> BySplitId(int splitId)
		{
			// Mapping runs inside the using block, so the session is still open while each parent
			// split is converted.
			using (var session = new Session())
			{
				return BySplitId(session, splitId).ToList().ConvertAll(ToModel);
			}
		}

		public override void MdoToModel(sal_ahvsplititem mdo, AhvSplitItem model)
		{
			Guard.ArgumentNotNull(model, "model");
			Guard.ArgumentNotNull(mdo, "mdo");
			model.Id = mdo.Id;
            model.Date = mdo.Date;
            // Income is stored as a double and held as a decimal in the model, and ModelToMdo
            // converts it back.
            model.Income = Convert.ToDecimal(mdo.Income);
            model.FkAhvSplit = _splitDao.ToModel(mdo.FkAhvsplit);
            model.CreatedBy = mdo.Insertuser;
			model.UpdatedBy = mdo.Updateuser;
			model.CreatedOn = mdo.Insertdate;
			model.UpdatedOn = mdo.Updatedate;
        }

		public override void ModelToMdo(Session session, AhvSplitItem model, sal_ahvsplititem mdo)
		{
            mdo.Id = model.Id;
            mdo.Date = model.Date;
            mdo.Income = Convert.ToDouble(model.Income);
			// FkAhvSplit must not be null, because its Id is read here.
			mdo.FkAhvsplit = session.GetObjectByKey<sal_ahvsplit>(model.FkAhvSplit.Id);

			mdo.Id = model.Id;
			// An Id above zero counts as an existing record, which gets update stamps and keeps
			// the model's insert values. Any other Id gets only insert stamps. The user id is 0
			// when no user is logged in.
			if (model.Id > 0)
			{
				mdo.Updatedate = DateTime.Now;
				mdo.Updateuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
				mdo.Insertuser = model.CreatedBy ?? 0;
				mdo.Insertdate = model.CreatedOn;
			}
			else
			{
				mdo.Insertdate = DateTime.Now;
				mdo.Insertuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
			}
        }
	}
}
