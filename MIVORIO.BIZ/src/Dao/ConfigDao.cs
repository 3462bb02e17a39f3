/*
 * Reads and writes key/value configuration rows (sal_config) through XPO and maps them to and from
 * ConfigModel. Every lookup compares the stored key after SecureTrim with the given key, using
 * XpoDefault.Session, a caller-supplied session or a fresh one depending on the method. SetValue
 * updates the matching row or creates one whose id comes from GetNextKey. On the model-save path,
 * GetMDO finds the row by key, BeforeSave rejects a key already held by a row with another id, and
 * ModelToMdo assigns a new id when the model's id is zero or negative.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Utils;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class ConfigDao : BaseModelDao<sal_config, ConfigModel, int>, IConfigDao
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Builds a key-to-model map for the requested keys. A key with no row gets a ConfigModel
        /// with a null value when createIfNotExists is true and is left out otherwise. A repeated
        /// key in the list makes Dictionary.Add throw.
        /// </summary>
        public virtual Dictionary<string, ConfigModel> MappingsByKey(List<string> keys, bool createIfNotExists = true)
        {
            var items = new Dictionary<string, ConfigModel>();

            foreach (var key in keys)
            {
                // HasKey and ByKey each query separately, so every key costs two lookups.
                if (HasKey(key))
                {
                    items.Add(key, ToModel(ByKey(key)));
                }
                else if (createIfNotExists)
                {
                    items.Add(key, new ConfigModel(key, null));
                }
            }

            return items;
        }

        public override int GetNextKey(object arg = null)
        {
            // Loads every row and returns the highest id plus one; on an empty table this is 1.
            // Two sessions asking at once can get the same id.
            return new XPCollection<sal_config>(arg as Session).ToList().Select(kt => kt.sal_config_id).DefaultIfEmpty(0).Max() + 1;
        }

        /// <summary>
        /// Upserts in the given session, or XpoDefault.Session when none is passed. Only the value
        /// is written; an existing row keeps its id and key.
        /// </summary>
        public void SetValue(string key, string value, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }


            // The id for a new row is computed in the same session, so GetNextKey sees that
            // session's rows.
            var config = ByKey(session, key) ??
                         new sal_config(session)
                         {
                             Id = GetNextKey(session),
                             Key = key,
                         };

            config.Value = value;
            config.Save();
        }

        /// <summary>
        /// Returns models only for keys that have rows, unlike MappingsByKey, which adds
        /// placeholders. Where runs in memory over the loaded collection.
        /// </summary>
        public List<ConfigModel> ByKeys(List<string> keys)
        {
            var dbs = new XPCollection<sal_config>()
                .Where(c => keys.Contains(c.Key.SecureTrim()))
                .ToList();

            var configs = new List<ConfigModel>(dbs.Count());
            if (dbs.Any())
            {
                configs.AddRange(dbs.Select(ToModel));
            }

            return configs;
        }

        /// <summary>
        /// The session is disposed before returning, so only a detached ConfigModel leaves the
        /// method; null when no key matches.
        /// </summary>
        public ConfigModel GetModel(string key)
        {
            using (var session = new Session())
            {
                var db = new XPCollection<sal_config>(session)
                    .FirstOrDefault(c => c.Key.SecureTrim() == key);
                return db == null ? null : new ConfigModel(db.Id, db.Key, db.Value);
            }
        }

        public sal_config ByKey(string key)
        {
            return new XPCollection<sal_config>().FirstOrDefault(c => c.Key.SecureTrim() == key);
        }


        public sal_config ByKey(Session session, string key)
        {
            return new XPCollection<sal_config>(session).FirstOrDefault(c => c.Key.SecureTrim() == key);
        }

        public bool HasKey(string key)
        {
            return new XPCollection<sal_config>(XpoDefault.Session)
                       .Count(c => c.Key.SecureTrim() == key) > 0;
        }

        /// <summary>
        /// Returns the trimmed value of the first matching row, or null when none matches.
        /// </summary>
        public string GetValue(string key, Session session = null)
        {
            if (session == null)
            {
                // A fresh session is disposed after the lookup; only the caller-supplied session is
                // reused.
                using (var ownSession = new Session())
                {
                    return GetValue(key, ownSession);
                }
            }

            return new XPCollection<sal_config>(session)
                .Where(t => t.Key.SecureTrim() == key)
                .Select(t => t.Value.SecureTrim())
                .FirstOrDefault();
        }

        /// <summary>
        /// Resolves the row by key, not id, so saving a model edits whichever row holds that key.
        /// </summary>
        protected override sal_config GetMDO(ConfigModel model)
        {
            return ByKey(model.Key);
        }

        /// <summary>
        /// Keeps keys unique. For example, if the row with id 5 holds key "X", saving a model with
        /// id 7 and key "X" throws, while id 5 passes.
        /// </summary>
        protected override void BeforeSave(Session session, ConfigModel model, sal_config mdo)
        {
            var existing = ByKey(session, model.Key);
            if (existing != null)
            {
                if (existing.sal_config_id != model.Id)
                {
                    throw new MIVORIO.BIZ.Exceptions.DuplicateKeyException(existing.sal_config_id, model.Id, model.Key);
                }
            }
        }

        public override void ModelToMdo(Session session, ConfigModel model, sal_config mdo)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));
            // An id of 0 or below marks a new row and is replaced by the highest existing id plus
            // one.
            mdo.sal_config_id = (model.Id <= 0) ? GetNextKey() : model.Id;
            mdo.Key = model.Key.SecureTrim();
            mdo.Value = model.Value.SecureTrim();
        }

        public override void MdoToModel(sal_config mdo, ConfigModel model)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));

            model.Id = mdo.sal_config_id;
            model.Key = mdo.Key.SecureTrim();
            model.Value = mdo.Value.SecureTrim();
        }
    }
}
