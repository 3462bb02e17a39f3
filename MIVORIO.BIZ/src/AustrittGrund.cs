/*
 * Handles the records for reasons for leaving in sal_austrittsgruende. Delete soft-deletes one
 * record by setting its deleted flag. GetUniqueKey works out the next key, first from DBHelper and
 * otherwise from the table's highest key plus one.
 */
using System.Linq;
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.DataAccess.Extensions;
using Payroll.Model;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
  public class AustrittGrund : Basis
  {
    /// <summary>
    /// löscht das (ggf. vorhandene) Objekt in der Datenbank.
    /// </summary>
    public void Delete( int? id )
    {
      // A null id or an id with no row leaves the database unchanged.
      if ( id == null )
        return;
      using ( Session session = new Session() )
      {
        sal_austrittsgruende d = session.GetObjectByKey<sal_austrittsgruende>( id.Value );
        if ( d == null ) return;
        d.deleted = true;
        d.Save();
      }
    }

    public override int GetUniqueKey(Session session = null)
    {
      if (session == null)
      {
        session = XpoDefault.Session;
      }

      int key = -1;

      // The key comes from DBHelper, and the value -1 means the query fallback below is used.
      // Example: with a largest key_austrittsgrund of 7, the result is 8.
      key = DBHelper.GetUNIQUEKey("sal_austrittsgruende");

      if (key == -1)
      {
        key = new XPQuery<sal_austrittsgruende>(session).Max(t => t.key_austrittsgrund) + 1;
      }

      return key;
    }


  }
}
