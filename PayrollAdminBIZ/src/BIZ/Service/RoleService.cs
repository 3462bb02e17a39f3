/*
 * Converts role records to role models and back, and exposes read, save and delete for roles. The
 * mapping copies the name and the four description fields both ways. Reads use a session from
 * GetSession, while Save and Delete use GetCurrentSession.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.Service;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.BIZ.Service
{
    class RoleService : BaseModelService<AdmRole, IRole>, IRoleService
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        public RoleService(IConnectionProvider provider, IRoleDao dao) : base(provider, dao)
        {
        }

        /// <summary>
        /// A null record leaves the model as it was. The base mapping runs first, then the role
        /// fields are copied.
        /// </summary>
        public override void MdoToModel(AdmRole mdo, IRole model)
        {
            if (mdo is null) return;
            base.MdoToModel(mdo, model);

            model.Name = mdo.Name;
            model.DescriptionDE = mdo.DescriptionDE;
            model.DescriptionEN = mdo.DescriptionEN;
            model.DescriptionFR = mdo.DescriptionFR;
            model.DescriptionIT = mdo.DescriptionIT;
        }

        /// <summary>
        /// A field added to roles must be copied here and in MdoToModel, or it is lost on the way
        /// to or from storage.
        /// </summary>
        public override void ModelToMdo(IRole model, AdmRole mdo)
        {
            if (model is null) return;
            base.ModelToMdo(model, mdo);
            mdo.Name = model.Name;
            mdo.DescriptionDE = model.DescriptionDE;
            mdo.DescriptionEN = model.DescriptionEN;
            mdo.DescriptionFR = model.DescriptionFR;
            mdo.DescriptionIT = model.DescriptionIT;
        }

        public override IRole New()
        {
            return new Role();
        }

        protected IRoleDao GetDao()
        {
            return (IRoleDao) Dao;
        }

        /// <summary>
        /// Because new hides the base member, a call through a base-class reference runs the base
        /// Get without this log line.
        /// </summary>
        public new IRole Get(int key)
        {
            Logger.Debug($"Get {typeof(IRole)} by Id:{key}");
            return GetModel(ConnectionProvider.GetSession(), key);
        }
        public new List<IRole> GetAll()
        {
            Logger.Debug($"Get all {typeof(IRole)}");
            return GetModels(ConnectionProvider.GetSession());
        }
        public new Task<IRole> GetAsync(int key, CancellationToken cancellationToken)
        {
            return GetModelAsync(ConnectionProvider.GetSession(),key, cancellationToken);
        }
        public new Task<List<IRole>> GetAllAsync(CancellationToken cancellationToken)
        {
            return GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);
        }
        /// <summary>
        /// Writes take GetCurrentSession rather than GetSession.
        /// </summary>
        public void Save(IRole role)
        {
            Logger.Debug($"Saving {typeof(IRole)} {role}");
            Save(ConnectionProvider.GetCurrentSession(), role);
        }
        public void Delete(IRole role)
        {
            Logger.Debug($"Deleting {typeof(IRole)} {role}");
            Delete(ConnectionProvider.GetCurrentSession(), role);
        }
    }
}
