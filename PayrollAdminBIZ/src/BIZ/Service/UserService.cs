/*
 * Maps stored AdmUser records to IUser models and back, field by field, and offers get, save and
 * delete operations plus a lookup by login name. It also keeps a failed-login counter on the
 * model. FailedLogin increments the counter and sets Locked once it reaches MAX_FAILED_LOGINS, and
 * ResetBadPwdCount zeroes it. Both save the changed model through GetCurrentSession. Reads and
 * Search use GetSession.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Commons.API.DAL;
using Commons.API.Model;
using Commons.Service;
using ADM.DAL.Mdo;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class UserService : BaseModelService<AdmUser, IUser>, IUserService
    {
        /// <summary>
        /// FailedLogin compares the incremented count against this value. The field is public,
        /// static and not readonly, so a change to it applies to every instance.
        /// </summary>
        public static int MAX_FAILED_LOGINS = 5;

        public UserService(IConnectionProvider provider, IUserDao dao) : base(provider, dao) { }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// The debug log runs before the null check, so a null mdo is still logged. All eighteen
        /// fields read here are written back by ModelToMdo, so a round trip keeps each of them.
        /// </summary>
        public override void MdoToModel(AdmUser mdo, IUser model)
        {
            Logger.Debug("MdoToModel: {0} => {1}", mdo, model);

            if (mdo == null) return;

            base.MdoToModel(mdo, model);
            model.Firstname = mdo.Firstname;
            model.Lastname = mdo.Lastname;
            model.InitialPasswort = mdo.InitialPwd;
            model.Deactivated = mdo.Deactivated;
            model.NrFailedLogins = mdo.BadPwCount;
            model.Login = mdo.Loginname;
            model.PwdHash = mdo.Hash;
            model.PwdSalt = mdo.Salt;
            model.Deleted = mdo.Deleted;
            model.Role = mdo.FKRoleId;
            model.PhoneNumber = mdo.Phonenumber;
            model.PrivateEmail = mdo.PrivateEmail;
            model.CompanyEmail = mdo.CompanyEmail;
            model.Address = mdo.Address;
            model.Zip = mdo.Zip;
            model.City = mdo.City;
            model.Country = mdo.Country;
            model.Locked = mdo.Locked;
        }

        /// <summary>
        /// The same eighteen fields are copied in reverse, under the mdo's own names such as
        /// BadPwCount, Hash, Salt and FKRoleId. A null model leaves mdo unchanged.
        /// </summary>
        public override void ModelToMdo(IUser model, AdmUser mdo)
        {
            Logger.Debug("Base ModelToMdo: {0} => {1}", model, mdo);

            if (model == null) return;

            base.ModelToMdo(model, mdo);
            mdo.Firstname = model.Firstname;
            mdo.Lastname = model.Lastname;
            mdo.InitialPwd = model.InitialPasswort;
            mdo.BadPwCount = model.NrFailedLogins;
            mdo.Loginname = model.Login;
            mdo.Hash = model.PwdHash;
            mdo.Salt = model.PwdSalt;
            mdo.Deactivated = model.Deactivated;
            mdo.Deleted = model.Deleted;
            mdo.FKRoleId = model.Role;
            mdo.Phonenumber = model.PhoneNumber;
            mdo.PrivateEmail = model.PrivateEmail;
            mdo.CompanyEmail = model.CompanyEmail;
            mdo.Address = model.Address;
            mdo.Zip = model.Zip;
            mdo.City = model.City;
            mdo.Country = model.Country;
            mdo.Locked = model.Locked;
        }

        public override IUser New()
        {
            return new User();
        }

        /// <summary>
        /// The constructor passes an IUserDao to the base class, and this cast depends on base.Dao
        /// returning it so that Find can be called.
        /// </summary>
        protected IUserDao GetDao()
        {
            return (IUserDao)base.Dao;
        }

        /// <summary>
        /// Looks the user up by login through the DAO's Find and converts whatever Find returns
        /// with the base ToModel.
        /// </summary>
        public IUser Search(string userLogin)
        {
            Logger.Debug("Search for {0}: {1}", typeof (IUser), userLogin);
            var findUser = GetDao().Find(ConnectionProvider.GetSession(), userLogin);
            return ToModel(findUser);
        }

        public IUser Get(int key)
        {
            Logger.Debug("Get {0} by Id:{1}", typeof(IUser), key);
            return base.GetModel(ConnectionProvider.GetSession(), key);
        }

        public List<IUser> GetAll()
        {
            Logger.Debug("Get all {0}", typeof(IUser));
            return base.GetModels(ConnectionProvider.GetSession());
        }

        public Task<IUser> GetAsync(int key, CancellationToken cancellationToken)
        {
            return base.GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);
        }

        public Task<List<IUser>> GetAllAsync(CancellationToken cancellationToken)
        {
            return base.GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);
        }

        /// <summary>
        /// Save and Delete use GetCurrentSession, while the reads above use GetSession.
        /// </summary>
        public void Save(IUser user)
        {
            Logger.Debug("Saving {0} {1}", typeof(IUser), user);
            base.Save(ConnectionProvider.GetCurrentSession(), user);
        }

        public void Delete(IUser user)
        {
            Logger.Debug("Deleting {0} {1}", typeof(IUser), user);
            base.Delete(ConnectionProvider.GetCurrentSession(), user);
        }

        /// <summary>
        /// The count is raised on the passed model and the model is saved, so the caller's object
        /// changes as well. With MAX_FAILED_LOGINS at 5, a count of 4 becomes 5, which meets the
        /// limit and sets Locked. Later failures keep counting upward and Locked stays true. A null
        /// user throws before anything is saved.
        /// </summary>
        public void FailedLogin(IUser user)
        {
            Logger.Debug("FailedLogin {0} {1}", typeof(IUser), user);
            user.NrFailedLogins = user.NrFailedLogins + 1;

            if (user.NrFailedLogins >= MAX_FAILED_LOGINS)
            {
                user.Locked = true;
            }

            base.Save(ConnectionProvider.GetCurrentSession(), user);
        }

        /// <summary>
        /// Only the counter is set back to 0 before the save. Locked is not cleared here, so a user
        /// locked by FailedLogin stays locked after a reset.
        /// </summary>
        public void ResetBadPwdCount(IUser user)
        {
            Logger.Debug("ResetBadPwdCount {0} {1}", typeof(IUser), user);
            user.NrFailedLogins = 0;

            base.Save(ConnectionProvider.GetCurrentSession(), user);
        }
    }
}
