/*
 * Holds one key/value configuration entry. Id stays at Unassigned.Int until a constructor or
 * caller sets it, so an entry built from just a key and value can be told apart from a stored one.
 */
using System;
using Commons;
using Payroll.Model;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class ConfigModel : ModelBase<Int32>
    {
        /// <summary>
        /// Sealed so derived types cannot change how the unassigned default applies.
        /// </summary>
        public override sealed Int32 Id { get; set; } = Unassigned.Int;

        public ConfigModel() { }

        public ConfigModel(String key, String value)
        {
            Key = key;
            Value = value;
        }

        public ConfigModel(int id, String key, String value)
        {
            Id = id;
            Key = key;
            Value = value;
        }

        public String Key { get; set; }

        public String Value { get; set; }

        public override String ToString()
        {
            return String.Format("id:{0}, key:'{1}', value:'{2}'", Id, Key, Value);
        }
    }
}
