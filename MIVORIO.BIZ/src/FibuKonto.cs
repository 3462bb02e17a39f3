/*
 * Manages the general-ledger accounts (sal_fibukonto) that belong to a payroll run, each
 * identified by a composite key of account key and run key and usually also filtered by the
 * current session's firm. Lookups either go through the shared XpoDefault.Session, whose objects
 * stay attached and can be changed and saved, or through short-lived sessions that are disposed
 * before returning, which is why those methods hand back plain FibuKontoStruct values or booleans.
 * Writes run either per object through Save on the default session or as a whole batch inside one
 * separate transaction for the standard chart import. The three private parallel arrays at the end
 * feed that import: the same index gives an account's name, number and currency id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Each public method is a self-contained operation, and the instance methods keep no state of
    /// their own besides the three read-only arrays used by the chart import.
    /// </summary>
    public class FibuKonto : Basis
    {
        /// <summary>
        /// Prüft ob im Lohnlauf bereits Konten erfasst sind
        /// </summary>
        /// <param name="ll">Key des Lohnlaufes</param>
        /// <returns>true wenn vorhanden</returns>
        public bool HasKonto(int ll)
        {
            // The filter covers the run key only, not the firm, so accounts of any firm in the run
            // count.
            using (Session xd = new Session())
            {
                XPCollection<sal_fibukonto> stamm = new XPCollection<sal_fibukonto>(xd);
                stamm.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf =  {0}", ll));
                // Any() stops at the first match, so the answer needs no more than one loaded row.
                return stamm.Any();
            }
        }

        public List<FibuKontoStruct> GetAccountsBetween(DateTime from, DateTime to)
        {
            // The runs and accounts are both loaded through this one session, so everything is
            // released when the using block ends and only detached FibuKontoStruct copies are
            // returned.
            using (Session xd = new Session())
            {
                XPCollection<sal_firmaLohnlaeufe> ll = new XPCollection<sal_firmaLohnlaeufe>(xd);
                // BetweenOperator includes both ends, so runs whose settlement date equals from or
                // to are included.
                ll.Criteria = new BetweenOperator("abrechnungsdatum", from, to);
                XPCollection<sal_fibukonto> f = new XPCollection<sal_fibukonto>(xd);
                // The run ids are loaded into memory first and then passed as an IN list;
                // key_konto must be above zero, so an account row with key 0 never appears in the
                // result.
                f.Criteria = CriteriaOperator.And(new InOperator("key.fk_lohnlauf", ll.Select(x => x.Id).ToList()),
                    CriteriaOperator.Parse("key.key_konto > 0"));

                if (f.IsNullOrEmpty())
                    return new List<FibuKontoStruct>();

                // The same account key in several runs appears only once, because KontoComparer
                // compares by key_konto alone; Distinct keeps the first instance it meets.
                // Example: runs 7 and 8 both holding key 3 give a single entry for key 3.
                return f.ToList().ConvertAll(x => new FibuKontoStruct(x)).Distinct(new KontoComparer()).ToList();
            }
        }

        public sal_fibukonto ByPK(int keyKonto, int llKey)
        {
            // Uses the shared default session, so the returned object stays attached to it and can
            // be changed and saved.
            return ByPK(XpoDefault.Session, keyKonto, llKey);
        }

        /// <summary>
        /// Geben den Konto mit der Keys
        /// </summary>
        public sal_fibukonto ByPK(Session session, int keyKonto, int llKey)
        {
            // The key is built with the account key first and the run key second, the same order
            // Exists and Data(int, int) use.
            var key = new FibuKontoKey(keyKonto, llKey);
            return session.GetObjectByKey<sal_fibukonto>(key);
        }

        public void ImportStandardKontoplan(int lohnlauf)
        {
            // All new accounts are saved in one separate transaction; any exception is rethrown
            // wrapped in ManagedException, so the import either saves everything or nothing.
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                // STD_KONTEN_NR sets the loop length and the index i is also used on
                // STD_KONTEN_BEZ and STD_KONTEN_WAEHR, so those two arrays must be at least as
                // long and kept in the same order.
                var sta = new List<sal_fibukonto>(STD_KONTEN_NR.Length);
                // Keys are handed out as key, key+1, key+2 and so on. Example: a unique key of 13
                // and the first three entries give accounts 13, 14 and 15.
                int key = GetUniqueKey(session, lohnlauf);
                // The mapping is read once before the loop, so every account resolves its currency
                // from the same dictionary.
                Dictionary<int, sal_waehrungen> _ws = Waehrung.Mappings(session);
                for (int i = 0; i < STD_KONTEN_NR.Length; i++)
                {
                    sal_waehrungen _w;
                    // A currency id with no entry in the mapping falls back to the entry under key
                    // 0, so that entry must exist or the indexer throws.
                    if (!_ws.TryGetValue(STD_KONTEN_WAEHR[i], out _w))
                        _w = _ws[0];
                    // Every imported account is marked as end level (endstufe 1), with kstaktiv,
                    // s3aktiv and s4aktiv all switched off.
                    sta.Add(
                        new sal_fibukonto(session)
                        {
                            key = new FibuKontoKey(key + i, lohnlauf),
                            bezeichnung0 = STD_KONTEN_BEZ[i],
                            fibukontonr = STD_KONTEN_NR[i].ToString(),
                            fk_waehrung = _w,
                            fk_firma = Firma.StandardFirmaData(session),
                            endstufe = 1,
                            kstaktiv = 0,
                            s3aktiv = 0,
                            s4aktiv = 0
                        });
                }

                // Nothing is saved before this point, so a failure while building the list leaves
                // the database untouched.
                session.Save(sta);
            }, ex => throw new ManagedException(ex), false);
        }

        /// <summary>
        /// Daten suchen nach einem Lohnlauf
        /// </summary>
        /// <param name="lohnlauf">Key Lohnlaufes</param>
        public XPCollection<sal_fibukonto> Data(int lohnlauf, Session session = null)
        {
            // Without a session the default session is used, so the returned objects stay attached
            // to it.
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            XPCollection<sal_fibukonto> kosten = new XPCollection<sal_fibukonto>(session);
            // The filter covers the run and also the current session's firm, unlike HasKonto and
            // the static Delete, which check the run only.
            kosten.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND fk_firma == {1}", lohnlauf, SessionManager.Current.Firma));
            // With this flag, removing an item from the returned collection also deletes that
            // account when the session is saved.
            kosten.DeleteObjectOnRemove = true;
            // Reload forces a fresh read, so the collection reflects the current database and not
            // a cached state.
            kosten.Reload();
            return kosten;
        }

        public static List<sal_fibukonto> DataList2(int lohnlauf)
        {
            // The untyped XPCollection is built from sal_fibukonto's class info and then cast, so
            // the result is a plain list detached from the collection.
            var k = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_fibukonto)));
            k.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND fk_firma == {1}", lohnlauf, SessionManager.Current.Firma));
            k.Reload();

            return k.Cast<sal_fibukonto>().ToList();
        }

        public static void Copy(int sourceLL, int zielLL)
        {
            // The source accounts are read before the target run is cleared, so copying a run onto
            // itself would delete the rows that were just read.
            var t = DataList2(sourceLL);
            // Every existing account of the target run is removed first, for all firms, so the
            // target afterwards holds only the copies.
            Delete(zielLL);

            foreach (var item in t)
            {
                // GenericConverter moves the field values into a fresh object; the key is set by
                // hand below because the copy must point to the target run.
                var q = BizHelper.GenericConverter<sal_fibukonto, sal_fibukonto>.Convert(item, new sal_fibukonto());
                q.key.fk_lohnlauf = zielLL;
                // The account key is kept, so the same key_konto identifies the matching account
                // in both runs.
                q.key.key_konto = item.key.key_konto;
                q.Save();
            }
        }

        /// <summary>
        /// Überprüft, ob der Konto bereits im Lohnlauf erfasst wurde
        /// </summary>
        /// <param name="key">Key des Kontos</param>
        /// <param name="lohnlauf">Key des Lohnlaufes</param>
        /// <returns>Gibt 'true', falls der Konto erfasst wurde, ansonsten wird 'false' zurückgegeben</returns>
        public static bool Exists(int lohnlauf, int key)
        {
            var k = new FibuKontoKey(key, lohnlauf);
            // A separate session is used and disposed right away, so the lookup does not depend on
            // objects held in the default session.
            using (var s = new Session())
            {
                object c = s.GetObjectByKey<sal_fibukonto>(k);
                return (c != null);
            }
        }

        /// <summary>
        /// Daten über einen Konto ermitteln
        /// </summary>
        /// <param name="lohnlauf">Key Lohnlaufes</param>
        /// <param name="key">Schlüssel des Kontos .key_konto</param>
        public static sal_fibukonto Data(int lohnlauf, int key)
        {
            // When no default session exists the method returns null instead of throwing, so
            // callers such as Kuerzel then fall back to an empty string.
            if (XpoDefault.Session == null)
                return null;
            var k = new FibuKontoKey(key, lohnlauf);
            // GetObjectByKey returns null when no account has this key, and the object stays
            // attached to the default session.
            return XpoDefault.Session.GetObjectByKey<sal_fibukonto>(k);
        }

        /// <summary>
        /// Kürzel zu einem Konto liefern
        /// </summary>
        /// <param name="key">Schlüssel des Kontos .key_konto</param>
        /// <param name="lohnlauf">Key Lohnlaufes</param>
        public static string Kuerzel(int key, int lohnlauf)
        {
            var sta = Data(lohnlauf, key);
            if (sta == null)
                return string.Empty;

            // The trimmed account number is returned, and null becomes an empty string.
            return Extensions.SecureTrim(sta.fibukontonr) ?? "";
        }

        /// <summary>
        /// Kürzel und Bezeichnung zu einem Konto liefern
        /// </summary>
        /// <param name="key">Schlüssel des Kontos .key_konto</param>
        /// <param name="lohnlauf">Key Lohnlaufes</param>
        public static string KuerzelBezeichnung(int key, int lohnlauf)
        {
            var sta = Data(lohnlauf, key);
            if (sta == null)
                return String.Empty;

            // Gives "number, name". Example: account 1000 named Kasse gives "1000, Kasse".
            return Extensions.SecureTrim(sta.fibukontonr) + ", " + I18nUtils.GetBezeichnung(sta);
        }

        public static int FibuKontoKey(string kontonr, int lohnlauf)
        {
            // A null or empty number returns -1 without running a query, the same value used when
            // nothing is found.
            if (string.IsNullOrEmpty(kontonr))
                return -1;

            var k = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_fibukonto)));
            // The stored number is trimmed before comparing, so "1000 " in the database matches
            // "1000"; the given value itself is not trimmed. It is passed as a parameter and not
            // formatted into the criteria text.
            k.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND fk_firma == {1} AND Trim(fibukontonr) == ?", lohnlauf, SessionManager.Current.Firma), kontonr);
            k.Reload();

            // The loop returns on its first element, so with several matches the first one loaded
            // wins; no match leaves the loop and returns -1.
            foreach (sal_fibukonto d in k)
            {
                return d.key.key_konto;
            }

            return -1;
        }

        public static bool KstAktiv(int key, int lohnlauf)
        {
            var d = Data(lohnlauf, key);
            // A missing account counts as not active; otherwise Convert.ToBoolean treats any
            // non-zero kstaktiv as active.
            return d != null && Convert.ToBoolean(d.kstaktiv);
        }

        /// <summary>
        /// Sucht die FibuKonten im angegebenen Lohnlauf
        /// </summary>
        public List<FibuKontoStruct> Data(Session session, int lohnlauf)
        {
            // Loads through the attached collection overload and turns every account into a
            // FibuKontoStruct.
            return Data(lohnlauf, session).ToList().ConvertAll(l => new FibuKontoStruct(l));
        }

        public List<FibuKontoStruct> DataList(int lohnlauf, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            // The list always starts with a pseudo entry of key 0 whose four language names hold
            // the same "all accounts" resource text, so pickers can offer "all" ahead of the real
            // accounts.
            var ret = new List<FibuKontoStruct> { new FibuKontoStruct { key_konto = 0, Bezeichnung0 = Resources.FibuKonto_DataList_Alle_Fibukonten, Bezeichnung1 = Resources.FibuKonto_DataList_Alle_Fibukonten, Bezeichnung2 = Resources.FibuKonto_DataList_Alle_Fibukonten, Bezeichnung3 = Resources.FibuKonto_DataList_Alle_Fibukonten } };
            ret.AddRange(Data(lohnlauf, session).ToList().ConvertAll(l => new FibuKontoStruct(l)));
            return ret;
        }

        public static FibuKontoStruct Data(int lohnlauf, string kontonr)
        {
            using (var session = new Session())
            {
                // The session is disposed on return, so only a FibuKontoStruct copy leaves the
                // method and never the attached object.
                var k = new XPCollection<sal_fibukonto>(session);
                // A null number is searched as an empty string, and the stored number is trimmed
                // before comparing.
                k.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND fk_firma == {1} AND Trim(fibukontonr) == ?", lohnlauf, SessionManager.Current.Firma), kontonr ?? string.Empty);
                var fibukonto = k.FirstOrDefault();
                return fibukonto == null ? null : new FibuKontoStruct(fibukonto);
            }
        }

        public static bool CheckHatDuplicateKontoNr(int lohnlauf, string kontonr, int key)
        {
            using (var session = new Session())
            {
                // The collection reads through the local session but takes its class info from the
                // default session, so a default session must exist.
                var k = new XPCollection(session, XpoDefault.Session.GetClassInfo(typeof(sal_fibukonto)));
                k.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND fk_firma == {1} AND Trim(fibukontonr) == ?", lohnlauf, SessionManager.Current.Firma), kontonr ?? string.Empty);

                // With no account carrying this number in the run and firm, there is no duplicate.
                if (k.Count == 0)
                    return false;

                var k2 = new XPCollection(session, XpoDefault.Session.GetClassInfo(typeof(sal_fibukonto)));
                // The second query checks whether the account with the given key is itself one of
                // those carrying the number.
                k2.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND fk_firma == {1} AND Trim(fibukontonr) == ? AND key.key_konto == {2}", lohnlauf, SessionManager.Current.Firma, key), kontonr ?? string.Empty);

                // The result is true only when the number is used in the run and firm and the
                // account with the given key is not one of those using it, as when a new or
                // different account would take a number that is already taken.
                if (k2.Count == 1)
                    return false;
                return true;
            }
        }

        public void Delete(int lohnlauf, int key)
        {
            using (Session session = new Session())
            {
                XPCollection k = new XPCollection(session, XpoDefault.Session.GetClassInfo(typeof(sal_fibukonto)));
                // At most the one account with this key in the run and current firm matches, and
                // the local session deletes it directly.
                k.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND fk_firma == {1} AND key.key_konto == {2}", lohnlauf, SessionManager.Current.Firma, key));
                session.Delete(k);
            }
        }

        /// <summary>
        /// Löschen der Konten innerhalb eines Lohnlaufes
        /// </summary>
        /// <param name="lohnlauf">Key Lohnlaufes</param>
        public static void Delete(int lohnlauf)
        {
            using (var session = new Session())
            {
                var k = new XPCollection(session, XpoDefault.Session.GetClassInfo(typeof(sal_fibukonto)));
                // The filter has no firm condition, so every account of the run is removed for all
                // firms.
                k.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0}", lohnlauf));
                session.Delete(k);
            }
        }

        /// <summary>
        /// Copies the editable fields from the struct onto an existing or new object and returns
        /// that same object; the key, firm and insert fields are left alone.
        /// </summary>
        private sal_fibukonto CopyBIZtoDAL(FibuKontoStruct stru, sal_fibukonto fibu)
        {
            fibu.bemerkung = stru.bemerkung;
            // The four names are cut to 50 characters and the number below to 20, so longer input
            // is shortened rather than rejected.
            fibu.bezeichnung0 = Helper.Left(stru.Bezeichnung0, 50);
            fibu.bezeichnung1 = Helper.Left(stru.Bezeichnung1, 50);
            fibu.bezeichnung2 = Helper.Left(stru.Bezeichnung2, 50);
            fibu.bezeichnung3 = Helper.Left(stru.Bezeichnung3, 50);
            fibu.endstufe = stru.endstufe;
            fibu.fibukontonr = Helper.Left(stru.fibukontonr, 20);
            // The struct carries only the currency id, so the currency object is resolved here
            // through Waehrung.
            fibu.fk_waehrung = Waehrung.Data(stru.fk_waehrung);
            fibu.kontoart = stru.kontoart;
            fibu.kontotyp = stru.kontotyp;
            fibu.kstaktiv = stru.kstaktiv;
            fibu.s3aktiv = stru.s3aktiv;
            fibu.s4aktiv = stru.s4aktiv;
            fibu.TopalGUID = stru.TopalGUID;
            fibu.TopalID = stru.TopalID;

            return fibu;
        }

        public void Save(int lohnlauf, FibuKontoStruct s)
        {
            // The lookup uses the default session, so the account that is found is saved on that
            // session as well.
            var k = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_fibukonto)));
            k.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} AND fk_firma == {1} AND key.key_konto == {2}", lohnlauf, SessionManager.Current.Firma, s.key_konto));
            k.Reload();

            // No account with this key in the run and firm means a new one is created; otherwise
            // the one that was found is updated in place.
            if (k.Count == 0)
            {
                var fibu = new sal_fibukonto();
                CopyBIZtoDAL(s, fibu);

                fibu.fibukontonr = Helper.Left(fibu.fibukontonr, 20);
                fibu.bezeichnung0 = Helper.Left(fibu.bezeichnung0, 50);
                fibu.bezeichnung1 = Helper.Left(fibu.bezeichnung1, 50);
                fibu.bezeichnung2 = Helper.Left(fibu.bezeichnung2, 50);
                fibu.bezeichnung3 = Helper.Left(fibu.bezeichnung3, 50);
                // A new account always gets the standard firm, even though the lookup above
                // filtered by the current session's firm.
                fibu.fk_firma = Firma.StandardFirmaData();
                // The key comes from the parameters and the struct, so the caller chooses
                // key_konto; GetUniqueKey can supply a free value.
                fibu.key.fk_lohnlauf = lohnlauf;
                fibu.key.key_konto = s.key_konto;
                fibu.Save();
            }
            else
            {
                // Every match is overwritten with the same values and saved.
                foreach (sal_fibukonto current in k)
                {
                    CopyBIZtoDAL(s, current);
                    current.Save();
                }
            }
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // The next key is taken from the current run.
            return GetUniqueKey(session, Lohnlauf.AktuellerKey);
        }

        private int GetUniqueKey(Session session, int lohnlauf)
        {
            // The next key is the highest key_konto of the given run and the standard firm plus
            // one, or 1 when there is none. Example: existing keys 1 to 12 give 13.
            return new XPQuery<sal_fibukonto>(session).Where(l => l.key.fk_lohnlauf == lohnlauf && l.fk_firma.key_firma == Firma.StandardFirmaData().key_firma).Select(t => t.key.key_konto).ToList().DefaultIfEmpty(0).Max() + 1;
        }

        public Dictionary<sal_fibukonto, sal_fibukonto> CopyFrom(sal_firmaLohnlaeufe ll, sal_firmaLohnlaeufe newLL)
        {
            // One timestamp is taken before the loop, so all copies share the same insert date.
            var insertdate = DateTime.Now;
            // Resolves to the collection overload, so only accounts of the current firm on the
            // default session are copied.
            var fibus = Data(ll.key_Lohnlauf);
            // Maps each source account to its copy so callers can redirect references from old to
            // new accounts; nothing is saved here.
            var map = new Dictionary<sal_fibukonto, sal_fibukonto>(fibus.Count);
            foreach (var i in fibus)
            {
                // A duplicate source object would make Add throw, but a collection does not hold
                // the same object twice.
                map.Add(i, new sal_fibukonto()
                {
                    key = new FibuKontoKey() { fk_lohnlauf = newLL.key_Lohnlauf, key_konto = i.key.key_konto },
                    TopalGUID = i.TopalGUID,
                    TopalID = i.TopalID,
                    bemerkung = i.bemerkung,
                    bezeichnung0 = i.bezeichnung0,
                    bezeichnung1 = i.bezeichnung1,
                    bezeichnung2 = i.bezeichnung2,
                    bezeichnung3 = i.bezeichnung3,
                    endstufe = i.endstufe,
                    fibukontonr = i.fibukontonr,
                    fk_firma = i.fk_firma,
                    fk_parent = i.fk_parent,
                    fk_waehrung = i.fk_waehrung,
                    fromdate = i.fromdate,
                    insertdate = insertdate,
                    insertmachine = null,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname,
                    kontoart = i.kontoart,
                    kontotyp = i.kontotyp,
                    kstaktiv = i.kstaktiv,
                    s3aktiv = i.s3aktiv,
                    s4aktiv = i.s4aktiv,
                    todate = i.todate
                });
            }

            return map;
        }

        /// <summary>
        /// Bezeichnung zu einem Konto ermitteln
        /// </summary>
        /// <param name="key">Schlüssel des Kontos .key_konto</param>
        /// <param name="lohnlauf">Key Lohnlaufes</param>
        public static string Bezeichnung(int key, int lohnlauf)
        {
            // Data returns null for an unknown key or a missing default session, and that null is
            // passed on to GetBezeichnung unchanged.
            return I18nUtils.GetBezeichnung(Data(lohnlauf, key));
        }

        /// <summary>
        /// Account names for the standard chart, in the same order as STD_KONTEN_NR; they are
        /// stored as given and only fill bezeichnung0.
        /// </summary>
        private readonly string[] STD_KONTEN_BEZ = {
            "Kasse",
            "KK,Credit,Suisse",
            "Lohndurchlaufkonto",
            "Geschuldete,BVG/PK",
            "Geschuldete,AHV,lV,EO,ALV",
            "Geschuldete,FAK",
            "Geschuldete,UVG",
            "Geschuldete,KTG",
            "Geschuldete,QST",
            "Löhne",
            "Erfolgsbeteiligungen",
            "Leistungen,von,Sozialversicherungen",
            "13.,Monatslohn",
            "AHV,IV,EO,ALV",
            "Kinder-,und,Ausbildungszulagen,etc.",
            "BVG",
            "Unfallversicherung",
            "KTG",
            "Quellensteuer",
            "Aus-,und,Weiterbildung",
            "Reisespesen",
            "Verpflegungsspesen",
            "Übernachtungsspesen",
            "Pauschalspesen",
            "Sonstiger,Personalaufwand",
            "Provisionen",
            "Darlehensforderung",
            "Rückstellung,13.,Monatslohn",
            "Kasse,EURO",
            "Portokasse",
            "Postcheck",
            "KK,UBS",
            "KK,UBS,Euro",
            "KK,CS,GBP",
            "UBS,USD",
            "Wertschriften",
            "Unklare,Beträge",
            "Debitoren",
            "Debitoren,Euro",
            "Debitoren,USD",
            "Debitoren,GBP",
            "Delkredere",
            "Darlehen,an,Mitarbeiter",
            "Vorsteuer,auf,Materialaufwand,und,Dienstleistunge",
            "Vorsteuer,auf,Investitionen,und,übrigem,Betriebsau",
            "Verrechnungssteuer",
            "Vorauszahlungen,an,Lieferanten",
            "Vorräte,Rohstoffe",
            "Vorräte,Fertigteile",
            "Vorräte,Hilfsmaterial",
            "Angefangene,Arbeiten",
            "Transitorische,Aktiven",
            "Beteiligungen",
            "Maschinen,und,Apparate",
            "Werkstatteinrichtungen",
            "Büromobiliar",
            "Büromaschinen,EDV-Anlagen",
            "Software",
            "Fahrzeuge",
            "Werkzeuge,und,Geräte",
            "WEB-Site",
            "Nicht,einbez.,Aktienkapital",
            "Kreditoren,CHF",
            "Kreditoren,Ausland,USD",
            "Kreditoren,Ausland,GBP",
            "Kreditoren,Ausland,EURO",
            "Anzahlungen,von,Kunden",
            "Geschuldete,Mehrwertsteuer",
            "BVG,AXA,Winterthur",
            "Transitorische,Passiven",
            "Darlehen",
            "Hypothek",
            "Verbindlichkeiten,gegenüber,Dritten",
            "Rückstellung,Garantiearbeiten",
            "Rückstellung,Personalvorsorge",
            "Aktienkapital",
            "Gesetzliche,Kapitalreserven",
            "Gesetzliche,Gewinnreserve",
            "Freiwillige,Gewinnreserve",
            "Gewinnvortrag/Verlustvortrag",
            "Verkauf,Edelsteine",
            "Verkauf,Armschmuck",
            "Verkauf,Fingerringe",
            "Verkauf,Piercings",
            "Verkauf,Ohrschmuck",
            "Verkauf,Halsschmuck",
            "Verkauf,Armbanduhren",
            "Verkauf,Tischuhren",
            "Verkauf,Wanduhren",
            "Ertrag,aus,Reparaturen",
            "Ertrag,aus,Revisionen",
            "Ertrag,aus,Veredelung",
            "Ertrag,aus,Kursen",
            "Ertrag,aus,diversen,Dienstleistungen",
            "Beratung",
            "Ertrag,aus,Reparaturen",
            "Ertrag,aus,Revisionen",
            "Ertrag,aus,Veredelung",
            "Eigenverbrauch,Mitarbeiter",
            "Skonti",
            "Rabatte,und,Preisnachlässe",
            "Verluste,aus,Forderungen",
            "Kursdifferenzen",
            "Frachten,Porti",
            "Bestandesänd.,nicht fak. Dienstleistungen",
            "Einkauf,Edelsteine",
            "Einkauf,Armschmuck",
            "Einkauf,Fingerringe",
            "Einkauf,Piercings",
            "Einkauf,Ohrschmuck",
            "Einkauf,Halsschmuck",
            "Einkauf,Armbanduhren",
            "Einkauf,Tischuhren",
            "Einkauf,Reparaturen",
            "Einkauf,Revisionen",
            "Einkauf,Veredelung",
            "Spesen,an,Dritte",
            "Übriger,Materialaufwand",
            "Eingangsporti",
            "Einfuhrzölle",
            "Transport,Versicherung",
            "Bestandesänderungen,Handelswaren",
            "Skonti",
            "Rabatte,und,Preisnachlässe",
            "Kursdifferenzen",
            "Verwaltungshonorare,und,Tantiemen",
            "Zusatzvorsorge",
            "Personalbeschaffung",
            "Mietzinsaufwand",
            "Nebenkosten",
            "Reinigungskosten",
            "Unterhalt,Lokalitäten",
            "URE,Büroeinrichtungen",
            "URE,Maschinen,und,Apparate",
            "Reparaturen,Service,Reinigung",
            "Benzin",
            "Versicherungen",
            "Verkehrsabgaben",
            "Leasing/Miete,Fahrzeuge",
            "Elementarversicherung",
            "Betriebshaftpflicht",
            "Strom,Wasser,Gas",
            "Kehrichtgebühren",
            "Büromaterial",
            "Drucksachen",
            "Fachliteratur,/,Zeitschriften",
            "Telefon,Internet",
            "Mobile",
            "Porti",
            "Beiträge,Spenden",
            "Buchführung,extern",
            "Unternehmensberatung",
            "Rechtsberatung",
            "Aufwand,Verwaltungsrat",
            "Aufwand,Revisionsstelle",
            "Lizenzaufwendungen,Update",
            "Hardwarewartung",
            "Softwarewartung,Hotline",
            "Verbrauchsmaterial",
            "Werbung,Inserate",
            "Radiowerbung",
            "Internet",
            "Werbedrucksachen,Werbematerial",
            "Fachmessen,Ausstellungen",
            "Sponsoring",
            "Kundenanlässe",
            "Werbeberatung",
            "Wirtschaftsauskünfte",
            "Betreibungen",
            "Übrige,Unkosten",
            "Kantine",
            "Abschr.,auf,Maschinen,und,App.",
            "Abschr.,auf,Mobiliar,und,Einr.",
            "Abschr.,auf,Fahrzeugen",
            "Bankkreditzinsaufwand",
            "Darlehenszinsaufwand",
            "Bank-,PC-Zinsen",
            "Kreditkartengebühren",
            "Zinsertrag",
            "Erträge,aus,Wertschriften",
            "Betriebsfremder,Aufwand",
            "Betriebsfremder,Ertrag",
            "Ausserordentlicher,Aufwand",
            "Ausserordentlicher,Ertrag",
            "Steuern"
        };

        /// <summary>
        /// Account numbers for the standard chart, saved as text in fibukontonr; the array's length
        /// decides how many accounts the import creates.
        /// </summary>
        private readonly int[] STD_KONTEN_NR = {
            1000,
            1021,
            1091,
            2270,
            2271,
            2272,
            2273,
            2274,
            2279,
            5000,
            5002,
            5005,
            5008,
            5700,
            5710,
            5720,
            5730,
            5740,
            5790,
            5810,
            5820,
            5821,
            5822,
            5830,
            5880,
            5003,
            1440,
            2371,
            1001,
            1005,
            1020,
            1022,
            1023,
            1025,
            1026,
            1060,
            1099,
            1100,
            1102,
            1103,
            1104,
            1109,
            1140,
            1170,
            1171,
            1176,
            1192,
            1210,
            1220,
            1230,
            1280,
            1300,
            1480,
            1500,
            1511,
            1513,
            1520,
            1521,
            1530,
            1540,
            1740,
            1850,
            2000,
            2001,
            2002,
            2004,
            2030,
            2200,
            2225,
            2300,
            2450,
            2451,
            2500,
            2630,
            2670,
            2800,
            2900,
            2950,
            2960,
            2970,
            3200,
            3201,
            3202,
            3203,
            3204,
            3205,
            3300,
            3301,
            3302,
            3400,
            3401,
            3402,
            3403,
            3404,
            3405,
            3500,
            3501,
            3502,
            3790,
            3800,
            3801,
            3805,
            3806,
            3807,
            3940,
            4200,
            4201,
            4202,
            4203,
            4204,
            4205,
            4300,
            4301,
            4400,
            4401,
            4402,
            4470,
            4600,
            4700,
            4701,
            4702,
            4800,
            4900,
            4901,
            4906,
            5603,
            5721,
            5800,
            6000,
            6030,
            6040,
            6050,
            6130,
            6131,
            6200,
            6210,
            6220,
            6230,
            6260,
            6300,
            6310,
            6400,
            6460,
            6500,
            6501,
            6503,
            6510,
            6511,
            6513,
            6520,
            6530,
            6531,
            6532,
            6540,
            6542,
            6580,
            6581,
            6582,
            6583,
            6600,
            6601,
            6604,
            6610,
            6621,
            6661,
            6670,
            6680,
            6700,
            6701,
            6702,
            6703,
            6820,
            6821,
            6823,
            6900,
            6901,
            6940,
            6946,
            6950,
            6952,
            8000,
            8010,
            8500,
            8510,
            8900
        };

        /// <summary>
        /// Currency ids for the standard chart, looked up in the Waehrung mapping by index; an id
        /// missing from the mapping falls back to the entry under key 0.
        /// </summary>
        private readonly int[] STD_KONTEN_WAEHR = {
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            2,
            1,
            1,
            1,
            2,
            16,
            26,
            1,
            1,
            1,
            2,
            26,
            16,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            26,
            16,
            2,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1,
            1
        };

        /// <summary>
        /// Lets Distinct treat accounts as equal by key_konto alone, no matter which run or firm
        /// they come from.
        /// </summary>
        private class KontoComparer : IEqualityComparer<FibuKontoStruct>
        {
            /// <summary>
            /// Two nulls are equal through the first reference check; a single null is never equal
            /// to anything.
            /// </summary>
            public bool Equals(FibuKontoStruct x, FibuKontoStruct y)
            {
                //Check whether the compared objects reference the same data.
                if (ReferenceEquals(x, y)) return true;

                //Check whether any of the compared objects is null.
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;

                // Objects of different runtime types never match, even when their keys agree.
                if (x.GetType() != y.GetType()) return false;

                //Check whether the account keys are equal.
                return x.key_konto == y.key_konto;
            }

            /// <summary>
            /// The hash is the key itself, which agrees with Equals: equal keys always give equal
            /// hashes.
            /// </summary>
            public int GetHashCode(FibuKontoStruct obj)
            {
                return obj.key_konto;
            }
        }
    }
}
