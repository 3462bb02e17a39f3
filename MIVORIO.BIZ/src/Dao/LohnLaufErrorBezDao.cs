/*
 * Hands out the next error-text key as the highest stored key_error plus one.
 */
using System.Linq;
using DevExpress.Xpo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class LohnLaufErrorBezDao : BaseDao<sal_lohnlauferrorsbez, int>
    {
        /// <summary>
        /// arg is ignored. For example, stored keys 3, 5 and 9 give 10.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            return (from kt in new XPQuery<sal_lohnlauferrorsbez>(XpoDefault.Session)
                    select kt.key_error).Max() + 1;
        }
    }
}
