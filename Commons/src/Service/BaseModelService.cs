/*
 * Maps between MDO objects, read and written through an IDao in XPO sessions, and MOD models, and
 * drives their loading, saving and deleting. Reads go from the Dao to ToModel, which creates a
 * model with New and fills it with MdoToModel. Save goes through GetOrCreate, Dao.Save and a
 * commit, then runs MdoToModel back into the caller's model. Derived services supply New and
 * override the two copy methods for their own fields. Create and update stamps come from the
 * session's user and the local clock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Commons.API.DAL;
using Commons.API.Model;
using Commons.API.Service;
using DevExpress.Xpo;
using NLog;

namespace Commons.Service
{
    public abstract class BaseModelService<MDO, MOD> where MDO : IMdo where MOD : IModel
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public abstract MOD New();
        protected BaseModelService(IConnectionProvider provider, IDao<MDO> dao)
        {
            ConnectionProvider = provider;
            Dao = dao;
        }

        protected IConnectionProvider ConnectionProvider { get; }

        /// <summary>
        /// Copies the id and audit fields from mdo into model, and a null mdo leaves the model
        /// unchanged. Overrides that call base get these fields copied here.
        /// </summary>
        public virtual void MdoToModel(MDO mdo, MOD model)
        {
            Logger.Debug($"Base MdoToModel: {mdo} => {model}");
            if (mdo == null)
            {
                return;
            }
            model.Id = mdo.Id;
            model.CreatedOn = mdo.CreatedOn;
            model.UpdatedOn = mdo.UpdatedOn;
            model.CreatedBy = mdo.FKCreatedBy;
            model.UpdatedBy = mdo.FKUpdatedBy;
        }

        /// <summary>
        /// The Id is written only when the model has one, so a new model leaves the mdo's own Id
        /// alone. A null model leaves mdo unchanged.
        /// </summary>
        public virtual void ModelToMdo(MOD model, MDO mdo)
        {
            Logger.Debug($"Base ModelToMdo: {model} => {mdo}");
            if (model == null)
            {
                return;
            }
            if (model.Id.HasValue)
            {
                mdo.Id = model.Id.Value;
            }
            mdo.CreatedOn = model.CreatedOn;
            mdo.UpdatedOn = model.UpdatedOn;
            mdo.FKCreatedBy = model.CreatedBy;
            mdo.FKUpdatedBy = model.UpdatedBy;
        }

        protected IDao<MDO> Dao { get; }



        /// <summary>
        /// Builds a fresh model through New and fills it with MdoToModel, so overrides of
        /// MdoToModel apply to every read.
        /// </summary>
        protected MOD ToModel(MDO mdo)
        {
            if (mdo == null)
            {
                return default(MOD);
            }
            var model = New();
            MdoToModel(mdo, model);
            return model;
        }

        // Use Activator, otherwise generic exception in lambda
        protected MDO ToMdo(Session session, MOD model)
        {
            if (model == null)
            {
                return default(MDO);
            }
            // MDO needs a public constructor taking an XPO Session, which ties the new object to
            // that session.
            var mdo = (MDO) Activator.CreateInstance(typeof(MDO), session);
            ModelToMdo(model, mdo);
            return mdo;
        }

        /// <summary>
        /// Inserts or updates through GetOrCreate and commits. It then copies the saved mdo back,
        /// so the caller's model holds the Id and audit stamps the mdo has after the commit.
        /// </summary>
        public void Save(ISession session, MOD model)
        {
            Logger.Debug("Check for insert/update");
            var mdo = GetOrCreate(session, model);
            Dao.Save(session.Session, mdo);
            Logger.Debug($"Model {model.GetType()} successfully saved, mdo id:'{mdo.Id}'");
            session.Session.CommitTransaction();
            MdoToModel(mdo, model);
            Logger.Debug($"Copied back attributes into Model {model.GetType()}, model id:'{model.Id}'");
        }

        protected MOD GetModel(Session session, int id)
        {
            Logger.Debug($"Getting model {id} of type {typeof(MOD)}");
            var mdo = Dao.Get(session, id);
            if (mdo == null)
            {
                return default;
            }
            return ToModel(mdo);
        }

        protected List<MOD> GetModels(Session session)
        {
            Logger.Debug($"Getting all models of type {typeof(MOD)}");
            return Dao.GetAll(session).ConvertAll(ToModel);
        }

        protected async Task<MOD> GetModelAsync(Session session, int id, CancellationToken cancellationToken)
        {
            Logger.Debug($"Async Getting model {id} of type {typeof(MOD)}");
            var mdo = await Dao.GetAsync(session, id, cancellationToken);
            return mdo == null ? default(MOD) : ToModel(mdo);
        }

        protected async Task<List<MOD>> GetModelsAsync(Session session, CancellationToken cancellationToken)
        {
            Logger.Debug($"Async getting all models of type {typeof(MOD)}");
            return (await Dao.GetAllAsync(session, cancellationToken: cancellationToken)).ConvertAll(ToModel);
        }

        /// <summary>
        /// Does nothing for a model without Id or whose record is not found. For ISoftDeleteable
        /// models the update stamps are set on the mdo before Dao.Delete; the check is made on the
        /// model, not the mdo.
        /// </summary>
        public virtual void Delete(ISession session, MOD model)
        {
            Logger.Debug($"Deleting model {model.Id} of type {typeof(MOD)}");
            if (!model.Id.HasValue)
            {
                return;
            }
            var mdo = Dao.Get(session.Session, model.Id.Value);
            if (mdo == null)
            {
                return;
            }

            if (model is ISoftDeleteable)
            {
                mdo.UpdatedOn = DateTime.Now;
                mdo.FKUpdatedBy = session.User?.Id;
            }
            Dao.Delete(session.Session, mdo);
            session.Session.CommitTransaction();
        }

        /// <summary>
        /// If the record is found, stamps UpdatedBy/UpdatedOn on the model and copies it onto the
        /// loaded mdo; otherwise it stamps CreatedBy/CreatedOn and builds a new mdo. A model with
        /// Id 5 that is not in the database becomes a new mdo carrying Id 5. A session without a
        /// user leaves the by-field null.
        /// </summary>
        protected MDO GetOrCreate(ISession session, MOD model)
        {
            MDO mdo = default;
            if (model.Id.HasValue)
            {
                mdo = Dao.Get(session.Session, model.Id.Value);
            }
            MDO ret; 
            if (mdo != null)
            {
                Logger.Debug($"Model {model.GetType()} and id:{model.Id} was found in DB => Update");
                model.UpdatedBy = session.User?.Id;
                model.UpdatedOn = DateTime.Now;
                ret = mdo;
                ModelToMdo(model, ret);
            }
            else
            {
                Logger.Debug($"Model {model.GetType()} and id:{model.Id} was NOT found in DB => Insert");
                model.CreatedBy = session.User?.Id;
                model.CreatedOn = DateTime.Now;
                ret = ToMdo(session.Session, model);
            }

            return ret;
        }

    }

}
