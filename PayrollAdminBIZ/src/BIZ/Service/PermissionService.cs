/*
 * Maps permission records to permission models and back, and gives the permission service its
 * read, save and delete calls. Reads take a session from GetSession and writes from
 * GetCurrentSession. Conversion happens in the two overrides, which copy the same fields in
 * opposite directions.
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
    class PermissionService : BaseModelService<AdmPermission, IPermission>, IPermissionService
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        public PermissionService(IConnectionProvider provider, IPermissionDao dao) : base(provider, dao)
        {
        }

        public void Delete(IPermission permission)
        {
            Logger.Debug($"Deleting {typeof(IPermission)} {permission}");
            Delete(ConnectionProvider.GetCurrentSession(), permission);
        }

        /// <summary>
        /// Because new hides the base Get, a call through a base-class reference runs the base
        /// version without this log line.
        /// </summary>
        public new IPermission Get(int key)
        {
            Logger.Debug($"Get {typeof(IPermission)} by Id:{key}");
            return GetModel(ConnectionProvider.GetSession(), key);
        }
        public new List<IPermission> GetAll()
        {
            Logger.Debug($"Get all {typeof(IPermission)}");
            return GetModels(ConnectionProvider.GetSession());
        }
        public new Task<IPermission> GetAsync(int key, CancellationToken cancellationToken)
        {
            return GetModelAsync(ConnectionProvider.GetSession(),key, cancellationToken);
        }
        public new Task<List<IPermission>> GetAllAsync(CancellationToken cancellationToken)
        {
            return GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);
        }

        /// <summary>
        /// A null record leaves the model unchanged. ParentId is read from FKParentId, and the four
        /// description languages and OldId copy one to one.
        /// </summary>
        public override void MdoToModel(AdmPermission mdo, IPermission model)
        {
            if (mdo is null) return;
            base.MdoToModel(mdo, model);

            model.ParentId = mdo.FKParentId;
            model.Name = mdo.Name;
            model.DescriptionDE = mdo.DescriptionDE;
            model.DescriptionEN = mdo.DescriptionEN;
            model.DescriptionFR = mdo.DescriptionFR;
            model.DescriptionIT = mdo.DescriptionIT;
            model.OldId = mdo.OldId;
        }

        /// <summary>
        /// Mirror of MdoToModel: a field added to permissions must be copied in both methods, or it
        /// is lost on the round trip.
        /// </summary>
        public override void ModelToMdo(IPermission model, AdmPermission mdo)
        {
            if (model is null) return;
            base.ModelToMdo(model, mdo);
            mdo.FKParentId = model.ParentId;
            mdo.Name = model.Name;
            mdo.DescriptionDE = model.DescriptionDE;
            mdo.DescriptionEN = model.DescriptionEN;
            mdo.DescriptionFR = model.DescriptionFR;
            mdo.DescriptionIT = model.DescriptionIT;
            mdo.OldId = model.OldId;
        }

        public override IPermission New()
        {
            return new Permission();
        }

        protected IPermissionDao GetDao()
        {
            return (IPermissionDao) Dao;
        }

        /// <summary>
        /// Writes use GetCurrentSession, unlike the reads above.
        /// </summary>
        public void Save(IPermission permission)
        {
            Logger.Debug($"Saving {typeof(IPermission)} {permission}");
            Save(ConnectionProvider.GetCurrentSession(), permission);
        }
    }
}
