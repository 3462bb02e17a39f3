/*
 * Maps sal_bvgdataitem rows, each of which references a parent sal_bvgdata row, to BvgDataItem
 * models and back, and finds the items of one or several parents. When an item is read, the
 * injected BvgDataDao converts its parent reference into a BvgData model, so each item model
 * carries its parent's fields. When an item is written, the parent is resolved again by key in the
 * current session.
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
    public class BvgDataItemDao : BaseModelDao<sal_bvgdataitem, BvgDataItem, int>
    {
        /// <summary>
        /// Used only to convert the parent reference in MdoToModel.
        /// </summary>
        private readonly BvgDataDao _bvgDataDao;

        public BvgDataItemDao(BvgDataDao bvgDataDao)
        {
            _bvgDataDao = bvgDataDao;
        }

        /// <summary>
        /// Filters through the reference path FkBvgdataId.Id, so the match is on the parent's key.
        /// The results stay bound to the given session.
        /// </summary>
        public List<sal_bvgdataitem> ByBvgDataIds(Session session, List<int> bvgDataIds)
        {
            var collection = new XPCollection<sal_bvgdataitem>(session);
            collection.Criteria = new InOperator("FkBvgdataId.Id", bvgDataIds);
            return collection.ToList();
        }

       /// <summary>
       /// Single-parent form of the lookup, with the id formatted into the criterion string.
       /// </summary>
       public List<sal_bvgdataitem>ByBvgDataId(Session session, int bvgDataId)
       {
           var collection = new XPCollection<sal_bvgdataitem>(session);
           collection.Criteria = CriteriaOperator.Parse($"FkBvgdataId.Id == {bvgDataId}");
           return collection.ToList();
       }

        public override int GetNextKey(object arg = null)
        {
            throw new ShouldNotHappenException("Automatic seed");
        }

        public override void MdoToModel(sal_bvgdataitem mdo, BvgDataItem model)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));

            model.Id = mdo.Id;
            model.CreatedBy = mdo.Insertuser;
            model.UpdatedBy = mdo.Updateuser;
            model.CreatedOn = mdo.Insertdate;
            model.UpdatedOn = mdo.Updatedate;
            model.Bvgfactor = mdo.Bvgfactor;
            // Goes through BvgDataDao.ToModel, so reading many items builds one parent model per
            // item.
            model.FkBvgdata = _bvgDataDao.ToModel(mdo.FkBvgdataId);
            model.FkLohnartId = mdo.FkLohnartId;
            model.Monthlyamount = mdo.Monthlyamount;
            model.Nrdays = mdo.Nrdays;
            model.Periods = mdo.Periods;
            // The stored integer is cast directly to BvgCalculationType.
            model.Type = (BvgCalculationType)mdo.Type;
            model.Yearlyamount = mdo.Yearlyamount;
        }

        public override void ModelToMdo(Session session, BvgDataItem model, sal_bvgdataitem mdo)
        {
            mdo.Id = model.Id;
            mdo.Bvgfactor = model.Bvgfactor;
            // model.FkBvgdata must be set. Its Id is looked up in the same session, so the
            // reference belongs to that session.
            mdo.FkBvgdataId = session.GetObjectByKey<sal_bvgdata>(model.FkBvgdata.Id);
            mdo.FkLohnartId = model.FkLohnartId;
            mdo.Monthlyamount = model.Monthlyamount;
            mdo.Nrdays = model.Nrdays;
            mdo.Periods = model.Periods;
            mdo.Type = (int)model.Type;
            mdo.Yearlyamount = model.Yearlyamount;

            // Audit stamps follow the same rule as in BvgDataDao.ModelToMdo: an existing row (Id >
            // 0) gets a new update stamp and keeps its insert stamp from the model, while a new
            // row gets only an insert stamp.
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
