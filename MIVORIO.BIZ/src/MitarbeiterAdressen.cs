/*
 * Reads, converts and rewrites employee address records through DevExpress XPO. Most readers
 * filter an XPCollection of sal_mitarbeiteradressen by employee key, then return the persistent
 * objects or copy them into MitarbeiterAdressenStruct values. Adresse falls back to
 * LohnblattAdresse, which in turn wraps LohnblattAddress. Methods with an optional Session use
 * XpoDefault.Session when none is passed. LohnblattAddress, Adresse, Data(int, int) and
 * Delete(MitarbeiterAdressenStruct) always use the default session. Save calls Delete(int,
 * Session) to clear an employee's rows before it renumbers and stores the given list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// The class has no instance fields, so the single shared instance keeps no state of its own
    /// between calls.
    /// </summary>
    [StructureMap.Singleton]
    public class MitarbeiterAdressen 
    {
        public List<sal_mitarbeiteradressen> GetAllAddresses(Session session)
        {
            XPCollection<sal_mitarbeiteradressen> listallAddress = new XPCollection<sal_mitarbeiteradressen>(session);
            // Enumerating the unfiltered collection loads the address rows of all employees.
            return listallAddress.ToList();
        }

        public virtual Dictionary<int, List<sal_mitarbeiteradressen>> BulkLoadAddressen(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            // Every address is loaded in one query and grouped in memory by employee key, so
            // callers can look up many employees without a query each. Employees without addresses
            // get no entry. Example: rows for employees 7, 7 and 9 give {7: two rows, 9: one row}.
            return new XPCollection<sal_mitarbeiteradressen>(session)
                .ToList()
                .GroupBy(x => x.key.fk_mitarbeiter.key_mitarbeiter)
                .ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// mitarbeiterList must not be null. The result is keyed by the employee object in each
        /// address's key. ToDictionary throws if one employee has two rows with lohnblattadresse
        /// set. Employees without such a row are absent from the result.
        /// </summary>
        public virtual Dictionary<sal_mitarbeiter, sal_mitarbeiteradressen> BulkLoadLohnblattAdresse(List<sal_mitarbeiter> mitarbeiterList, Session session = null)
        {
            XPCollection<sal_mitarbeiteradressen> adressenList = new XPCollection<sal_mitarbeiteradressen>(session ?? XpoDefault.Session);

            adressenList.Criteria = CriteriaOperator.And(
                new InOperator("key.fk_mitarbeiter", mitarbeiterList.ConvertAll(m => m.key_mitarbeiter)),
                CriteriaOperator.Parse("lohnblattadresse == 1"));

            // Reload discards anything already loaded, so the next enumeration runs the query with
            // the criteria set above.
            adressenList.Reload();
            return adressenList.ToDictionary(adresse => adresse.key.fk_mitarbeiter);
        }

        public List<sal_mitarbeiteradressen> GetAdressen(Session session, int mitarbeiterKey)
        {
            XPCollection<sal_mitarbeiteradressen> adressList = new XPCollection<sal_mitarbeiteradressen>(session);
            // No sorting is added here, unlike Data(int, Session), so rows come back in whatever
            // order the query returns them.
            adressList.Criteria = CriteriaOperator.Parse($"key.fk_mitarbeiter == {mitarbeiterKey}");
            return adressList.ToList();
        }

        public List<MitarbeiterAdressenStruct> Data(int key, Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;

            List<MitarbeiterAdressenStruct> adresslist = new List<MitarbeiterAdressenStruct>();
            XPCollection collection = new XPCollection(session, session.GetClassInfo(typeof(sal_mitarbeiteradressen)));
            CriteriaOperator criterion = CriteriaOperator.Parse(string.Format("key.fk_mitarbeiter == {0}", key));
            collection.Criteria = criterion;
            // The result follows sortorder ascending; rows stored with sortorder 2, 1, 3 come back
            // as 1, 2, 3.
            collection.Sorting.Add(new SortProperty("sortorder", DevExpress.Xpo.DB.SortingDirection.Ascending));
            foreach (sal_mitarbeiteradressen objAddress in collection)
            {
                // fk_plzort stays null when the address has no postal place. The employee key is
                // read through the employee reference inside the composite key.
                MitarbeiterAdressenStruct adress = new MitarbeiterAdressenStruct
                {
                    adressnr = objAddress.key.adressnr,
                    fk_adresstyp = objAddress.fk_adresstyp,
                    fk_plzort = objAddress.fk_plzort?.key_plzortnr,
                    fk_mitarbeiter = objAddress.key.fk_mitarbeiter.key_mitarbeiter,
                    lohnblattadresse = objAddress.lohnblattadresse,
                    qstadresse = objAddress.qstadresse,
                    sortorder = objAddress.sortorder,
                    strasse = objAddress.strasse,
                    houseNr = objAddress.HouseNr,
                    telefon1 = objAddress.telefon1,
                    telefon2 = objAddress.telefon2,
                    zusatzbezeichnung = objAddress.zusatzbezeichnung
                };
                adresslist.Add(adress);
            }
            return adresslist;
        }

        /// <summary>
        /// Returns the first row of the employee with lohnblattadresse set, or null when there is
        /// none.
        /// </summary>
        public virtual sal_mitarbeiteradressen LohnblattAddress(int mitarbeiterKey)
        {
            XPCollection<sal_mitarbeiteradressen> collection = new XPCollection<sal_mitarbeiteradressen>(DevExpress.Xpo.XpoDefault.Session);
            collection.Criteria = CriteriaOperator.Parse($"key.fk_mitarbeiter == {mitarbeiterKey} && lohnblattadresse == 1");
            collection.Reload();
            return collection.FirstOrDefault();
        }

        /// <summary>
        /// The same field copy as Data(int, Session), applied to the lohnblattadresse row; a null
        /// from LohnblattAddress is passed straight through.
        /// </summary>
        public virtual MitarbeiterAdressenStruct LohnblattAdresse(int key)
        {
            var address = LohnblattAddress(key);
            if (address == null)
            {
                return null;
            }

            return new MitarbeiterAdressenStruct
            {
                adressnr = address.key.adressnr,
                fk_adresstyp = address.fk_adresstyp,
                fk_plzort = address.fk_plzort?.key_plzortnr,
                fk_mitarbeiter = address.key.fk_mitarbeiter.key_mitarbeiter,
                lohnblattadresse = address.lohnblattadresse,
                qstadresse = address.qstadresse,
                sortorder = address.sortorder,
                strasse = address.strasse,
                houseNr = address.HouseNr,
                telefon1 = address.telefon1,
                telefon2 = address.telefon2,
                zusatzbezeichnung = address.zusatzbezeichnung
            };
        }

        public MitarbeiterAdressenStruct Adresse(int key, Commons.AdressTyp adressTyp)
        {
            XPCollection<sal_mitarbeiteradressen> mitarbeiterAdressen = new XPCollection<sal_mitarbeiteradressen>(XpoDefault.Session);
            mitarbeiterAdressen.Criteria = CriteriaOperator.And(
                                                            CriteriaOperator.Parse($"key.fk_mitarbeiter == {key}"),
                                                            CriteriaOperator.Parse($"fk_adresstyp == {(int)adressTyp}"));

            mitarbeiterAdressen.Reload();
            // This takes the first row of the requested type. When the employee has none, it falls
            // back to the lohnblattadresse row, so the result can have another type, or be null if
            // neither row exists.
            var address = mitarbeiterAdressen.FirstOrDefault();
            if (address == null)
            {
                return LohnblattAdresse(key);
            }

            return new MitarbeiterAdressenStruct
            {
                adressnr = address.key.adressnr,
                fk_adresstyp = address.fk_adresstyp,
                fk_plzort = address.fk_plzort?.key_plzortnr,
                fk_mitarbeiter = address.key.fk_mitarbeiter.key_mitarbeiter,
                lohnblattadresse = address.lohnblattadresse,
                qstadresse = address.qstadresse,
                sortorder = address.sortorder,
                strasse = address.strasse,
                houseNr = address.HouseNr,
                telefon1 = address.telefon1,
                telefon2 = address.telefon2,
                zusatzbezeichnung = address.zusatzbezeichnung
            };
        }

        /// <summary>
        /// Returns the persistent object for the composite key (employee, address number), or null
        /// when no row matches; the loop returns on the first element.
        /// </summary>
        public sal_mitarbeiteradressen Data(int key, int adrnr)
        {
            XPCollection collection = new XPCollection(DevExpress.Xpo.XpoDefault.Session, DevExpress.Xpo.XpoDefault.Session.GetClassInfo(typeof(sal_mitarbeiteradressen)));
            collection.Reload();
            CriteriaOperator criterion = CriteriaOperator.Parse(string.Format("key.fk_mitarbeiter == {0} && key.adressnr == {1}", key, adrnr));
            collection.Criteria = criterion;

            foreach (object objAddress in collection)
            {
                return (sal_mitarbeiteradressen)objAddress;
            }
            return null;
        }

        public void Delete(int perskey, Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;

            XPCollection collection = new XPCollection(session, session.GetClassInfo(typeof(sal_mitarbeiteradressen)));
            collection.Reload();
            collection.Criteria = CriteriaOperator.Parse(string.Format("key.fk_mitarbeiter == {0}", perskey));
            // Removes every address of the employee in the given session; Save relies on this so
            // that the stored rows are replaced by its list.
            session.Delete(collection);
        }

        public void Delete(MitarbeiterAdressenStruct l)
        {
            // The composite key is built from the struct's employee key and address number. Only
            // that one row is deleted, and a missing row is ignored.
            var key1 = new MitarbeiteradressenKey
            {
                fk_mitarbeiter = Mitarbeiter.DataClass(l.fk_mitarbeiter),
                adressnr = l.adressnr
            };
            var objAddress = XpoDefault.Session.GetObjectByKey<sal_mitarbeiteradressen>(key1);
            if (objAddress != null)
            {
                objAddress.Delete();
            }
        }

        /// <summary>
        /// Replaces the employee's addresses with the list. Existing rows are deleted first, then
        /// items are numbered 1..n in list order; three items get adressnr 1, 2 and 3, whatever
        /// they held before. Each item's fk_mitarbeiter and adressnr are written back, so the
        /// caller's structs match the stored keys.
        /// </summary>
        public void Save(List<MitarbeiterAdressenStruct> l, int persKey, Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;
            Delete(persKey, session);
            int i = 0;
            foreach (var item in l)
            {
                item.adressnr = ++i;
                // An item with a positive employee key keeps that key. A key of zero or below
                // falls back to persKey, so entries without an owner attach to the employee being
                // saved.
                var mitarbeiter = (item.fk_mitarbeiter > 0 ? Mitarbeiter.DataClass(item.fk_mitarbeiter, session) : Mitarbeiter.DataClass(persKey, session));

                var objectKey = new MitarbeiteradressenKey
                {
                    fk_mitarbeiter = mitarbeiter,
                    adressnr = item.adressnr
                };

                var objAddress = session.GetObjectByKey<sal_mitarbeiteradressen>(objectKey);

                // When no row exists for the key, a new object is created and both parts of its
                // composite key are filled in.
                if (objAddress == null)
                {
                    objAddress = new sal_mitarbeiteradressen(session);
                    objAddress.key.adressnr = item.adressnr;
                    objAddress.key.fk_mitarbeiter = objectKey.fk_mitarbeiter;
                }

                objAddress.fk_adresstyp = item.fk_adresstyp;
                objAddress.fk_plzort = PLZOrt.Data(item.fk_plzort, null);
                objAddress.lohnblattadresse = item.lohnblattadresse;
                objAddress.qstadresse = item.qstadresse;
                objAddress.sortorder = item.sortorder;
                objAddress.strasse = item.strasse;
                objAddress.HouseNr = item.houseNr;
                objAddress.telefon1 = item.telefon1;
                objAddress.telefon2 = item.telefon2;
                objAddress.zusatzbezeichnung = item.zusatzbezeichnung;

                // The insert fields are set on every save, whether the row is new or existing,
                // from the local clock, the machine name and the logged-in user.
                // SessionManager.Current.LoggedInUser must be set.
                objAddress.insertdate = DateTime.Now;
                objAddress.insertmachine = System.Environment.MachineName;
                objAddress.insertuser = SessionManager.Current.LoggedInUser.Loginname;

                session.Save(objAddress);

                item.fk_mitarbeiter = objectKey.fk_mitarbeiter.key_mitarbeiter;
                item.adressnr = objectKey.adressnr;
            }
        }
    }
}
