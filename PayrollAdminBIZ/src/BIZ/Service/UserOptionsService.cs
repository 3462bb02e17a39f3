/*
 * Converts per-user option records to models and back, and looks options up by their own id or by
 * the owning user. GetBy asks the DAO for the record belonging to a user id and converts it with
 * ToModel. The other reads go through the base GetModel and GetModels. Save and Delete take
 * GetCurrentSession instead of GetSession.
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
     class UserOptionsService : BaseModelService<AdmUserOpt, IUserOptions>, IUserOptionsService
     {
          private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

          public UserOptionsService(IConnectionProvider provider, IUserOptionsDao dao) : base(provider, dao)
          {
          }

          /// <summary>
          /// Field names differ between the two sides: ReportFav becomes ReportFavorites and
          /// FKAdmUser becomes FKUserId, and ModelToMdo reverses the same pairs.
          /// </summary>
          public override void MdoToModel(AdmUserOpt mdo, IUserOptions model)
          {
               if (mdo is null) return;
               base.MdoToModel(mdo, model);

               model.Language = mdo.Language;
               model.ReportFavorites = mdo.ReportFav;
               model.FKUserId = mdo.FKAdmUser;
               model.UseLastClient = mdo.UseLastClient;
          }

          public override void ModelToMdo(IUserOptions model, AdmUserOpt mdo)
          {
               if (model is null) return;
               base.ModelToMdo(model, mdo);

               mdo.Language = model.Language;
               mdo.ReportFav = model.ReportFavorites;
               mdo.FKAdmUser = model.FKUserId;
               mdo.UseLastClient = model.UseLastClient;
          }

          public override IUserOptions New()
          {
               return new UserOptions();
          }

          /// <summary>
          /// The cast holds because the constructor only accepts an IUserOptionsDao.
          /// </summary>
          IUserOptionsDao GetDao()
          {
               return (IUserOptionsDao)Dao;
          }

          public IUserOptions GetBy(int user)
          {
               Logger.Debug($"Get {typeof(IUserOptions)} by user Id:{user}");

               // The argument is a user id, not an options id as in Get.
               return ToModel(GetDao().GetByUser(ConnectionProvider.GetSession(), user));
          }

          /// <summary>
          /// Because new hides the base Get, a call through a base-class reference runs the base
          /// version without this log line.
          /// </summary>
          public new IUserOptions Get(int key)
          {
               Logger.Debug($"Get {typeof(IUserOptions)} by Id:{key}");
               return GetModel(ConnectionProvider.GetSession(), key);
          }

          public new List<IUserOptions> GetAll()
          {
               Logger.Debug($"Get all {typeof(IUserOptions)}");
               return GetModels(ConnectionProvider.GetSession());
          }

          public new Task<IUserOptions> GetAsync(int key, CancellationToken cancellationToken)
          {
               return GetModelAsync(ConnectionProvider.GetSession(), key, cancellationToken);
          }

          public new Task<List<IUserOptions>> GetAllAsync(CancellationToken cancellationToken)
          {
               return GetModelsAsync(ConnectionProvider.GetSession(), cancellationToken);
          }

          public void Save(IUserOptions options)
          {
               Logger.Debug($"Saving {typeof(IUserOptions)} {options}");
               Save(ConnectionProvider.GetCurrentSession(), options);
          }

          public void Delete(IUserOptions options)
          {
               Logger.Debug($"Deleting {typeof(IUserOptions)} {options}");
               Delete(ConnectionProvider.GetCurrentSession(), options);
          }
     }
}
