/*
 * Reads and writes sal_mitarbeitersalaer rows, each identified by a SalaerKey made of an employee
 * position (fk_mastelle) and a numeric sort key, with Wert as the stored value. The read methods
 * load all rows or a filtered set through XPO and turn them into dictionaries keyed by position or
 * by sort key. The write methods insert or update single rows, delete zero values, or copy one
 * position's rows to another position. Most methods fall back to XpoDefault.Session, and new rows
 * take their insert user from SessionManager.Current, so a session must exist before any insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;
using MIVORIO.BIZ.Model;
using DevExpress.Xpo;
using StructureMap;
using Commons;
using MIVORIO.BIZ.Dao;
using NLog;

namespace MIVORIO.BIZ
{
  [Singleton]
  public class Salaer
  {
    private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

    public Dictionary<int, double> NrHolidaysByStellen()
    {
      var xx = new XPCollection<sal_mitarbeitersalaer>(XpoDefault.Session);
      // Reload discards anything already loaded, so the whole table is read fresh and then
      // filtered in memory by sort key.
      xx.Reload();
      // ToDictionary throws if two sort-key 5043 rows point to the same position, because each
      // position key may appear only once.
      return xx.ToList().Where(a => a.key.Sortkey == 5043).ToDictionary(a => a.key.fk_mastelle.Key_MaStelle, y => y.Wert);
    }

    public Dictionary<int, sal_mitarbeitersalaer> GrundlohnByStellen()
    {
      var xx = new XPCollection<sal_mitarbeitersalaer>(XpoDefault.Session);
      xx.Reload();
      // Same in-memory filtering, but the values are the whole row objects for sort key 5001
      // instead of just Wert.
      return xx.ToList().Where(a => a.key.Sortkey == 5001).ToDictionary(a => a.key.fk_mastelle.Key_MaStelle);
    }

    public Dictionary<int, sal_mitarbeitersalaer> SalaerbyStellen(Session session = null)
    {
      if (session == null)
        session = XpoDefault.Session;
      var xx = new XPCollection<sal_mitarbeitersalaer>(session);
      xx.Reload();
      return xx.ToList().Where(a => a.key.Sortkey == 5043).ToDictionary(a => a.key.fk_mastelle.Key_MaStelle);
    }

    /// <summary>
    /// The collection is only loaded when it is enumerated, and with DeleteObjectOnRemove set,
    /// removing an item from it deletes that row in the given session.
    /// </summary>
    public XPCollection<sal_mitarbeitersalaer> Data(int stelle, Session session)
    {
      var salaer = new XPCollection<sal_mitarbeitersalaer>(session)
      {
        Criteria = CriteriaOperator.Parse($"key.fk_mastelle.Key_MaStelle == {stelle}"),
        DeleteObjectOnRemove = true
      };
      return salaer;
    }

    /// <summary>
    /// Updates the single sort-key 5039 row for the position or creates it, and saves it; a zero or
    /// negative value leaves any stored value unchanged.
    /// </summary>
    public void InsertFerienSaldo(sal_xxmitarbeiterstelle stelle, double feriensaldo)
    {
      if (feriensaldo <= 0)
        return;

      var xx = new XPCollection<sal_mitarbeitersalaer>(XpoDefault.Session);
      string filter = $"key.fk_mastelle.Key_MaStelle == {stelle.Key_MaStelle} && key.Sortkey == 5039";
      xx.Criteria = CriteriaOperator.Parse(filter);
      xx.Reload();
      // SingleOrDefault throws if more than one row matches the position and sort key.
      var salaer = xx.SingleOrDefault();
      if (salaer == null)
        salaer = NewFerienSaldo(feriensaldo, stelle);
      else
        salaer.Wert = feriensaldo;
      salaer.Save();
    }

    public void InsertLohn(sal_xxmitarbeiterstelle stelle, double lohn)
    {
      if (lohn <= 0)
        return;

      var xx = new XPCollection<sal_mitarbeitersalaer>(XpoDefault.Session);
      // For example, a position with key 7 gives the filter "key.fk_mastelle.Key_MaStelle == 7 &&
      // key.Sortkey == 5001".
      string filter = $"key.fk_mastelle.Key_MaStelle == {stelle.Key_MaStelle} && key.Sortkey == 5001";
      xx.Criteria = CriteriaOperator.Parse(filter);
      xx.Reload();
      var salaer = xx.SingleOrDefault();
      if (salaer == null)
        salaer = NewLohn(lohn,stelle);
      else
        salaer.Wert = lohn;
      salaer.Save();
    }

    /// <summary>
    /// Duplicates every row of oldStelle except sort key 5039 onto newStelle. Each copy keeps its
    /// value and date range and is stamped with the current time and login; if there is nothing to
    /// copy, nothing is saved.
    /// </summary>
    public void Copy(int oldStelle, sal_xxmitarbeiterstelle newStelle)
    {
      var xx = new XPCollection<sal_mitarbeitersalaer>(XpoDefault.Session)
      {
        Criteria = CriteriaOperator.Parse($"key.fk_mastelle.Key_MaStelle == {oldStelle} && key.Sortkey != 5039")
      };
      xx.Reload();

      if (xx.IsNullOrEmpty())
        return;

      var salaer = new List<sal_mitarbeitersalaer>(xx.Count);
      salaer.AddRange(xx.Select(item => new sal_mitarbeitersalaer
      {
        Wert = item.Wert,
        fromdate = item.fromdate,
        insertdate = DateTime.Now,
        insertuser = SessionManager.Current.LoggedInUser.Loginname,
        todate = item.todate,
        key = new SalaerKey
        {
          Sortkey = item.key.Sortkey,
          fk_mastelle = newStelle
        }
      }));

      XpoDefault.Session.Save(salaer);
    }

    private sal_mitarbeitersalaer NewFerienSaldo(double ferienSaldo, sal_xxmitarbeiterstelle stelle)
    {
      var salaer = new sal_mitarbeitersalaer
      {
        Wert = ferienSaldo,
        fromdate = DateTime.Now,
        insertdate = DateTime.Now,
        insertuser = SessionManager.Current.LoggedInUser.Loginname,
        todate = null,
        key = new SalaerKey
        {
          Sortkey = 5039,
          fk_mastelle = stelle
        }
      };
      return salaer;
    }

    private sal_mitarbeitersalaer NewLohn(double lohn, sal_xxmitarbeiterstelle stelle)
    {
      var salaer = new sal_mitarbeitersalaer
      {
        Wert = lohn,
        fromdate = DateTime.Now,
        insertdate = DateTime.Now,
        insertuser = SessionManager.Current.LoggedInUser.Loginname,
        todate = null,
        key = new SalaerKey
        {
          Sortkey = 5001,
          fk_mastelle = stelle
        }
      };
      return salaer;
    }

    public static Dictionary<SalaerKey, double> Data(int stelle)
    {
      // The collection must be enumerated by ToDictionary inside the using block, because loading
      // after the session is disposed would fail.
      using (var session = new Session())
      {
        var salaer = new XPCollection<sal_mitarbeitersalaer>(session)
        {
          Criteria = CriteriaOperator.Parse($"key.fk_mastelle.Key_MaStelle == {stelle}")
        };
        return salaer.ToDictionary(i => i.key, i => i.Wert);
      }
    }

    /// <summary>
    /// Sort keys below 5000 are shifted first, so 43 and 5043 both select row 5043; a requested key
    /// with no row is simply absent from the result.
    /// </summary>
    public Dictionary<int, double> SalärData(int stelle, List<int> sortkeys)
    {
      var ls = new List<int>(sortkeys.Count);
      foreach (int lohnart in sortkeys)
      {
        int newkey = lohnart;
        if (newkey < 5000) newkey += 5000;
        ls.Add(newkey);
      }
      var salaer = new XPCollection<sal_mitarbeitersalaer>(XpoDefault.Session)
      {
        Criteria = CriteriaOperator.And(CriteriaOperator.Parse($"key.fk_mastelle.Key_MaStelle == {stelle}"),
        new InOperator("key.Sortkey", ls))
      };
      return salaer.ToDictionary(x => x.key.Sortkey, x => x?.Wert ?? 0.0);
    }

    /// <summary>
    /// Looks the row up directly by its composite key and returns 0.0 when none exists.
    /// </summary>
    public static double Data(int stelle, int sortkey)
    {
      if (sortkey < 5000) sortkey += 5000;
      var key = new SalaerKey(MitarbeiterStelle.DataClass(stelle, null), sortkey);
      var salaer = XpoDefault.Session.GetObjectByKey<sal_mitarbeitersalaer>(key);
      return salaer?.Wert ?? 0.0;
    }

    /// <summary>
    /// Zero acts as "no value": it deletes an existing row and skips creating a missing one. Any
    /// other value updates or creates the row in the chosen session. For example, Save(7, 43, 0)
    /// normalizes to sort key 5043 and deletes that row if present.
    /// </summary>
    public void Save(int stelle, int sortkey, double wert, Session session = null)
    {
      if (session == null)
        session = XpoDefault.Session;

      if (sortkey < 5000) sortkey += 5000;
      var key = new SalaerKey(MitarbeiterStelle.DataClass(stelle, session), sortkey);
      var salaer = session.GetObjectByKey<sal_mitarbeitersalaer>(key);
      if (salaer != null)
      {
        if (wert == 0d)
          session.Delete(salaer);
        else
        {
          salaer.Wert = wert;
          session.Save(salaer);
        }
      }
      else if (wert != 0d)
      {
        salaer = new sal_mitarbeitersalaer(session)
        {
          key = key,
          Wert = wert
        };
        session.Save(salaer);
      }
    }
  }
}
