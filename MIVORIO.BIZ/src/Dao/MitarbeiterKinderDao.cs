/*
 * Converts employee child records between the persisted sal_mitarbeiterkinder objects and
 * MitKinderModel, and loads, numbers, saves, deletes and counts them per employee key. Child
 * numbers are allocated per employee as one more than the highest stored kindnr. Loading filters
 * on key.fk_mitarbeiter.key_mitarbeiter and sorts by kindnr. DeleteAll and the list Save fall back
 * to XpoDefault.Session when no session is passed. AnzahlQstKinder counts children with qst == 1
 * whose qst window contains a given date.
 */
using Commons;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using MIVORIO.BIZ.Model;
using StructureMap;
using System;
using System.Linq;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Dao
{
  [Singleton()]
  public class MitarbeiterKinderDao :BaseModelDao<sal_mitarbeiterkinder,MitKinderModel,MitarbeiterkinderKey>
  {
    public override MitarbeiterkinderKey GetNextKey(object arg = null)
    {
      // arg must be a sal_mitarbeiter; any other type makes the cast throw, and null makes the
      // next line throw.
      sal_mitarbeiter mitarbeiter = (sal_mitarbeiter)arg;
      int key = GetNextKindNr(mitarbeiter.key_mitarbeiter);
      return new MitarbeiterkinderKey(mitarbeiter, key);
    }

    public int GetNextKindNr(int makey, Session session = null)
    {
      // Example: stored kindnr 1, 2, 4 gives Max 4, so 5 is returned; with no rows
      // DefaultIfEmpty(0) yields 0, so numbering starts at 1. Both branches run the same query, on
      // the given session or on a default XPQuery.
      var anr = session == null ? (from t in new XPQuery<sal_mitarbeiterkinder>()
                                   where t.key.fk_mitarbeiter.key_mitarbeiter == makey
                                   select t.key.kindnr).ToList().DefaultIfEmpty(0).Max() + 1 : (from t in new XPQuery<sal_mitarbeiterkinder>(session)
                                                                     where t.key.fk_mitarbeiter.key_mitarbeiter == makey
                                                                     select t.key.kindnr).ToList().DefaultIfEmpty(0).Max() + 1;
      return anr;
    }

    public void DeleteAll(int makey, Session session = null)
    {
      session = session ?? XpoDefault.Session;
      // Deletes the whole collection from Data, so every child of that employee is removed within
      // the same session.
      session.Delete(this.Data(makey,session));
    }

    public override void MdoToModel(sal_mitarbeiterkinder mdo, MitKinderModel model)
    {
      model.az = mdo.az;
      model.az_bis = mdo.az_bis;
      model.az_von = mdo.az_von;     
      model.gebdatum = mdo.gebdatum;
      model.insertdate = mdo.insertdate;
      model.insertmachine = mdo.insertmachine.SecureTrim();
      model.insertuser = mdo.insertuser.SecureTrim();
      model.Id = mdo.key;
      model.kz = mdo.kz;
      model.kz_bis = mdo.kz_bis;
      model.name = mdo.name.SecureTrim();
      model.qst = mdo.qst;
      model.qst_von = mdo.qst_von;
      model.qst_bis = mdo.qst_bis;
      model.vorname = mdo.vorname.SecureTrim();
      model.Maennlich = mdo.Maennlich;
      model.Erwerbsunfaehig = mdo.Erwerbsunfaehig;
      model.Id = mdo.Id;
      model.differenzBetragKiZu = mdo.differenzBetragKiZu;
      model.differenzBetragAuZu = mdo.differenzBetragAuZu;
      model.SozVersNr = mdo.SozVersNr.SecureTrim();

      // A qst end without a start takes the birth date as the start; ModelToMdo applies the same
      // rule on the way back.
      if (model.qst_bis.HasValue && !model.qst_von.HasValue) {
        model.qst_von = mdo.gebdatum;
      }

      model.fk_mitarbeiter = mdo.key.fk_mitarbeiter.key_mitarbeiter;
    }

    // ==============================================================
    // ModelToMdo
    // ==============================================================
    public override void ModelToMdo(Session session, MitKinderModel model, sal_mitarbeiterkinder mdo)
    {

      mdo.az = model.az;
      mdo.az_bis = model.az_bis;
      mdo.az_von = model.az_von; 
      mdo.gebdatum = model.gebdatum;
      // Insert date and user are stamped from the current time and the logged-in user on every
      // mapping, not copied from the model; insertmachine also receives the login name.
      mdo.insertdate = DateTime.Now;
      mdo.insertmachine = SessionManager.Current.LoggedInUser.Loginname;
      mdo.insertuser = SessionManager.Current.LoggedInUser.Loginname;
      // The key is rebuilt with the employee from this session only when the model names an
      // employee and a positive kindnr; otherwise the existing mdo.key is kept and only its kindnr
      // is overwritten.
      if (model.Id.fk_mitarbeiter != null && model.Id.kindnr > 0)
      {
        var makey = session.GetObjectByKey<sal_mitarbeiter>(model.Id.fk_mitarbeiter.key_mitarbeiter);
        mdo.key = new MitarbeiterkinderKey(makey, model.Id.kindnr);
      }
      mdo.key.kindnr = model.Id.kindnr;
      mdo.kz_bis = model.kz_bis;
      mdo.name = model.name;
      mdo.qst = model.qst;
      mdo.qst_von = model.qst_von;
      mdo.qst_bis = model.qst_bis;
      mdo.vorname = model.vorname;
      mdo.Maennlich = model.Maennlich;
      mdo.Erwerbsunfaehig = model.Erwerbsunfaehig;
      mdo.differenzBetragKiZu = model.differenzBetragKiZu;
      mdo.differenzBetragAuZu = model.differenzBetragAuZu;
      mdo.SozVersNr = model.SozVersNr;

      if (mdo.qst_bis.HasValue && !mdo.qst_von.HasValue)
      {
        mdo.qst_von = mdo.gebdatum;
      }

      mdo.kz = model.kz;
    }

    public List<MitKinderModel> DataModel(int makey)
    {
      using (var session = new Session())
      {
        // makey is an int, so the formatted criterion is a plain numeric comparison.
        var criteria = CriteriaOperator.Parse(string.Format("key.fk_mitarbeiter.key_mitarbeiter == {0}", makey));
        XPCollection<sal_mitarbeiterkinder> x = new XPCollection<sal_mitarbeiterkinder>(session);
        x.Criteria = criteria;
        x.Sorting.Add(new SortProperty("key.kindnr", DevExpress.Xpo.DB.SortingDirection.Ascending));
        // Models are built inside the using block because the session is disposed on return.
        return x.ToList().ConvertAll(kind => new MitKinderModel(kind));
      }
    }

    public XPCollection<sal_mitarbeiterkinder> Data(int makey, Session session = null)
    {
      session = session ?? XpoDefault.Session;

      XPCollection<sal_mitarbeiterkinder> x = new XPCollection<sal_mitarbeiterkinder>(session);
      var criteria = CriteriaOperator.Parse(string.Format("key.fk_mitarbeiter.key_mitarbeiter == {0}", makey));
      x.Criteria = criteria;
      x.Sorting.Add(new SortProperty("key.kindnr", DevExpress.Xpo.DB.SortingDirection.Ascending));
      // Removing an item from the returned collection deletes that object; Reload then fetches the
      // rows matching the criteria.
      x.DeleteObjectOnRemove = true;
      x.Reload();
      return x;
    }

    /// <summary>
    /// Default qst start for a child without qst_von: the birth date moved one month forward, then
    /// passed through FirstDayOfMonth.
    /// </summary>
    private static readonly Func<System.DateTime, System.DateTime> QstKinderVon = geburtsDatum => geburtsDatum.AddMonths(1).FirstDayOfMonth();

    public void Save(List<MitKinderModel> list, int perskey, Session session = null)
    {
      session = session ?? XpoDefault.Session;
      // Resolves the employee for perskey in the same session so the base Save links the children
      // to it.
      sal_mitarbeiter mitarbeiter = Mitarbeiter.DataClass(perskey, session);
      this.Save(session, list, mitarbeiter);
    }

    public static int AnzahlQstKinder(Session session, int mitarbeiterKey, DateTime at)
    {
      var kinder         = new XPCollection<sal_mitarbeiterkinder>(session);

      // The lambda filters the loaded collection in memory: employee key match, qst flag 1, and
      // the date within qst_von (or the derived default) to qst_bis.
      var anzahlQstKinder = kinder.Count(x => x.Id.fk_mitarbeiter.key_mitarbeiter == mitarbeiterKey && x.qst == 1 && at.InRange(x.qst_von ?? QstKinderVon(x.gebdatum), x.qst_bis));

      return anzahlQstKinder;
    }

    public static int AnzahlQstKinder(int mitarbeiterKey, DateTime at)
    {
      // Opens a dedicated session for the count and disposes it afterwards.
      using(var session = new Session())
      {
        return AnzahlQstKinder(session, mitarbeiterKey, at);
      }
    }
  }
}
