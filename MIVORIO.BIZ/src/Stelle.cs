/*
 * Gives data access for sal_Stellen positions and for the localities linked to positions through
 * BUR records. Static lookups fall back to a default position whose Bezeichnung0 trims to "*".
 * GetUniqueKey takes a new key from DBHelper, or uses the current maximum plus one. The injected
 * PLZOrt dao turns the queried locality ids into objects.
 */
using Commons;
using Commons.API.i18n;
using Commons.API.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
  public class Stelle : Basis
  {
    private readonly PLZOrt _plzOrtDao;

    public Stelle(PLZOrt plzOrt)
    {
      this._plzOrtDao = plzOrt;
    }

    public List<sal_ortschaften> GetStelleOrtschaften()
    {
      string wher1 = "select  distinct(sal_bur.PLZOrt_ID) FROM sal_burstelle " +
                                 "INNER JOIN sal_xxmitarbeiterstelle    ON sal_xxmitarbeiterstelle.Key_MaStelle = sal_burstelle.fk_Stelle_Key " +
                                 "INNER JOIN sal_bur   ON sal_bur.BUR_ID = sal_burstelle.fk_bur";
      // ResultSet index 0 is read for the column names and index 1 for the data rows.
      var result = XpoDefault.Session.ExecuteQueryWithMetadata(wher1);
      var columnNames = result.ResultSet[0].ColumnNames();
      var xx = result.ResultSet[1].Rows.Select(row => (int?)row.Values[columnNames["PLZOrt_ID"]]);
      // Rows whose PLZOrt_ID is null are dropped before the lookup by primary key.
      return _plzOrtDao.ByPks(xx.Where(x => x.HasValue).Select(x => x.Value).ToList(), false);
    }

    public void Delete(int key)
    {
      // Sets the deleted flag instead of removing the row, using a separate session; an unknown
      // key does nothing.
      using (var session = new Session())
      {
        var stelle = session.GetObjectByKey<sal_Stellen>(key);
        if (stelle == null)
          return;
        stelle.deleted = true;
        stelle.Save();
      }
    }

    public List<sal_Stellen> GetAlleStellen()
    {
      var xx = new XPCollection<sal_Stellen>(XpoDefault.Session);
      xx.Reload();
      return xx.ToList();
    }
    public static sal_Stellen Data(int? key, Session session = null)
    {
      if (session == null)
        session = XpoDefault.Session;
      var stelle = session.GetObjectByKey<sal_Stellen>(key);
      // A missing key returns the default "*" position, which is itself null when no such row
      // exists.
      return stelle ?? DefaultStelle(session);
    }

    private static sal_Stellen DefaultStelle(Session session = null)
    {
      var stellen = new XPCollection<sal_Stellen>(session);
      stellen.Reload();
      return stellen.ToList().FirstOrDefault(x => x.Bezeichnung0.SecureTrim() == "*");
    }

    public static string Bezeichnung(int? key)
    {
      return I18nUtils.GetBezeichnung(Data(key));
    }

    public static sal_Stellen FirstStelle(Session session = null)
    {
      if (session == null)
        session = XpoDefault.Session;
      var stellen = new XPCollection<sal_Stellen>(session);
      stellen.Reload();
      return stellen.FirstOrDefault();
    }

    public override int GetUniqueKey(Session session = null)
    {
      if (session == null)
        session = XpoDefault.Session;
      var result = -1;
      result = DBHelper.GetUNIQUEKey("sal_Stellen");
      // -1 from DBHelper means no key was issued, so the next key is derived from the table, e.g.
      // a maximum Key_Stelle of 41 yields 42.
      if (result == -1)
      {
        result = new XPQuery<sal_Stellen>(session).Max(t => t.Key_Stelle) + 1;
      }
      return result;
    }
  }
}
