/*
 * Reads and writes per-employee sal_mitarbeiterauszahlung records through XPO sessions. The
 * records are keyed by the employee and an auszahlungsid. Methods that take an optional session
 * fall back to XpoDefault.Session when none is given. Reads build XPCollections with criteria on
 * the composite key, and several call Reload to fetch fresh data from the store. Data(int,
 * Session) turns records into MitarbeiterAuszahlungStruct values, and Save maps such structs back
 * onto records, creating a new record with the next free id when the given key has none.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Dao;
using StructureMap;

namespace MIVORIO.BIZ
{
    [Singleton]
    public class MitarbeiterAuszahlung
    {
        /// <summary>
        /// Filters on both parts of the composite key, so at most the one matching record is
        /// expected; returns null when nothing matches.
        /// </summary>
        public sal_mitarbeiterauszahlung GetAuszahlung(Session session, MitarbeiterMitAuszahlung auszahlung)
        {
            var list = new XPCollection<sal_mitarbeiterauszahlung>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_mitarbeiter.key_mitarbeiter == {auszahlung.KeyMitarbeiter}" +
                                                  " &&" +
                                                  $"key.auszahlungsid == {auszahlung.KeyAuszahlung}")
            };
            return list.FirstOrDefault();
        }

        /// <summary>
        /// Loads every record. Reload is called only when the default session is used; with a
        /// caller's session the collection is simply loaded when ToList enumerates it.
        /// </summary>
        public virtual List<sal_mitarbeiterauszahlung> BulkLoadAuszahlungen(Session session = null)
        {
            var isStandardSession = false;
            if (session == null)
            {
                session = XpoDefault.Session;
                isStandardSession = true;
            }

            var list = new XPCollection<sal_mitarbeiterauszahlung>(session);

            if (isStandardSession)
            {
                list.Reload();
            }

            return list.ToList();
        }

        /// <summary>
        /// Returns the records of employees who are in aktiveMitarbeiter but have no
        /// sal_jahrauszahlung row for payroll run currentLL. For example, if employees 1, 2 and 3
        /// are active and only 2 has a row for that run, the records of 1 and 3 are returned.
        /// </summary>
        public virtual List<sal_mitarbeiterauszahlung> GetNichtAufbereiteteAuszahlungen(
            int currentLL,
            List<sal_mitarbeiter> aktiveMitarbeiter,
            Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            // These employee keys are only used as an exclusion set, so a key that appears twice
            // does not change the result.
            var auszahlungenMakeys = new XPQuery<sal_jahrauszahlung>(session)
                                     .Distinct()
                                     .Where(j => j.fk_lohnlauf == currentLL)
                                     .Select(j => j.fk_mitarbeiter)
                                     .ToList();

            var aktiveMitarbeiterMakeys = aktiveMitarbeiter.Select(x => x.key_mitarbeiter).ToList();

            // Both conditions apply to the employee part of the composite key and are joined with
            // AND.
            var list = new XPCollection<sal_mitarbeiterauszahlung>(session)
            {
                Criteria = CriteriaOperator.And(new NotOperator(new InOperator(
                                                    "key.fk_mitarbeiter.key_mitarbeiter",
                                                    auszahlungenMakeys)),
                                                new InOperator(
                                                    "key.fk_mitarbeiter.key_mitarbeiter",
                                                    aktiveMitarbeiterMakeys))
            };
            list.Reload();
            return list.ToList();
        }

        /// <summary>
        /// Returns the active employees that have no record at all. It always reads from the
        /// default session, reloaded first. Because Except is a set operation, duplicates in
        /// aktiveMitarbeiter are also dropped.
        /// </summary>
        public virtual List<sal_mitarbeiter> GetMitarbeiterOhneDefinierteAuszahlung(List<sal_mitarbeiter> aktiveMitarbeiter)
        {
            var xpList = new XPCollection<sal_mitarbeiterauszahlung>(XpoDefault.Session);
            xpList.Reload();
            var bearbeiteteAuszahlungen = xpList.Select(x => x.key.fk_mitarbeiter).ToList();

            return aktiveMitarbeiter.Except(bearbeiteteAuszahlungen, new MitarbeiterComparer())
                                    .ToList();
        }

        /// <summary>
        /// Treats two employees as equal when their key_mitarbeiter matches, even if they are
        /// different object instances. Equals and GetHashCode use the same key, so the two stay
        /// consistent.
        /// </summary>
        internal class MitarbeiterComparer : IEqualityComparer<sal_mitarbeiter>
        {
            public bool Equals(sal_mitarbeiter x, sal_mitarbeiter y)
            {
                return x.key_mitarbeiter.Equals(y.key_mitarbeiter);
            }

            public int GetHashCode(sal_mitarbeiter obj)
            {
                return obj.key_mitarbeiter.GetHashCode();
            }
        }

        /// <summary>
        /// Returns all records in the given session with no filter and no Reload.
        /// </summary>
        public List<sal_mitarbeiterauszahlung> GetAlleAuszahlungen(Session session)
        {
            return new XPCollection<sal_mitarbeiterauszahlung>(session).ToList();
        }

        /// <summary>
        /// Returns one employee's records from the default session, reloaded and sorted by
        /// ascending prioritaet.
        /// </summary>
        public virtual List<sal_mitarbeiterauszahlung> GetAuszahlungen(int makey)
        {
            var retVal = new XPCollection<sal_mitarbeiterauszahlung>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_mitarbeiter.key_mitarbeiter == {makey}")
            };
            retVal.Sorting.Add(new SortProperty("prioritaet", DevExpress.Xpo.DB.SortingDirection.Ascending));

            retVal.Reload();
            return retVal.ToList();
        }

        /// <summary>
        /// Same filter and ordering as GetAuszahlungen, but the session can be chosen and the
        /// records are turned into structs.
        /// </summary>
        public List<MitarbeiterAuszahlungStruct> Data(int makey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var erg = new XPCollection<sal_mitarbeiterauszahlung>(session)
            {
                Criteria = CriteriaOperator.Parse($"key.fk_mitarbeiter.key_mitarbeiter == {makey}")
            };
            erg.Sorting.Add(new SortProperty("prioritaet", DevExpress.Xpo.DB.SortingDirection.Ascending));

            erg.DeleteObjectOnRemove = true;
            var list = erg.Cast<sal_mitarbeiterauszahlung>();
            // Referenced objects are reduced to their keys, and the ?. operators give null when a
            // reference is not set. Other fields are copied unchanged.
            var result = list.Select(i => new MitarbeiterAuszahlungStruct()
            {
                fk_mitarbeiter = i.key.fk_mitarbeiter.key_mitarbeiter,
                auszahlungsid = i.key.auszahlungsid,
                auszahlungsart = i.auszahlungsart,
                auszahlungstyp = i.auszahlungstyp,
                Beguenstigter = i.Beguenstigter,
                betrag = i.betrag,
                bisdatum = i.bisdatum,
                dta_art = i.dta_art,
                DTAText = i.DTAText,
                fixbetrag = i.fixbetrag,
                FK_Anrede = i.FK_Anrede?.key_anrede,
                fk_clearingnr = i.fk_clearingnr?.key_bank,
                fk_firmakontonr = i.fk_firmakontonr,
                fk_firmakontonrfirma = i.fk_firmakontonrfirma,
                FK_PlzOrtNr = i.FK_PlzOrtNr?.key_plzortnr,
                Gutschriftsanzeige = i.Gutschriftsanzeige,
                Iban = i.Iban,
                kontonr = i.kontonr,
                Name = i.Name,
                prioritaet = i.prioritaet,
                Strasse = i.Strasse,
                HouseNr = i.HouseNr,
                vondatum = i.vondatum,
                zielnation = i.zielnation,
                Zusatz = i.Zusatz
            })
                              .ToList();
            return result;
        }

        /// <summary>
        /// Looks up one record by employee and id in the default session; returns null when there
        /// is no record under that key.
        /// </summary>
        public static sal_mitarbeiterauszahlung Data(int makey, int auszid)
        {
            var key = new MitarbeiterauszahlungKey
            {
                fk_mitarbeiter = Mitarbeiter.DataClass(makey),
                auszahlungsid = auszid
            };

            return XpoDefault.Session.GetObjectByKey<sal_mitarbeiterauszahlung>(key);
        }

        /// <summary>
        /// Rebuilds the composite key from the struct's fields and deletes the matching record;
        /// nothing happens when none exists.
        /// </summary>
        public void Delete(MitarbeiterAuszahlungStruct l)
        {
            var key = new MitarbeiterauszahlungKey
            {
                fk_mitarbeiter = Mitarbeiter.DataClass(l.fk_mitarbeiter),
                auszahlungsid = l.auszahlungsid
            };

            var auszahlung = XpoDefault.Session.GetObjectByKey<sal_mitarbeiterauszahlung>(key);
            auszahlung?.Delete();
        }

        /// <summary>
        /// Wraps the single struct in a list and saves it through the default session.
        /// </summary>
        public void Save(MitarbeiterAuszahlungStruct l)
        {
            this.Save(new List<MitarbeiterAuszahlungStruct>() { l });
        }

        /// <summary>
        /// Looks up each struct's record by key and overwrites its fields, or creates a new record
        /// when none is found. All records are then saved together in one session.Save call.
        /// </summary>
        public void Save(List<MitarbeiterAuszahlungStruct> l, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var saveObjects = new List<sal_mitarbeiterauszahlung>(l.Count);

            var nextId = 0;

            foreach (var item in l)
            {
                var key = new MitarbeiterauszahlungKey
                {
                    fk_mitarbeiter = Mitarbeiter.DataClass(item.fk_mitarbeiter, session),
                    auszahlungsid = item.auszahlungsid
                };

                var auszahlung = session.GetObjectByKey<sal_mitarbeiterauszahlung>(key);
                // No record exists under the given key, so a new one is created and the incoming
                // auszahlungsid is not used for it. Each new record takes the lowest number that is
                // free for its employee, both in the store and among the records of this batch. For
                // example, if ids 1 and 2 exist, the new records get 3, then 4.
                if (auszahlung == null)
                {
                    {
                        // GetNextFreeIDNr only sees records already in the store. The loop below
                        // also skips ids given to unsaved records earlier in this batch.
                        nextId = this.GetNextFreeIDNr(key.fk_mitarbeiter, session);
                        while (saveObjects.Any(s => s.key.fk_mitarbeiter.key_mitarbeiter.Equals(key.fk_mitarbeiter.key_mitarbeiter)
                                                    && s.key.auszahlungsid == nextId)
                               || session.GetObjectByKey<sal_mitarbeiterauszahlung>(new MitarbeiterauszahlungKey
                               {
                                   fk_mitarbeiter = key.fk_mitarbeiter,
                                   auszahlungsid = nextId
                               }) != null)
                        {
                            nextId++;
                        }

                        // Only a new record gets the insert stamp: current time, machine name and
                        // the login of the logged-in user.
                        auszahlung = new sal_mitarbeiterauszahlung(session)
                        {
                            key =
                            {
                                auszahlungsid = nextId,
                                fk_mitarbeiter = key.fk_mitarbeiter
                            },
                            insertdate = System.DateTime.Now,
                            insertmachine = System.Environment.MachineName,
                            insertuser = SessionManager.Current.LoggedInUser.User.Login
                        };
                    }
                }

                // The following fields are set on both existing and new records, so a save
                // replaces every mapped value with the struct's value.
                auszahlung.auszahlungsart = item.auszahlungsart;
                auszahlung.auszahlungstyp = item.auszahlungstyp;
                auszahlung.Beguenstigter = item.Beguenstigter;
                auszahlung.betrag = item.betrag;
                auszahlung.bisdatum = item.bisdatum;
                auszahlung.dta_art = item.dta_art;
                auszahlung.DTAText = item.DTAText;
                auszahlung.fixbetrag = item.fixbetrag;
                // Referenced objects are resolved in the same session as the record being saved.
                auszahlung.FK_Anrede = session.GetObjectByKey<sal_anreden>(item.FK_Anrede);
                auszahlung.fk_clearingnr = Clearing.Data(item.fk_clearingnr, session);
                auszahlung.fk_firmakontonr = item.fk_firmakontonr;
                // The owning company always comes from the current session's Firma, not from the
                // struct.
                auszahlung.fk_firmakontonrfirma = SessionManager.Current.Firma;
                auszahlung.FK_PlzOrtNr = PLZOrt.Data(item.FK_PlzOrtNr, session);
                // fromdate and todate are both set to the current time on every save.
                auszahlung.fromdate = System.DateTime.Now;
                auszahlung.Gutschriftsanzeige = item.Gutschriftsanzeige;
                auszahlung.Iban = item.Iban;
                // Spaces are removed from the account number, and a blank value is stored as null.
                // For example, "12 34 5" becomes "12345".
                auszahlung.kontonr = !string.IsNullOrWhiteSpace(item.kontonr) ? item.kontonr.Replace(" ", string.Empty) : null;
                auszahlung.Name = item.Name;
                auszahlung.prioritaet = item.prioritaet;
                auszahlung.Strasse = item.Strasse;
                auszahlung.HouseNr = item.HouseNr;
                auszahlung.todate = System.DateTime.Now;
                auszahlung.vondatum = item.vondatum;
                auszahlung.zielnation = item.zielnation;
                auszahlung.Zusatz = item.Zusatz;
                saveObjects.Add(auszahlung);
            }

            // Saving happens only after the loop, which is why the id search has to check
            // saveObjects for ids not yet stored.
            session.Save(saveObjects);
        }

        /// <summary>
        /// Copies the old employee's records to target, keeping their auszahlungsid and priority.
        /// Only type, DTA kind, credit advice and the company account fields are copied; amounts,
        /// bank details, addresses and dates are not.
        /// </summary>
        public void CopyForMitarbeiter(int oldMitKey, sal_mitarbeiter target)
        {
            var items = this.GetAuszahlungen(oldMitKey);
            var newItems = new List<sal_mitarbeiterauszahlung>(items.Count);
            foreach (var item in items)
            {
                newItems.Add(new sal_mitarbeiterauszahlung
                {
                    key = new MitarbeiterauszahlungKey
                    {
                        fk_mitarbeiter = target,
                        auszahlungsid = item.key.auszahlungsid
                    },
                    prioritaet = item.prioritaet,
                    auszahlungstyp = item.auszahlungstyp,
                    dta_art = item.dta_art,
                    Gutschriftsanzeige = item.Gutschriftsanzeige,
                    fk_firmakontonr = item.fk_firmakontonr,
                    fk_firmakontonrfirma = item.fk_firmakontonrfirma
                });
            }

            // All copies are saved together through the default session.
            XpoDefault.Session.Save(newItems);
        }

        /// <summary>
        /// Returns all records that point to the given company account number.
        /// </summary>
        public List<sal_mitarbeiterauszahlung> GetAlleAuszahlungenMitFirmaKontoId(Session session, int firmaKontoId)
        {
            var list = new XPCollection<sal_mitarbeiterauszahlung>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_firmakontonr == {firmaKontoId}")
            };
            return list.ToList();
        }

        /// <summary>
        /// Probes ids 1, 2, 3 and so on until a key is not found, and returns that id. This gives
        /// the lowest gap, not the highest id plus one. For example, if ids 1 and 3 exist, it
        /// returns 2.
        /// </summary>
        private int GetNextFreeIDNr(sal_mitarbeiter sm, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var key = new MitarbeiterauszahlungKey
            {
                fk_mitarbeiter = sm
            };
            var idnr = 0;
            do
            {
                // Pre-increment makes the first id probed 1, so 0 is never returned.
                key.auszahlungsid = ++idnr;
            }
            while (session.GetObjectByKey<sal_mitarbeiterauszahlung>(key) != null);
            return idnr;
        }
    }
}
