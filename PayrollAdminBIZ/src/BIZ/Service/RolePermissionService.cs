/*
 * Maps role-permission link records to and from their model and finds the permissions granted to a
 * role. Get, GetAll and their async forms take a session from GetSession, while Save and Delete
 * use GetCurrentSession; the shared base service does the actual work. The role lookup reads the
 * link rows through the DAO. It then matches each permission id against a dictionary built from
 * what the permission service returns for GetAll, and drops links whose permission is not found.
 */
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.Service;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.DAL.API;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class RolePermissionService : BaseModelService<AdmRolePermission, IRolePermission>, IRolePermissionService
    {
        public RolePermissionService(IPermissionService permissionService, IConnectionProvider provider, IRolePermissionDao dao) : base(provider,dao)
        {
            _permissionService = permissionService;
        }

        public override void MdoToModel(AdmRolePermission mdo, IRolePermission model)
        {
            // A null record leaves the model exactly as it was, base fields included.
            if (mdo == null)
            {
                return;
            }

            base.MdoToModel(mdo, model);
            model.Permission = mdo.FKPermissionId;
            model.Role = mdo.FKRoleId;
        }

        public override void ModelToMdo(IRolePermission model, AdmRolePermission mdo)
        {
            // A null model leaves the record unchanged.
            if (model == null)
            {
                return;
            }

            base.ModelToMdo(model, mdo);
            mdo.FKRoleId = model.Role;
            mdo.FKPermissionId = model.Permission;
        }

        public IRolePermission Get(int key)
        {
            Logger.Debug(string.Format("Get {0} by Id:{1}", typeof(IPermission), key));
            return GetModel(ConnectionProvider.GetSession(), key);
        }

        public List<IRolePermission> GetAll()
        {
            Logger.Debug(string.Format("Get all {0}", typeof(IPermission)));
            return GetModels(ConnectionProvider.GetSession());
        }

        public Task<IRolePermission> GetAsync(int key, CancellationToken cancellationToken)
        {
            return GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);
        }

        public Task<List<IRolePermission>> GetAllAsync(CancellationToken cancellationToken)
        {
            return GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);
        }

        public void Save(IRolePermission t)
        {
            Logger.Debug(string.Format("Saving {0} {1}", typeof(IPermission), t));
            Save(ConnectionProvider.GetCurrentSession(), t);
        }

        public void Delete(IRolePermission t)
        {
            Logger.Debug(string.Format("Deleting {0} {1}", typeof(IPermission), t));
            Delete(ConnectionProvider.GetCurrentSession(), t);
        }

        public override IRolePermission New()
        {
            return new RolePermission();
        }

        public List<IPermission> Get(IRole role)
        {
            Logger.Debug(string.Format("Getting {0} by role {1}", typeof(IPermission), role));

            // A role with no id cannot have stored links, so an empty list is returned without
            // opening a session.
            if (role == null || !role.Id.HasValue)
            {
                return new List<IPermission>();
            }

            var session = ConnectionProvider.GetSession();
            var list = GetDao().GetByRole(session, role.Id.Value);
            // The dictionary is built once per call, so each link costs one lookup. For example,
            // links to permission ids 4, 7 and 9, where only 4 and 9 exist, give a result of two
            // permissions in link order.
            var allPermissions = GetAllPermissions();
            var result = new List<IPermission>(list.Count);

            foreach (var rolePermission in list)
            {
                if (allPermissions.TryGetValue(rolePermission.FKPermissionId, out var p))
                {
                    result.Add(p);
                }
            }

            Logger.Debug(string.Format("Found {0} {1} by role {2}", result.Count, typeof(IPermission), role));
            return result;
        }
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        protected IRolePermissionDao GetDao()
        {
            // The constructor hands an IRolePermissionDao to the base constructor, which is what
            // this cast relies on.
            return (IRolePermissionDao)Dao;
        }

        private Dictionary<int, IPermission> GetAllPermissions()
        {
            // Permissions without an id are skipped because they cannot be keys. Two permissions
            // with the same id would make ToDictionary throw.
            return _permissionService.GetAll().Where(x => x.Id.HasValue).ToDictionary(x => x.Id.Value);
        }
        private readonly IPermissionService _permissionService;
    }
}
