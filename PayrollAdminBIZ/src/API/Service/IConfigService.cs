/*
 * Configuration entries, with reading and saving of a single value by its key, both as plain
 * strings.
 */
using System.Collections.Generic;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IConfigService : IModelService<IConfigItem>
    {
        string GetValue(string key);
        void SaveValue(string key, string value);
    }
}
