/*
 * Data access that also converts between a persistent class and its model: the subclass maps
 * the fields (MdoToModel, ModelToMdo); saving finds the row (GetMDO) or creates it, gives a new
 * row its next key when the model has none and the database does not generate it, and copies
 * the saved row back into the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Dao
{
    public abstract class BaseModelDao<MDO, MOD, T> : BaseDao<MDO, T>
        where MDO : BaseMDO<T>
        where MOD : IModel<T>, new()
    {
        public abstract void MdoToModel(MDO mdo, MOD model);

        public abstract void ModelToMdo(Session session, MOD model, MDO mdo);

        protected virtual MDO GetMDO(MOD model)
        {
            return ByPk(model.Id);
        }

        protected virtual void BeforeSave(Session session, MOD model, MDO mdo)
        {
        }

        public virtual MOD ToModel(MDO mdo)
        {
            // No row, no model: the DAOs hand on the result of a lookup that may find nothing.
            if (mdo == null)
                return default;

            var model = new MOD();
            MdoToModel(mdo, model);
            return model;
        }

        public virtual MDO FromModel(MOD model, Session session)
        {
            var mdo = (MDO)Activator.CreateInstance(typeof(MDO), session);
            ModelToMdo(session, model, mdo);
            return mdo;
        }

        public virtual MOD GetModel(T key)
        {
            var mdo = ByPk(key);
            return mdo == null ? default(MOD) : ToModel(mdo);
        }

        public virtual List<MOD> GetModels(CriteriaOperator criteria = null)
        {
            return GetList(criteria).Select(ToModel).ToList();
        }

        public virtual List<MOD> GetModels(List<T> pks)
        {
            return ByPKs(pks).Select(ToModel).ToList();
        }

        public virtual void Save(MOD model, object args = null)
        {
            Save(XpoDefault.Session, model, args);
        }

        public virtual void Save(Session session, MOD model, object args = null)
        {
            var found = GetMDO(model);
            var mdo = found == null ? null : found.Session == session ? found : ByPk(session, found.Id);
            if (mdo == null)
            {
                mdo = (MDO)Activator.CreateInstance(typeof(MDO), session);
                if (HasToGetKey() && !session.GetClassInfo<MDO>().KeyProperty.IsAutoGenerate
                    && EqualityComparer<T>.Default.Equals(model.Id, default(T)))
                {
                    model.Id = GetNextKey(args ?? session);
                }
            }
            ModelToMdo(session, model, mdo);
            BeforeSave(session, model, mdo);
            mdo.Save();
            MdoToModel(mdo, model);
        }

        public virtual void Save(List<MOD> models, object args = null)
        {
            Save(XpoDefault.Session, models, args);
        }

        public virtual void Save(Session session, List<MOD> models, object args = null)
        {
            models.ForEach(m => Save(session, m, args));
        }

        public virtual void Delete(Session session, MOD model)
        {
            var found = GetMDO(model);
            var mdo = found == null ? null : found.Session == session ? found : ByPk(session, found.Id);
            if (mdo != null)
            {
                Delete(session, mdo);
            }
        }
    }
}
