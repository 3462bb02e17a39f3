/*
 * Exposes the ID document table as an editable collection on the default session and supplies the
 * next key for a new ID document, falling back to the highest stored key plus one.
 */
using System.Linq;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using StructureMap;


namespace MIVORIO.BIZ
{
    public class Ausweis : Basis
    {
        
        public XPCollection<sal_ausweise> Data()
        {
            
            // Removing an item from this collection deletes its record instead of only dropping it
            // from the list.
            return new XPCollection<sal_ausweise>(XpoDefault.Session)
            {
                 DeleteObjectOnRemove = true
            };           
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            int ki = -1;

            ki = Connection.DBHelper.GetUNIQUEKey("sal_ausweise");
            if (ki == -1)
            {
                ki = ((int?)new XPQuery<sal_ausweise>(session).Max(t => t.key_ausweis) ?? 0) + 1;
            }
            return ki;
        }
    }
}
