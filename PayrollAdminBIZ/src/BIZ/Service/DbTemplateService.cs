/*
 * Maps and persists database template records, each holding a name and an MD5 byte array, for the
 * STAFF database through the generic base model service. Reads open a session with GetSession,
 * while Save and Delete use GetCurrentSession, both on STAFF. MdoToModel and ModelToMdo copy the
 * name and MD5 after the base class copies its shared fields.
 */
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.Service;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using System;
using System.Collections.Generic;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class DbTemplateService : BaseModelService<AdmDbTemplate2, IDbTemplate>, IDbTemplateService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #region Constructors

        public DbTemplateService(IConnectionProvider provider, DAL.API.IDbTemplateDao dao) : base(provider, dao)
        { }
        #endregion Constructors

        #region Methods

        public void ResetTemplates()
        {
            // Loads every template, replaces its MD5 with an empty array and saves each one
            // separately; if there are no templates, nothing is written.
            GetAll().ForEach(x => { x.MD5 = System.Array.Empty<byte>(); Save(x); });
        }

        public override void MdoToModel(AdmDbTemplate2 mdo, IDbTemplate model)
        {
            // A null source returns before the base mapping runs, leaving the target model
            // untouched.
            if (mdo == null) return;
            base.MdoToModel(mdo, model);
            model.Name               = mdo.Name;
            model.MD5                = mdo.MD5;
        }

        public override void ModelToMdo(IDbTemplate model, AdmDbTemplate2 mdo)
        {
            // A null model skips all mapping, including the base fields, so the mdo keeps its
            // previous values.
            if (model == null) return;
            base.ModelToMdo(model, mdo);
            mdo.Name               = model.Name;
            mdo.MD5                = model.MD5;
        }

        public override IDbTemplate New()
        {
            // Gives the base service the concrete DBTemplate type for new IDbTemplate instances.
            return new DBTemplate();
        }

        protected DAL.API.IDbTemplateDao GetDao()
        {
            // Casts the base Dao back to the template DAO type that was passed to the constructor.
            return (DAL.API.IDbTemplateDao)Dao;
        }
        #endregion Methods
        #region IDbTemplateService

        public IDbTemplate Get(int key)
        {
            Logger.Debug($"Get {typeof(IDbTemplate)} by Id:{key}");
            return GetModel(ConnectionProvider.GetSession(Database.STAFF), key);
        }

        public List<IDbTemplate> GetAll()
        {
            Logger.Debug($"Get all  {typeof(IDbTemplate)}");
            return GetModels(ConnectionProvider.GetSession(Database.STAFF));
        }

        public Task<IDbTemplate> GetAsync(int key, CancellationToken cancellationToken)
        {
            return GetModelAsync(ConnectionProvider.GetSession(Database.STAFF), key, cancellationToken);
        }

        public Task<List<IDbTemplate>> GetAllAsync(CancellationToken cancellationToken)
        {
            return GetModelsAsync(ConnectionProvider.GetSession(Database.STAFF), cancellationToken);
        }

        public void Save(IDbTemplate client)
        {
            Logger.Debug($"Saving  {typeof(IDbTemplate)} {client}");
            Save(ConnectionProvider.GetCurrentSession(Database.STAFF), client);
        }

        public void Delete(IDbTemplate client)
        {
            Logger.Debug($"Deleting  {typeof(IDbTemplate)} {client}");
            Delete(ConnectionProvider.GetCurrentSession(Database.STAFF), client);
        }

        #endregion IDbTemplateService
    }
}
