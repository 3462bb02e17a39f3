/*
 * Reads, creates, copies and deletes cost-center view rows (sal_kstsichtweisen) through XPO, keyed
 * by a payroll run and a key_kst number. Most queries are built as CriteriaOperator strings with
 * the run, the session's company and a view kind (sichtweise, from the Sichten enum) interpolated.
 * Rows are created by Neu and CheckData with a key from GetUniqueKey. That key comes from DBHelper
 * first and otherwise from the current maximum plus one. Copy deletes before it saves, while
 * CopyFrom only builds unsaved copies and leaves saving to the caller. SichtKey resolves a code to
 * its key, which lets Update locate the row it changes.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Data access for cost-center views (sal_kstsichtweisen). Most queries are scoped to a payroll
    /// run and to the company of the current session; the kind-4 delete and the key generator
    /// are scoped differently.
    /// </summary>
    public class KstSichten : Basis
    {
        /// <summary>
        /// GetObjectByKey yields null when no row has this key, so the null-conditional makes
        /// deleting a missing row a no-op.
        /// </summary>
        public void Delete(Session session, KstKey key)
        {
            session.GetObjectByKey<sal_kstsichtweisen>(key)?.Delete();
        }

        /// <summary>
        /// This overload is fixed to kind 3 and queries the given session instead of the default
        /// one; ToList enumerates the collection, which loads it.
        /// </summary>
        public List<sal_kstsichtweisen> Data(Session session, int lohnlauf)
        {
            XPCollection<sal_kstsichtweisen> x = new XPCollection<sal_kstsichtweisen>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma} && sichtweise == 3")
            };
            return x.ToList();
        }

        /// <summary>
        /// The returned collection stays live: DeleteObjectOnRemove is set, so removing an item
        /// from it marks that row for deletion instead of only dropping it from the list. When
        /// nurAktive is true, it also requires endstufe == 1.
        /// </summary>
        public XPCollection<sal_kstsichtweisen> Data(int lohnlauf, Sichten sicht, bool nurAktive = false, Session session = null)
        {
            session ??= XpoDefault.Session;
            XPCollection<sal_kstsichtweisen> x = new XPCollection<sal_kstsichtweisen>(session)
            {
                Criteria = CriteriaOperator.Parse(nurAktive
                    ? $"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma} && sichtweise == {(int)sicht} && endstufe == 1"
                    : $"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma} && sichtweise == {(int)sicht}"),
                DeleteObjectOnRemove = true
            };
            // Reload makes the collection read the database now, instead of on first access.
            x.Reload();

            return x;
        }

        /// <summary>
        /// This query has no kind filter, so it returns rows of every kind for the run and company.
        /// </summary>
        public static List<sal_kstsichtweisen> DataList(int lohnlauf)
        {
            XPCollection<sal_kstsichtweisen> x = new XPCollection<sal_kstsichtweisen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma}")
            };
            x.Reload();

            return x.ToList();
        }

        public static void Copy(int sourceLL, int zielLL)
        {
            // The source rows are loaded before either delete runs, so the list is fixed before
            // the target is cleared.
            List<sal_kstsichtweisen> dataList = DataList(sourceLL);
            // This removes kind-4 rows with no run or company filter, not only those of the target
            // run.
            Delete4Sicht();
            // Clears the current company's rows of the target run, so the saved copies cannot
            // collide with its existing keys.
            Delete(zielLL);
            foreach (sal_kstsichtweisen sichtweisen in dataList)
            {
                // The converter fills a fresh object from the source row. The key and kind are
                // then set explicitly below.
                sal_kstsichtweisen n = BizHelper.GenericConverter<sal_kstsichtweisen, sal_kstsichtweisen>.Convert(sichtweisen,
                    new sal_kstsichtweisen());
                n.key.fk_lohnlauf = zielLL;
                // key_kst is carried over, so each copy keeps the same number in the target run as
                // in the source run.
                n.key.key_kst = sichtweisen.key.key_kst;
                // Every copy is stored as kind 3, whatever kind its source row had.
                n.sichtweise = 3;
                n.Save();
            }
        }

        /// <summary>
        /// Deletes the current company's rows of that run.
        /// </summary>
        public static void Delete(int lohnlauf)
        {
            // This matches the DataList filter, so it covers all kinds for that run and company.
            XPCollection<sal_kstsichtweisen> kstsichtweisens = new XPCollection<sal_kstsichtweisen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma}")
            };
            kstsichtweisens.Reload();
            // Session.Delete on a collection marks each loaded row as deleted.
            XpoDefault.Session.Delete(kstsichtweisens);
        }

        public static void Delete4Sicht()
        {
            // The filter checks only sichtweise, so rows of every run and every company are
            // affected.
            XPCollection<sal_kstsichtweisen> kstsichtweisens = new XPCollection<sal_kstsichtweisen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse("sichtweise == 4 ")
            };
            kstsichtweisens.Reload();
            XpoDefault.Session.Delete(kstsichtweisens);
        }


        /// <summary>
        /// Returns false when no row of this kind in the run and company has the trimmed code.
        /// Otherwise it returns true when a row with another key carries it. For example, if the
        /// code exists only on key 7, checking key 7 gives false and checking key 9 gives true.
        /// </summary>
        public static bool CheckHatDuplicateKuerzel(int lohnlauf, string kuerzel, int key, Sichten sicht)
        {
            XPCollection<sal_kstsichtweisen> x = new XPCollection<sal_kstsichtweisen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma} &&  Trim(kstnr) == ? && sichtweise == {(int)sicht}", kuerzel)
            };
            x.Reload();

            if (x.Count == 0)
                return false;

            // This repeats the first filter and adds key.key_kst != key. The criteria parser
            // accepts both AND and &&.
            x = new XPCollection<sal_kstsichtweisen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} AND FK_Firma.key_firma == {SessionManager.Current.Firma} AND Trim(kstnr) == ? AND key.key_kst != {key}  && sichtweise == {(int)sicht}", kuerzel)
            };
            x.Reload();

            return x.Count > 0;
        }

        /// <summary>
        /// Creates and saves a top-level active view (endstufe 1, no parent) for the current
        /// company. The key comes from GetUniqueKey.
        /// </summary>
        public static sal_kstsichtweisen Neu(int lohnlauf, string Code, int TopalID, Guid TopalGUID, string Name, string Bemerk, DateTime StartDatum, DateTime EndDatum, Sichten sicht)
        {
            sal_kstsichtweisen x = new sal_kstsichtweisen();
            // Neu is static, but GetUniqueKey is an instance override, so a throwaway instance is
            // created to call it.
            KstSichten k = new KstSichten();
            x.key.key_kst = k.GetUniqueKey();
            x.key.fk_lohnlauf = lohnlauf;
            x.kstnr = Code;
            x.sichtweise = (int)sicht;
            x.TopalGUID = TopalGUID;
            x.TopalID = TopalID;
            x.bemerkungen = Bemerk;
            x.SetBezeichnung(Name);
            x.Enddatum = EndDatum;
            x.Startdatum = StartDatum;
            x.endstufe = 1;
            // The company is loaded through the new object's own session, so the reference and the
            // row share one session.
            x.FK_Firma = x.Session.GetObjectByKey<sal_firma>(SessionManager.Current.Firma);
            x.fk_parent = null;
            // The chained assignment gives todate, insertdate and fromdate the same instant.
            x.todate = x.insertdate = x.fromdate = DateTime.Now;
            x.insertuser = SessionManager.Current.LoggedInUser.Loginname;
            x.insertmachine = Environment.MachineName;
            x.Save();

            return x;
        }

        public static sal_kstsichtweisen Update(int lohnlauf, string Code, int TopalID, Guid TopalGUID, string Name, string Bemerk, DateTime StartDatum, DateTime EndDatum, Sichten sicht)
        {
            // SichtKey returns -1 for an empty code or for a code it cannot find, and both cases
            // stop here.
            int key = SichtKey(Code);
            if (key == -1)
                return null;

            // The static Data(int, int?) overload returns the first row of the run and company
            // with that key_kst, or null.
            sal_kstsichtweisen sr = Data(lohnlauf, key);
            if (sr == null)
                return null;

            // Only the Topal identifiers, remarks, name and dates are written. The code, kind and
            // key are left as they were.
            sr.TopalGUID = TopalGUID;
            sr.TopalID = TopalID;
            sr.bemerkungen = Bemerk;
            sr.SetBezeichnung(Name);
            sr.Enddatum = EndDatum;
            sr.Startdatum = StartDatum;
            sr.Save();

            return null;
        }

        /// <summary>
        /// The lookup is limited to the session's company and to the run in Lohnlauf.AktuellerKey.
        /// </summary>
        public static int SichtKey(string sichtnr)
        {
            string sv = sichtnr;
            if (string.IsNullOrEmpty(sv))
                return -1;

            // The loop returns from its first pass, so it yields the key of the first matching
            // row, or falls through to -1 when nothing matches.
            foreach (sal_kstsichtweisen sichtweisen in DevExpress.Xpo.XpoDefault.Session.Query<sal_kstsichtweisen>().Where(p => p.kstnr == sv && p.FK_Firma.key_firma == SessionManager.Current.Firma && p.key.fk_lohnlauf == Lohnlauf.AktuellerKey))
                return sichtweisen.key.key_kst;

            return -1;
        }

        /// <summary>
        /// This seeds a single placeholder row when the run and company have no row of this kind.
        /// When at least one exists, nothing is written.
        /// </summary>
        public void CheckData(int lohnlauf, Sichten sicht)
        {
            if (Anzahl(lohnlauf, sicht) != 0)
                return;
            sal_kstsichtweisen sichtweisen = new sal_kstsichtweisen();
            sichtweisen.key.key_kst = GetUniqueKey();
            sichtweisen.key.fk_lohnlauf = lohnlauf;
            sichtweisen.FK_Firma = sichtweisen.Session.GetObjectByKey<sal_firma>(SessionManager.Current.Firma);
            // The placeholder gets fk_parent 0, whereas Neu stores null.
            sichtweisen.fk_parent = 0;
            sichtweisen.sichtweise = (int)sicht;
            // The code is taken from a localized resource string.
            sichtweisen.kstnr = Resources.KstSichten_neu;
            sichtweisen.todate = sichtweisen.insertdate = sichtweisen.fromdate = DateTime.Now;
            sichtweisen.insertuser = SessionManager.Current.LoggedInUser.Loginname;
            sichtweisen.insertmachine = Environment.MachineName;
            sichtweisen.Save();
        }

        public int Anzahl(int lohnlauf, Sichten sicht)
        {
            XPCollection<sal_kstsichtweisen> x = new XPCollection<sal_kstsichtweisen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma} && sichtweise == {(int)sicht}")
            };
            x.Reload();

            return x.Count;
        }

        /// <summary>
        /// The key is interpolated directly into the criteria. The first match is returned, or null
        /// when there is none.
        /// </summary>
        public static sal_kstsichtweisen Data(int lohnlauf, int? key)
        {
            XPCollection<sal_kstsichtweisen> x = new XPCollection<sal_kstsichtweisen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma} &&   key.key_kst == {key}")
            };
            x.Reload();

            return x.FirstOrDefault();
        }

        public sal_kstsichtweisen ByKey(int lohnlauf, int? key, Session session)
        {
            // A missing key returns null without running a query.
            if (!key.HasValue)
                return null;

            // Unlike the static Data overload, this one queries the given session and does not
            // call Reload. FirstOrDefault triggers the load instead.
            XPCollection<sal_kstsichtweisen> x = new XPCollection<sal_kstsichtweisen>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && FK_Firma.key_firma == {SessionManager.Current.Firma} &&   key.key_kst == {key}")
            };

            return x.FirstOrDefault();
        }

        public override int GetUniqueKey(Session session = null)
        {
            session ??= XpoDefault.Session;
            int k = -1;
            // A result of -1 from DBHelper means no key was issued, and only then does the
            // query-based fallback run.
            k = DBHelper.GetUNIQUEKey("sal_kstsichtweisen");
            if (k != -1)
                return k;
            // The fallback takes the highest key_kst for Lohnlauf.AktuellerKey and
            // Firma.StandardFirmaData(), not for SessionManager.Current.Firma. Casting to int?
            // makes Max return null when there are no rows.
            int? max = session.Query<sal_kstsichtweisen>().Where(l => l.key.fk_lohnlauf == Lohnlauf.AktuellerKey && l.FK_Firma == Firma.StandardFirmaData()).Max(t => (int?)t.key.key_kst);

            // For example, a maximum of 41 gives 42. With no rows, null + 1 stays null, and the
            // exception below is thrown.
            int? max1 = max + 1;
            if (!max1.HasValue)
                throw new Exception("ERROR by GetUniqueKey() sal_kstsichtweisen");
            k = max1.Value;

            return k;
        }

        /// <summary>
        /// This maps each source row to an unsaved copy for newLL and does not write anything
        /// itself. The caller decides what to save.
        /// </summary>
        public Dictionary<sal_kstsichtweisen, sal_kstsichtweisen> CopyFrom(sal_firmaLohnlaeufe ll, sal_firmaLohnlaeufe newLL)
        {
            List<sal_kstsichtweisen> data = DataList(ll.key_Lohnlauf);
            // One timestamp is taken once, so every copy gets the same insertdate.
            DateTime d = DateTime.Now;

            Dictionary<sal_kstsichtweisen, sal_kstsichtweisen> taeDictionary = new Dictionary<sal_kstsichtweisen, sal_kstsichtweisen>(data.Count);
            foreach (sal_kstsichtweisen sichtweisen in data)
            {
                // Each copy keeps its source's key_kst and fk_parent and changes only the run in
                // the key. Adding the same source row twice would throw, but DataList returns each
                // row once.
                taeDictionary.Add(sichtweisen, new sal_kstsichtweisen()
                {
                    key = new KstKey()
                    {
                        fk_lohnlauf = newLL.key_Lohnlauf,
                        key_kst = sichtweisen.key.key_kst
                    },
                    TopalGUID = sichtweisen.TopalGUID,
                    TopalID = sichtweisen.TopalID,
                    bezeichnung0 = sichtweisen.bezeichnung0,
                    bezeichnung1 = sichtweisen.bezeichnung1,
                    bezeichnung2 = sichtweisen.bezeichnung2,
                    bezeichnung3 = sichtweisen.bezeichnung3,
                    endstufe = sichtweisen.endstufe,
                    fk_parent = sichtweisen.fk_parent,
                    fromdate = sichtweisen.fromdate,
                    insertdate = d,
                    insertmachine = null,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname,
                    todate = sichtweisen.todate,
                    Enddatum = sichtweisen.Enddatum,
                    FK_Firma = sichtweisen.FK_Firma,
                    Startdatum = sichtweisen.Startdatum,
                    bemerkungen = sichtweisen.bemerkungen,
                    kstnr = sichtweisen.kstnr,
                    sichtweise = sichtweisen.sichtweise
                });
            }

            return taeDictionary;
        }
    }
}
