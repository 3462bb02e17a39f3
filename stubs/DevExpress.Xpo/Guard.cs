// Stand-in for DevExpress.Utils.Guard, the argument check that the persistence code calls.
using System;

namespace DevExpress.Utils
{
    public static class Guard
    {
        public static void ArgumentNotNull(object value, string name)
        {
            if (value == null) throw new ArgumentNullException(name);
        }
    }
}
