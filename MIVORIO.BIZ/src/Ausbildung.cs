/*
 * Keeps the records of a tree of training entries in the table sal_ausbildung, and its methods
 * work through an XPO Session. Delete and Bezeichnung open their own session, while GetLeafs and
 * GetList use the one the caller passes in. Delete does not remove a row but marks it as deleted,
 * so both readers filter on the deleted flag. GetLeafs finds the entries at the bottom of the tree
 * with raw SQL. GetUniqueKey takes the next key from DBHelper and falls back to the highest key in
 * the table plus one.
 */
using System.Linq;
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.DataAccess.Extensions;
using Payroll.Model;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Connection;

namespace MIVORIO.BIZ
{
  [StructureMap.Singleton]
  public class Ausbildung : Basis
  {
    /// <summary>
    /// löscht das (ggf. vorhandene) Objekt in der Datenbank.
    /// </summary>
    public void Delete(int? id)
    {
      // A null id is not an error; the call does nothing.
      if (id == null)
        return;
      using (Session session = new Session())
      {
        sal_ausbildung d = session.GetObjectByKey<sal_ausbildung>(id.Value);
        // An id with no row is ignored in the same way as a null id.
        if (d == null)
          return;
        // Soft delete: the row stays in the table, and GetList and GetLeafs skip it by checking
        // deleted = 0.
        d.deleted = true;
        d.Save();
      }
    }

    /// <summary>
    /// Ermittelt alle Objekte, welche im Baum ganz unten angehängt sind.
    /// </summary>
    public System.Collections.Generic.List<sal_ausbildung> GetLeafs(Session session)
    {
      // A leaf is a row that is not deleted and whose key appears in no row's FK_Parent. The inner
      // subquery does not filter on deleted, so a node whose only children are deleted still
      // counts as a parent and is not returned.
      string budgetString =
        " SELECT  " +
        "   Key_Ausbildung,  " +
        "   AusbildungsNr,  " +
        "   Bezeichnung0,  " +
        "   Bezeichnung1,  " +
        "   Bezeichnung2,  " +
        "   Bezeichnung3,  " +
        "   Zusatzinfo,  " +
        "   FK_Parent" +
        " FROM   " +
        "   sal_ausbildung " +
        " WHERE  " +
        "   Key_Ausbildung IN " +
        "   (" +
        "      SELECT Key_Ausbildung " +
        "       FROM sal_ausbildung " +
        "       WHERE deleted  = 0 " +
        "         AND Key_Ausbildung NOT IN" +
        "       (" +
        "          SELECT DISTINCT FK_Parent FROM sal_ausbildung WHERE FK_Parent IS NOT NULL" + 
        "      )" + 
        "   )";

      SelectedData returnValue = session.ExecuteQueryWithMetadata(budgetString);

      // With no result set, the method returns an empty list instead of null.
      if (returnValue?.ResultSet == null)
        return new System.Collections.Generic.List<sal_ausbildung>();

      // ResultSet[0] carries the column metadata, which is turned into a map from name to index;
      // the data rows are in ResultSet[1].
      System.Collections.Generic.Dictionary<string, int> columnNames = returnValue.ResultSet[0].ColumnNames();
      var schichten = new System.Collections.Generic.List<sal_ausbildung>();

      foreach (SelectStatementResultRow line in returnValue.ResultSet[1].Rows)
      {
        // FK_Parent is NULL for top-level entries, so the cast goes to int? and no parent object
        // is loaded then.
        int? parentKey = (int?) line.Values[columnNames["FK_Parent"]];
        // The rows become new sal_ausbildung instances in the given session with their values
        // copied in; they are not the objects the session would load by key.
        schichten.Add(new sal_ausbildung(session)
        {
          Key_Ausbildung = (int) line.Values[columnNames["Key_Ausbildung"]],
          FK_Parent = parentKey == null ? null : session.GetObjectByKey<sal_ausbildung>(parentKey),
          AusbildungsNr = ((string) line.Values[columnNames["AusbildungsNr"]]).SecureTrim(),
          Bezeichnung0 = ((string) line.Values[columnNames["Bezeichnung0"]]).SecureTrim(), 
          Bezeichnung1 = ((string) line.Values[columnNames["Bezeichnung1"]]).SecureTrim(), 
          Bezeichnung2 = ((string) line.Values[columnNames["Bezeichnung2"]]).SecureTrim(),
          Bezeichnung3 = ((string) line.Values[columnNames["Bezeichnung3"]]).SecureTrim(),
          Zusatzinfo = ((string) line.Values[columnNames["Zusatzinfo"]]).SecureTrim(), 
        });
      }
      return schichten;
    }

    /// <summary>
    /// Ausbildungen ohne die gelöschten Elemente
    /// </summary>
    public System.Collections.Generic.List<sal_ausbildung> GetList(Session session)
    {
      XPCollection<sal_ausbildung> col = new XPCollection<sal_ausbildung>(session);

      col.Criteria = CriteriaOperator.Parse("deleted = 0");
      col.Reload();

      return col.ToList();
    }
    
    public static string Bezeichnung(int? key)
    {
      if (key == null)
        return null;
      using (var session = new Session())
      {
        // An unknown key gives null instead of throwing.
        return ((sal_ausbildung)session.GetObjectByKey<sal_ausbildung>(key.Value))?.GetBezeichnung();
      }
    }
    
    public override int GetUniqueKey(Session session = null)
    {
      if (session == null)
      {
        session = XpoDefault.Session;
      }

      int key = -1;

      // DBHelper reports -1 when it has no key; the query fallback then uses the session. Example:
      // if the highest Key_Ausbildung is 41, the result is 42.
      key = DBHelper.GetUNIQUEKey("sal_ausbildung");

      if (key == -1)
      {
        key = new XPQuery<sal_ausbildung>(session).Max(t => t.Key_Ausbildung) + 1;
      }

      return key;
    }
  }
}
