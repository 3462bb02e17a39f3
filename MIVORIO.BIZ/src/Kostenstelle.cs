/*
 * Reads and maintains cost-center records (sal_kostenstellen) of payroll runs through DevExpress
 * XPO, keyed by a composite of run (key.fk_lohnlauf) and cost-center key (key.key_kst). Most
 * lookups also filter by the company in SessionManager.Current.Firma; some take a caller's
 * session, others fall back to XpoDefault.Session. Copy reads a run with DataList, clears the
 * target run with the private Delete and saves copies under the target run. CheckData uses Anzahl
 * and GetUniqueKey to seed a placeholder record when a run is empty. KstComparer reduces model
 * lists to one entry per kstnr.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Commons;
using Commons.API.i18n;
namespace MIVORIO.BIZ
{
    public class Kostenstelle : Basis
    {
        /// <summary>
        /// Returns true when the current run (Lohnlauf.AktuellerKey) holds at least one cost center
        /// with endstufe above zero; no company filter is applied, and the private session is
        /// disposed on return.
        /// </summary>
        public bool HasCostCenters()
        {
            using (Session session = new Session())
            {
                XPCollection<sal_kostenstellen> costCenters = new XPCollection<sal_kostenstellen>(session);
                costCenters.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse("endstufe > 0"),
                    new InOperator("key.fk_lohnlauf", new[] { Lohnlauf.AktuellerKey })
                );
                return costCenters.Any();
            }
        }

        /// <summary>
        /// Gathers end-level cost centers of every run whose abrechnungsdatum lies between from and
        /// to, then keeps one model per kstnr. For example, if the January and February runs both
        /// contain "100", only the first "100" met in the list survives Distinct.
        /// </summary>
        public List<KostenstelleModel> GetCostCentersBetween(DateTime from, DateTime to)
        {
            using (Session session = new Session())
            {
                XPCollection<sal_firmaLohnlaeufe> pays = new XPCollection<sal_firmaLohnlaeufe>(session);
                pays.Criteria = new BetweenOperator(
                    "abrechnungsdatum", from, to
                );

                // Both collections share the same session, so the run ids read from pays feed the
                // InOperator before costCenters is evaluated.
                XPCollection<sal_kostenstellen> costCenters = new XPCollection<sal_kostenstellen>(session);
                costCenters.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse("endstufe > 0"),
                    new InOperator("key.fk_lohnlauf", pays.Select(x => x.Id).ToList())
                );
                // An empty match returns a fresh empty list rather than running the conversion.
                if (!costCenters.Any()) return new List<KostenstelleModel>();
                return costCenters.ToList()
                    .ConvertAll(x => new KostenstelleModel(x))
                    .Distinct(new KstComparer()).ToList();
            }
        }
        /// <summary>
        /// Matches the trimmed kstnr against kuerzel, which is passed as a query parameter, within
        /// one run and the current company; returns null when nothing matches.
        /// </summary>
        public sal_kostenstellen GetByKuerzel(Session session, int lohnlauf, string kuerzel)
        {
            XPCollection<sal_kostenstellen> costCenters = new XPCollection<sal_kostenstellen>(session);
            costCenters.Criteria = CriteriaOperator.Parse("key.fk_lohnlauf == " + lohnlauf + " "
                                                        + "AND FK_Firma.key_firma == " + SessionManager.Current.Firma + " "
                                                        + "AND Trim(kstnr) == ?", kuerzel);
            return costCenters.FirstOrDefault();
        }
        /// <summary>
        /// An unknown key is a no-op; only an existing object is deleted through the caller's
        /// session.
        /// </summary>
        public void Delete(Session session, KstKey key)
        {
            var item = session.GetObjectByKey<sal_kostenstellen>(key);
            if (item != null)
            {
                item.Delete();
            }
        }

        /// <summary>
        /// Loads every cost center of the run for the current company into a list, using the
        /// caller's session.
        /// </summary>
        public List<sal_kostenstellen> Data(Session session, int lohnlauf)
        {
            XPCollection<sal_kostenstellen> kst = new XPCollection<sal_kostenstellen>(session);
            kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1}", lohnlauf, SessionManager.Current.Firma));
            return kst.ToList<sal_kostenstellen>();
        }
        /// <summary>
        /// Returns a live collection instead of a list; with bNurEndstufen the criteria are
        /// replaced by the same filter plus endstufe != 0.
        /// </summary>
        public XPCollection<sal_kostenstellen> Data(int lohnlauf, bool bNurEndstufen = false, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            XPCollection<sal_kostenstellen> kst = new XPCollection<sal_kostenstellen>(session);
            kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1}", lohnlauf, SessionManager.Current.Firma));

            if (bNurEndstufen)
            {
                kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1} && endstufe != 0", lohnlauf, SessionManager.Current.Firma));
            }



            // With this flag, removing an item from the returned collection deletes the underlying
            // object, not just the entry.
            kst.DeleteObjectOnRemove = true;
            return kst;
        }

        /// <summary>
        /// Reload forces the query to run now, so the list reflects the database at call time.
        /// </summary>
        public static List<sal_kostenstellen> DataList(int lohnlauf, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            XPCollection<sal_kostenstellen> kst = new XPCollection<sal_kostenstellen>(session);

            kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1}", lohnlauf, SessionManager.Current.Firma));
            kst.Reload();
            return kst.ToList<sal_kostenstellen>();
        }

        /// <summary>
        /// Copies all cost centers of sourceLL for the current company into zielLL, keeping each
        /// key_kst; the source is read before the target is cleared.
        /// </summary>
        public static void Copy(int sourceLL, int zielLL)
        {
            var data = DataList(sourceLL, null);
            // Target run is cleared first so copied keys reuse key_kst values without colliding;
            // this delete is limited to the current company.
            Delete(zielLL);

            foreach (sal_kostenstellen k in data)
            {
                // GenericConverter copies the fields of k into a new object; the key parts are
                // then set so the copy belongs to zielLL under the same key_kst.
                sal_kostenstellen newK = BizHelper.GenericConverter<sal_kostenstellen, sal_kostenstellen>.Convert(k, new sal_kostenstellen());
                newK.key.fk_lohnlauf = zielLL;
                newK.key.key_kst = k.key.key_kst;
                newK.Save();
            }
        }

        /// <summary>
        /// Seeds a run that has no cost centers with one record named Resources.Kostenstelle_neu, a
        /// fresh key and fk_parent 0.
        /// </summary>
        public void CheckData(int lohnlauf)
        {
            if (Anzahl(lohnlauf) == 0)
            {
                sal_kostenstellen kst = new sal_kostenstellen();
                kst.key.key_kst = GetUniqueKey();
                kst.key.fk_lohnlauf = lohnlauf;
                // The company is loaded through the new record's own session so the reference
                // belongs to the same session as the record.
                kst.FK_Firma = kst.Session.GetObjectByKey<sal_firma>(SessionManager.Current.Firma);
                kst.fk_parent = 0;
                kst.kstnr = Resources.Kostenstelle_neu;
                // From, to and insert dates all receive the same timestamp.
                kst.todate = kst.insertdate = kst.fromdate = System.DateTime.Now;
                kst.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                kst.insertmachine = System.Environment.MachineName;

                kst.Save();
            }
        }

        /// <summary>
        /// Loads all cost centers of the run for the current company and deletes them in one call
        /// on the default session.
        /// </summary>
        private static void Delete(int lohnlauf)
        {
            XPCollection kst = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_kostenstellen)));
            kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1}", lohnlauf, SessionManager.Current.Firma));
            kst.Reload();

            XpoDefault.Session.Delete(kst);
        }

        /// <summary>
        /// Reload makes Count reflect the database rather than a previously loaded state.
        /// </summary>
        private int Anzahl(int lohnlauf)
        {
            XPCollection kst = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_kostenstellen)));
            kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1}", lohnlauf, SessionManager.Current.Firma));
            kst.Reload();
            return kst.Count;
        }

        /// <summary>
        /// A null key returns null without querying; otherwise the first record matching run,
        /// company and key, or null.
        /// </summary>
        public sal_kostenstellen ByKey(int lohnlauf, int? key, Session session)
        {
            if (!key.HasValue)
            {
                return null;
            }
            XPCollection<sal_kostenstellen> crit = new XPCollection<sal_kostenstellen>(session);


            crit.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1} && key.key_kst == {2}", lohnlauf, SessionManager.Current.Firma, key));
            crit.Reload();

            return crit.Cast<sal_kostenstellen>().FirstOrDefault();
        }

        /// <summary>
        /// Returns null while the default session is saving objects or when key is null, so no
        /// query runs during a save.
        /// </summary>
        public static sal_kostenstellen Data(int lohnlauf, int? key)
        {
            if (XpoDefault.Session.IsObjectsSaving || !key.HasValue)
            {
                return null;
            }
            XPCollection kst = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_kostenstellen)));
            kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1} && key.key_kst == {2}", lohnlauf, SessionManager.Current.Firma, key));
            kst.Reload();

            return kst.Cast<sal_kostenstellen>().FirstOrDefault();
        }

        /// <summary>
        /// Compares kstnr exactly, without trimming, unlike GetByKuerzel; returns the first
        /// matching key_kst, or -1 for a null or empty code or no match.
        /// </summary>
        public static int KstKey(string kstnr, int lohnlauf)
        {

            if (string.IsNullOrEmpty(kstnr))
            {
                return -1;
            }
            IQueryable<sal_kostenstellen> iquery = new XPQuery<sal_kostenstellen>(XpoDefault.Session);
            foreach (sal_kostenstellen p in iquery.Where(p => p.kstnr == kstnr && p.FK_Firma.key_firma == SessionManager.Current.Firma && p.key.fk_lohnlauf == lohnlauf))
            {
                return p.key.key_kst;
            }
            return -1;
        }


        /// <summary>
        /// Yields an empty string when Data finds no record for the key.
        /// </summary>
        public static string Kuerzel(int? key, int lohnlauf)
        {
            sal_kostenstellen k = Data(lohnlauf, key);
            if (k != null) return k.kstnr;
            return string.Empty;
        }

        /// <summary>
        /// Formats as "code, label" with the code trimmed, e.g. kstnr "100 " gives "100, " followed
        /// by the label; "-" when no record is found.
        /// </summary>
        public static string KuerzelBezeichnung(int? key, int lohnlauf)
        {
            var k = Data(lohnlauf, key);
            if (k != null) return k.kstnr.SecureTrim() + ", " + I18nUtils.GetBezeichnung(k);
            return "-";
        }

        /// <summary>
        /// Reports whether kuerzel is used within the run and company by a record whose key differs
        /// from key.
        /// </summary>
        public static bool CheckHatDuplicateKuerzel(int lohnlauf, string kuerzel, int key)
        {
            XPCollection kst = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_kostenstellen)));
            kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1} &&  Trim(kstnr) == ?", lohnlauf, SessionManager.Current.Firma), kuerzel);
            kst.Reload();
            // When no record carries the code at all, there is nothing to compare.
            if (kst.Count == 0)
            {
                return false;
            }

            // Second pass looks for the same code under any other key: a code held only by the record
            // being edited is not a duplicate.
            kst = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_kostenstellen)));
            kst.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND FK_Firma.key_firma == {1} AND Trim(kstnr) == ? AND key.key_kst != {2}", lohnlauf, SessionManager.Current.Firma, key), kuerzel);

            // The query here is never reloaded, so Count reflects whatever the collection loads on
            // first access; returns true when another key holds the code.
            return kst.Count > 0;
        }

        /// <summary>
        /// Takes a key from DBHelper.GetUNIQUEKey; only when it reports -1 does it fall back to the
        /// highest key_kst of the current run and standard company plus one, e.g. a maximum of 41
        /// yields 42. The session argument is used only in that fallback.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            int key = -1;

            key = DBHelper.GetUNIQUEKey("sal_kostenstellen", null);

            if (key == -1)
            {
                var hk = new XPQuery<sal_kostenstellen>(session).Where(l => l.key.fk_lohnlauf == Lohnlauf.AktuellerKey && l.FK_Firma == Firma.StandardFirmaData()).Max(t => t.key.key_kst);
                // The fallback throws instead of returning a key when the maximum comes back null.
                if (hk == null) throw new Exception("ERROR by GetUniqueKey() sal_kostenstellen");
                key = hk + 1;
            }
            return key;
        }

        /// <summary>
        /// Treats two models as equal when they have the same runtime type and kstnr, so Distinct
        /// keeps one model per code.
        /// </summary>
        private class KstComparer : IEqualityComparer<KostenstelleModel>
        {
            public bool Equals(KostenstelleModel x, KostenstelleModel y)
            {
                //Check whether the objects are the same object. 
                if (ReferenceEquals(x, y)) return true;

                //Check whether any of the compared objects is null.
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;

                //Check whether the types and the kstnr values are equal.
                if (x.GetType() != y.GetType()) return false;
                return x.kstnr == y.kstnr;
            }

            /// <summary>
            /// Hashes only kstnr to stay consistent with Equals; models with a null kstnr all hash
            /// to 0 and compare equal to each other.
            /// </summary>
            public int GetHashCode(KostenstelleModel obj)
            {
                //Check whether the kstnr is null
                if (obj.kstnr == null) return 0;

                //Get hash code for the kstnr field if it is not null.
                return obj.kstnr.GetHashCode();
            }
        }
    }
}
