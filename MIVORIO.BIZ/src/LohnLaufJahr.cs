/*
 * Finds, lists, creates and deletes yearly sal_firmaLohnlaufjahr records through XPO sessions,
 * matching a year against the string field jahr in four-digit form. The GetOrCreate overloads try
 * Get first and fall back to NeuesJahr, which fills a new record with a key from GetUniqueKey, the
 * standard firma, a two-digit kuerzel and translated labels. The static Data overloads look
 * records up by primary key, and Delete uses them.
 */
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using System;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class LohnLaufJahr : Basis
    {
        public static void Delete(int key)
        {
            // A null key or a key with no matching row yields null, so nothing is deleted.
            Data(key)?.Delete();
        }

        public static sal_firmaLohnlaufjahr AktuelleLLJahr()
        {
            XPCollection<sal_firmaLohnlaufjahr> xPCollection = new XPCollection<sal_firmaLohnlaufjahr>(DevExpress.Xpo.XpoDefault.Session);
            // Reload rereads the table so the in-memory filter below sees current database rows.
            xPCollection.Reload();
            // Filters all loaded rows in memory against the four-digit year of
            // Lohnlauf.Abrechnungsdatum and returns null when no year matches.
            return xPCollection.ToList().FirstOrDefault(x => x.jahr == Lohnlauf.Abrechnungsdatum.ToString("yyyy"));
        }

        public XPCollection<sal_firmaLohnlaufjahr> Data()
        {
            XPCollection<sal_firmaLohnlaufjahr> xPCollection = new XPCollection<sal_firmaLohnlaufjahr>(DevExpress.Xpo.XpoDefault.Session);
            xPCollection.Sorting.Add(new SortProperty("jahr", DevExpress.Xpo.DB.SortingDirection.Ascending));
            // Removing an object from the returned collection also deletes it.
            xPCollection.DeleteObjectOnRemove = true;
            xPCollection.Reload();
            return xPCollection;
        }

        public int MaxKey()
        {
            return Lohnlauf.AktuellerJahrKey;
        }

        public sal_firmaLohnlaufjahr Get(Session session, int year)
        {
            XPCollection<sal_firmaLohnlaufjahr> xPCollection = new XPCollection<sal_firmaLohnlaufjahr>(session);
            // The year goes in quoted because jahr is a string, so 2024 gives the criteria jahr ==
            // '2024'.
            xPCollection.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse(string.Format("jahr == '{0}' ", year));
            return xPCollection.FirstOrDefault();
        }

        public sal_firmaLohnlaufjahr GetFromJahr(int jahr) => Get(XpoDefault.Session, jahr);

        public sal_firmaLohnlaufjahr GetOrCreate(Session session, int year)
        {
            // A created record lives only in the given session; this method does not save it.
            return Get(session, year) ?? NeuesJahr(session, new DateTime(year, 1, 1));
        }

        public sal_firmaLohnlaufjahr Get(Session session, DateTime date)
        {
            XPCollection<sal_firmaLohnlaufjahr> xPCollection = new XPCollection<sal_firmaLohnlaufjahr>(session);
            // Only date.Year is used, so any date in the same year finds the same record.
            xPCollection.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse(string.Format("jahr == '{0}' ", date.Year));
            return xPCollection.FirstOrDefault();
        }

        public sal_firmaLohnlaufjahr GetOrCreate(Session session, DateTime date)
        {
            return Get(session, date) ?? NeuesJahr(session, date);
        }

        private sal_firmaLohnlaufjahr NeuesJahr(Session session, DateTime date)
        {
            // kuerzel keeps the last two digits, so 2024 % 100 gives "24" and 2005 gives 5,
            // formatted as "05". Bezeichnung0 to 3 hold the translated label plus the year in
            // German, English, French and Italian.
            return new sal_firmaLohnlaufjahr(session)
            {
                key_jahr = GetUniqueKey(session),
                jahr = date.Year.ToString(),
                fk_firma = Firma.StandardFirmaData(session),
                kuerzel = (date.Year % 100).ToString("00"),
                fixiert = 0,
                Bezeichnung0 = Utils.Translate("LohnLaufJahr_NeuesJahr_Verarbeitungsjahr_", typeof(Properties.Resources), Language.de) + date.Year.ToString(),
                Bezeichnung1 = Utils.Translate("LohnLaufJahr_NeuesJahr_Verarbeitungsjahr_", typeof(Properties.Resources), Language.en) + date.Year.ToString(),
                Bezeichnung2 = Utils.Translate("LohnLaufJahr_NeuesJahr_Verarbeitungsjahr_", typeof(Properties.Resources), Language.fr) + date.Year.ToString(),
                Bezeichnung3 = Utils.Translate("LohnLaufJahr_NeuesJahr_Verarbeitungsjahr_", typeof(Properties.Resources), Language.it) + date.Year.ToString(),
            };
        }

        #region data

        public static sal_firmaLohnlaufjahr Data(int? key)
        {
            return Data(DevExpress.Xpo.XpoDefault.Session, key);
        }

        public static sal_firmaLohnlaufjahr Data(Session session, int? key)
        {
            // A null key returns null without touching the session.
            return key is null ? null : session.GetObjectByKey<sal_firmaLohnlaufjahr>(key);
        }

        public override int GetUniqueKey(Session session = null)
        {
            session ??= DevExpress.Xpo.XpoDefault.Session;

            int key = -1;
            // DBHelper is asked first. A result of -1 means it supplied no key, and the key is
            // then one past the largest key_jahr, so a maximum of 17 gives 18.
            key = DBHelper.GetUNIQUEKey(nameof(sal_firmaLohnlaufjahr));
            if (key == -1)
            {
                var x = (int?)new XPQuery<sal_firmaLohnlaufjahr>(session).Max(t => t.key_jahr);
                // If the maximum comes back null there is no base to count from, so an exception
                // is thrown instead of inventing a first key.
                if (x is null)
                {
                    throw new Exception("ERROR by GetUniqueKey()");
                }

                key = (int)x + 1;
            }

            return key;
        }
        #endregion
    }
}
