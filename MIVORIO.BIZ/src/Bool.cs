/*
 * Maps bool values to a nullable int column for XPO: writes become 1 or 0 through Convert.ToInt32,
 * and reads return null for null and a bool otherwise.
 */
using DevExpress.Xpo.Metadata;
using System;

namespace MIVORIO.BIZ
{
    public class Bool : ValueConverter
    {
        public override object ConvertToStorageType(object value)
        {
            return Convert.ToInt32(value);
        }
        public override object ConvertFromStorageType(object value)
        {
            if (value == null) return null;
            return Convert.ToBoolean(value);
        }
        public override Type StorageType
        {
            get { return typeof(Int32?); }
        }
    }
}
