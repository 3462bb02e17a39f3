/*
 * Maps stored AdmUsrRoleClient records to IUserRoleClient models and back. Each record links one
 * user, one role and one client by their IDs. The by-client, by-role and by-user lookups come in
 * two forms. GetBy returns the raw link models. Get resolves the two other IDs of each link into
 * full models, using dictionaries built from the user, role and client services, and drops links
 * whose IDs do not resolve. Reads and DeleteBy take a session from GetSession, while Save and
 * Delete use GetCurrentSession. A null argument, or one without an Id, gives an empty list or does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Commons.API.DAL;
using Commons.API.Model;
using Commons.Service;
using ADM.DAL.Mdo;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class UserRoleClientService : BaseModelService<AdmUsrRoleClient, IUserRoleClient>, IUserRoleClientService
    {
        /// <summary>
        /// These services are used only to build the Id-keyed lookup maps that the Get overloads
        /// join the stored foreign keys against.
        /// </summary>
        private readonly IRoleService _roleService;
        private readonly IUserService _userService;
        private readonly IClientService _clientService;

        public UserRoleClientService(
            IRoleService roleService, 
            IUserService userService, 
            IClientService clientService, 
            IConnectionProvider provider, 
            IUserRoleClientDao dao) : base(provider, dao)
        {
            _roleService = roleService;
            _userService = userService;
            _clientService = clientService;
        }

        /// <summary>
        /// The base mapping runs first, and then the three foreign keys are copied as they are,
        /// without checking that the referenced rows exist. A null mdo returns at once and leaves
        /// model untouched.
        /// </summary>
        public override void MdoToModel(AdmUsrRoleClient mdo, IUserRoleClient model)
        {
            if (mdo == null) return;

            base.MdoToModel(mdo, model);
            model.Client = mdo.FKClientId;
            model.Role = mdo.FKRoleId;
            model.User = mdo.FKUserId;
        }

        /// <summary>
        /// This is the mirror of MdoToModel: Client, Role and User go into FKClientId, FKRoleId and
        /// FKUserId. A null model returns early, so mdo keeps its current values.
        /// </summary>
        public override void ModelToMdo(IUserRoleClient model, AdmUsrRoleClient mdo)
        {
            if (model == null) return;

            base.ModelToMdo(model, mdo);
            mdo.FKClientId = model.Client;
            mdo.FKRoleId = model.Role;
            mdo.FKUserId = model.User;
        }

        /// <summary>
        /// The constructor hands an IUserRoleClientDao to the base class, and this cast relies on
        /// base.Dao being that object so the by-user, by-role and by-client queries are reachable.
        /// </summary>
        protected IUserRoleClientDao GetDao()
        {
            return (IUserRoleClientDao)base.Dao;
        }

        /// <summary>
        /// Supplies the concrete UserRoleClient type whenever the base class needs a new model
        /// instance.
        /// </summary>
        public override IUserRoleClient New()
        {
            return new UserRoleClient();
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// All four read methods pass the session from GetSession to the base helpers.
        /// </summary>
        public IUserRoleClient Get(int key)
        {
            Logger.Debug("Get {0} by Id:{1}", typeof(IUserRoleClient), key);
            return base.GetModel(ConnectionProvider.GetSession(), key);
        }

        public List<IUserRoleClient> GetAll()
        {
            Logger.Debug("Get all {0}", typeof(IUserRoleClient));
            return base.GetModels(ConnectionProvider.GetSession());
        }

        public Task<IUserRoleClient> GetAsync(int key, CancellationToken cancellationToken)
        {
            return base.GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);
        }

        public Task<List<IUserRoleClient>> GetAllAsync(CancellationToken cancellationToken)
        {
            return base.GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);
        }

        /// <summary>
        /// Writes pass GetCurrentSession to the base Save and Delete, unlike the reads above.
        /// </summary>
        public void Save(IUserRoleClient mapping)
        {
            Logger.Debug("Saving {0} {1}", typeof(IUserRoleClient), mapping);
            base.Save(ConnectionProvider.GetCurrentSession(), mapping);
        }

        public void Delete(IUserRoleClient mapping)
        {
            Logger.Debug("Deleting {0} {1}", typeof(IUserRoleClient), mapping);
            base.Delete(ConnectionProvider.GetCurrentSession(), mapping);
        }

        /// <summary>
        /// The method fetches the client's links, then joins each FKUserId and FKRoleId against
        /// maps of all users and roles to return user and role pairs for that client.
        /// </summary>
        public List<KeyValuePair<IUser, IRole>> Get(IClient client)
        {
            Logger.Debug("Getting {0} by client {1}", typeof(IUserRoleClient), client);

            // A null client, or one whose Id is null, returns an empty list and never reaches the
            // DAO.
            if (client == null || (!client.Id.HasValue))
            {
                return new List<KeyValuePair<IUser, IRole>>();
            }

            Session session = ConnectionProvider.GetSession();

            var pairs = GetDao().GetByClient(session, client.Id.Value);

            // Every call loads all users and all roles, so its cost grows with the total number of
            // users and roles, not with the number of links found.
            var users = GetAllUsers();
            var roles = GetAllRoles();

            // pairs.Count is only an upper bound for the capacity, because links that fail the
            // lookup below are skipped.
            var items = new List<KeyValuePair<IUser, IRole>>(pairs.Count);

            foreach (var pair in pairs)
            {
                IUser user;
                IRole role;
                // Both lookups must succeed. A link with FKUserId 12 is dropped silently when no
                // user has Id 12, so items can be shorter than pairs and the log count shows the
                // joined number.
                if (users.TryGetValue(pair.FKUserId, out user)
                    && roles.TryGetValue(pair.FKRoleId, out role))
                {
                    items.Add(new KeyValuePair<IUser, IRole>(user, role));
                }
            }

            Logger.Debug("Found {0} {1} by client {2}", items.Count, typeof(IUserRoleClient), client);

            return items;
        }

        /// <summary>
        /// This does the same join as Get(IClient), selecting links by role and resolving each
        /// FKUserId and FKClientId into user and client pairs.
        /// </summary>
        public List<KeyValuePair<IUser, IClient>> Get(IRole role)
        {
            Logger.Debug("Getting {0} by role {1}", typeof(IUserRoleClient), role);

            if (role == null || (!role.Id.HasValue))
            {
                return new List<KeyValuePair<IUser, IClient>>();
            }

            Session session = ConnectionProvider.GetSession();

            var pairs = GetDao().GetByRole(session, role.Id.Value);

            var clients = GetAllClients();
            var users = GetAllUsers();

            var items = new List<KeyValuePair<IUser, IClient>>(pairs.Count);

            foreach (var pair in pairs)
            {
                IUser user;
                IClient client;
                if (users.TryGetValue(pair.FKUserId, out user)
                    && clients.TryGetValue(pair.FKClientId, out client))
                {
                    items.Add(new KeyValuePair<IUser, IClient>(user, client));
                }
            }

            Logger.Debug("Found {0} {1} by role {2}", items.Count, typeof(IUserRoleClient), role);
            return items;
        }

        /// <summary>
        /// This does the same join selected by user, resolving each FKClientId and FKRoleId into
        /// client and role pairs. Unresolved links are dropped here as well.
        /// </summary>
        public List<KeyValuePair<IClient, IRole>> Get(IUser user)
        {
            Logger.Debug("Getting {0} by user {1}", typeof(IUserRoleClient), user);

            if (user == null || (!user.Id.HasValue))
            {
                return new List<KeyValuePair<IClient, IRole>>();
            }

            Session session = ConnectionProvider.GetSession();

            var pairs = GetDao().GetByUser(session, user.Id.Value);

            var clients = GetAllClients();
            var roles = GetAllRoles();

            var items = new List<KeyValuePair<IClient, IRole>>(pairs.Count);

            foreach (var pair in pairs)
            {
                IClient client;
                IRole role;
                if (clients.TryGetValue(pair.FKClientId, out client)
                    && roles.TryGetValue(pair.FKRoleId, out role))
                {
                    items.Add(new KeyValuePair<IClient, IRole>(client, role));
                }
            }

            Logger.Debug("Found {0} {1} by user {2}", items.Count, typeof(IUserRoleClient), user);

            return items;
        }

        /// <summary>
        /// Unlike the Get overloads, this returns the link records themselves, each converted with
        /// the base ToModel and without any join. Links that point to missing users, roles or
        /// clients are kept.
        /// </summary>
        public List<IUserRoleClient> GetBy(IClient client)
        {
            Logger.Debug("Getting {0} by client {1}", typeof(IUserRoleClient), client);

            if (client == null || (!client.Id.HasValue))
            {
                return new List<IUserRoleClient>();
            }

            Session session = ConnectionProvider.GetSession();
            return GetDao().GetByClient(session, client.Id.Value).ConvertAll(ToModel);
        }

        public List<IUserRoleClient> GetBy(IRole role)
        {
            Logger.Debug("Getting {0} by role {1}", typeof(IUserRoleClient), role);

            if (role == null || (!role.Id.HasValue))
            {
                return new List<IUserRoleClient>();
            }

            Session session = ConnectionProvider.GetSession();
            return GetDao().GetByRole(session, role.Id.Value).ConvertAll(ToModel);
        }

        public List<IUserRoleClient> GetBy(IUser user)
        {
            Logger.Debug("Getting {0} by user {1}", typeof(IUserRoleClient), user);

            if (user == null || (!user.Id.HasValue))
            {
                return new List<IUserRoleClient>();
            }

            Session session = ConnectionProvider.GetSession();
            return GetDao().GetByUser(session, user.Id.Value).ConvertAll(ToModel);
        }

        /// <summary>
        /// One DAO call removes every link of the user, and it receives the session from
        /// GetSession. A null user, or one without an Id, does nothing.
        /// </summary>
        public void DeleteBy(IUser user)
        {
            Logger.Debug("Deleting all of {0} by user {1}", typeof(IUserRoleClient), user);

            if (user == null || (!user.Id.HasValue))
            {
                return;
            }

            Session session = ConnectionProvider.GetSession();
            GetDao().DeleteByUser(session, user.Id.Value);
        }

        /// <summary>
        /// This removes every link of the client in one DAO call, with the same null and missing-Id
        /// guard as DeleteBy(IUser).
        /// </summary>
        public void DeleteBy(IClient client)
        {
            Logger.Debug("Deleting all of {0} by client {1}", typeof(IUserRoleClient), client);

            if (client == null || (!client.Id.HasValue))
            {
                return;
            }

            Session session = ConnectionProvider.GetSession();
            GetDao().DeleteByClient(session, client.Id.Value);
        }

        /// <summary>
        /// Users without an Id are filtered out before keying by Id. ToDictionary throws
        /// ArgumentException if two users share an Id, and the two helpers below behave the same
        /// way.
        /// </summary>
        private Dictionary<int, IUser> GetAllUsers()
        {
            return _userService.GetAll().Where(x => x.Id.HasValue).ToDictionary(x => x.Id.Value);
        }

        private Dictionary<int, IRole> GetAllRoles()
        {
            return _roleService.GetAll().Where(x => x.Id.HasValue).ToDictionary(x => x.Id.Value);
        }

        private Dictionary<int, IClient> GetAllClients()
        {
            return _clientService.GetAll().Where(x => x.Id.HasValue).ToDictionary(x => x.Id.Value);
        }
    }
}
