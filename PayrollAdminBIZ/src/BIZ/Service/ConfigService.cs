/*
 * Maps configuration rows between the AdmConfig data object and the IConfigItem model, and exposes
 * reads, saves, deletes and key-based value lookups against the Afp database. Reads by id or of
 * all rows get their session from GetSession. Save, Delete, GetValue and SaveValue use
 * GetCurrentSession instead. The two mapping overrides run the base mapping first and then copy
 * the config fields. GetValue and SaveValue take or return a plain string through the IConfigDao
 * rather than a model.
 */
using NLog;
using Commons;
using Commons.API.DAL;
using Commons.API.Service;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.API.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PayrollAdminBIZ.BIZ.Model;
using ADM.DAL.Mdo;
using PayrollAdminBIZ.DAL.API;
using Commons.Service;

namespace PayrollAdminBIZ.BIZ.Service
{
    /// <summary>
    /// Configuration entries; text read from the database is trimmed, but saved values are written
    /// untrimmed.
    /// </summary>
    internal class ConfigService : BaseModelService<AdmConfig, IConfigItem>, IConfigService, IModelService<IConfigItem>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public ConfigService(IConnectionProvider provider, IConfigDao dao)
            : base(provider, dao)
        {
        }

        public override void MdoToModel(AdmConfig mdo, IConfigItem model)
        {
            // A null row returns before the base mapping, so the model keeps whatever values it
            // already had.
            if (mdo == null)
            {
                return;
            }
            // The base mapping runs before the config fields, so the assignments below win if the
            // base sets the same properties.
            base.MdoToModel(mdo, model);
            // SecureTrim keeps null values null instead of throwing.
            model.Value = mdo.Value.SecureTrim();

            // Keys are trimmed as well: a key stored as " Mode " reads back as "Mode", while
            // GetValue passes the caller's key to the DAO unchanged.
            model.Key = mdo.Key.SecureTrim();
            model.Bezeichnung0 = mdo.Bezeichnung0.SecureTrim();
            model.Bezeichnung1 = mdo.Bezeichnung1.SecureTrim();
            model.Bezeichnung2 = mdo.Bezeichnung2.SecureTrim();
            model.Bezeichnung3 = mdo.Bezeichnung3.SecureTrim();

        }

        /// <summary>
        /// No trimming here, so surrounding spaces entered by the user are stored and only dropped
        /// on the next read.
        /// </summary>
        public override void ModelToMdo(IConfigItem model, AdmConfig mdo)
        {
            // A null model leaves the data object exactly as it was, without calling the base
            // mapping.
            if (model == null)
            {
                return;
            }
            base.ModelToMdo(model, mdo);
            mdo.Value = model.Value;
            mdo.Key = model.Key;
            mdo.Bezeichnung0 = model.Bezeichnung0;
            mdo.Bezeichnung1 = model.Bezeichnung1;
            mdo.Bezeichnung2 = model.Bezeichnung2;
            mdo.Bezeichnung3 = model.Bezeichnung3;
        }

        public IConfigItem Get(int key)
        {
            Logger.Debug($"Get {typeof(IConfigItem)} by Id:{key}");
            // Uses GetSession, unlike the writes and key lookups below, which use
            // GetCurrentSession.
            return GetModel(ConnectionProvider.GetSession(Database.Afp), key);
        }

        public List<IConfigItem> GetAll()
        {
            Logger.Debug($"Get all  {typeof(IConfigItem)}");
            return GetModels(ConnectionProvider.GetSession(Database.Afp));
        }

        public Task<IConfigItem> GetAsync(int key, CancellationToken cancellationToken)
        {
            return GetModelAsync(ConnectionProvider.GetSession(Database.Afp), key, cancellationToken);
        }

        public Task<List<IConfigItem>> GetAllAsync(CancellationToken cancellationToken)
        {
            return GetModelsAsync(ConnectionProvider.GetSession(Database.Afp), cancellationToken);
        }

        public void Save(IConfigItem t)
        {
            Logger.Debug($"Saving  {typeof(IConfigItem)} {t}");

            // The one-argument overload delegates to the base overload that takes a session, which
            // comes from GetCurrentSession.
            Save(ConnectionProvider.GetCurrentSession(Database.Afp), t);
        }

        public void Delete(IConfigItem t)
        {
            Logger.Debug($"Deleting  {typeof(IConfigItem)} {t}");

            Delete(ConnectionProvider.GetCurrentSession(Database.Afp), t);
        }

        public override IConfigItem New()
        {
            return new ConfigItem();
        }

        /// <summary>
        /// Reads one value by key through the current session, so unsaved changes in that session
        /// can be seen.
        /// </summary>
        public string GetValue(string key)
        {
            Logger.Debug($"{typeof(IConfigItem)} Getting value by Key {key}  {typeof(IConfigItem)}");
            // The cast succeeds as long as Dao still holds the IConfigDao passed to the
            // constructor.
            return ((IConfigDao)Dao).GetValue(ConnectionProvider.GetCurrentSession(Database.Afp), key);
        }

        public void SaveValue(string key, string value)
        {
            // The value is passed to the DAO untrimmed, and only the key appears in the log.
            Logger.Debug($"{typeof(IConfigItem)} Saving value by Key {key}  {typeof(IConfigItem)}");
            ((IConfigDao)Dao).SaveValue(ConnectionProvider.GetCurrentSession(Database.Afp), key, value);
        }
    }
}
