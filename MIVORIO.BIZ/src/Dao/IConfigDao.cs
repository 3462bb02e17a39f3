/*
 * Declares configuration access by string key. Entries can be read as ConfigModel lists or
 * key-to-model maps, as the persisted sal_config object, or as a plain string value. Values can be
 * set or saved, optionally inside a caller-supplied XPO Session.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Dao {

    public interface IConfigDao {
        List<ConfigModel> ByKeys(List<string> keys);
        Dictionary<string, ConfigModel> MappingsByKey(List<string> keys, bool createIfNotExists = true);
        sal_config ByKey(string key);
        ConfigModel GetModel(string key);
        bool HasKey(string key);
        string GetValue(string key, Session session = null);
        void SetValue(string key, string value, Session session = null);
        void Save(List<ConfigModel> models, object args = null);
        void Save(ConfigModel model, object args = null);
    }
}
