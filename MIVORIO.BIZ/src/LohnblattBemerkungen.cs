/*
 * Reads and writes the sal_lohnblattbemerkungen rows, each holding four remark texts (Bemerkung0
 * to Bemerkung3) plus the immeranzeigen and vortragenbis settings, linked to a firm, employee or
 * Mastelle key and to a Lohnlauf key. Get and Set find the row for one owner in the current run
 * (Lohnlauf.AktuellerKey) and check the text slot for the current UI language: DE uses Bemerkung0,
 * EN Bemerkung1, FR Bemerkung2, IT Bemerkung3. CopyForMitarbeiter and the else branch of Set
 * create new rows, taking their primary keys from GetUniqueKey. Every query uses
 * XpoDefault.Session unless Data or GetUniqueKey is given another session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;


namespace MIVORIO.BIZ
{
    public class LohnblattBemerkungen : Basis
    {
        /// <summary>
        /// Copies only the old employee's rows from the current run; fk_firma and fk_mastelle are
        /// not carried over. One GetUniqueKey call seeds the keys and each copy takes the next
        /// number, so with 3 matching rows and a first key of 100 the copies get 100, 101 and 102.
        /// </summary>
        public void CopyForMitarbeiter(int oldMitKey, int newMitKey)
        {
            XPCollection<sal_lohnblattbemerkungen> xpc = new XPCollection<sal_lohnblattbemerkungen>(XpoDefault.Session);
            xpc.Criteria = CriteriaOperator.Parse(string.Format("fk_mitarbeiter == {0} AND fk_lohnlauf == {1}", oldMitKey, Lohnlauf.AktuellerKey));
            xpc.Reload();

            List<sal_lohnblattbemerkungen> toSave = new List<sal_lohnblattbemerkungen>();

            int key = this.GetUniqueKey();
            foreach (sal_lohnblattbemerkungen next in xpc)
            {
                toSave.Add(new sal_lohnblattbemerkungen(XpoDefault.Session)
                                {
                                    key_bemerkung = key,
                                    fk_mitarbeiter = newMitKey,
                                    fk_lohnlauf = Lohnlauf.AktuellerKey,
                                    Bemerkung0 = next.Bemerkung0,
                                    Bemerkung1 = next.Bemerkung1,
                                    Bemerkung2 = next.Bemerkung2,
                                    Bemerkung3 = next.Bemerkung3,
                                    immeranzeigen = next.immeranzeigen,
                                    vortragenbis = next.vortragenbis
                                });

                key++;
            }

            // All copies are saved in one call after the loop; with no matching rows an empty list
            // is passed.
            XpoDefault.Session.Save(toSave);
        }

        /// <summary>
        /// Builds the filter for one owner column from typ, then optionally narrows it to the
        /// current run. With LohnlaufBeruecksichtigen set to false, rows from all runs are
        /// returned. The keys are ints, so string.Format yields plain numeric criteria such as
        /// "fk_mitarbeiter == 7 AND fk_lohnlauf == 3".
        /// </summary>
        private XPCollection Data(int key, LohnblattBemerkung typ, bool LohnlaufBeruecksichtigen = true, Session session = null)
        {
            if (session == null) session = DevExpress.Xpo.XpoDefault.Session;
            string Criteria = string.Empty;
            switch (typ)
            {
                case LohnblattBemerkung.Firma:
                    Criteria = string.Format("fk_firma == {0}", key);
                    break;
                case LohnblattBemerkung.Mitarbeiter:
                    Criteria = string.Format("fk_mitarbeiter == {0}", key);
                    break;
                case LohnblattBemerkung.Mastelle:
                    Criteria = string.Format("fk_mastelle == {0}", key);
                    break;
            }
            if (LohnlaufBeruecksichtigen) Criteria += string.Format(" AND fk_lohnlauf == {0}", Lohnlauf.AktuellerKey);
            XPCollection xpc = new XPCollection(session, session.GetClassInfo(typeof(sal_lohnblattbemerkungen)));
            xpc.Criteria = CriteriaOperator.Parse(Criteria);

            // Reload makes the collection query the database now rather than on first access.
            xpc.Reload();
            return xpc;
        }

        /// <summary>
        /// True when the given run has at least one remark of any owner type; the count is
        /// evaluated by the query rather than by loading rows.
        /// </summary>
        public static bool HatLoblaBemerkung(int lLohnLaufKey)
        {
            XPQuery<sal_lohnblattbemerkungen> xpcQuery = new XPQuery<sal_lohnblattbemerkungen>(DevExpress.Xpo.XpoDefault.Session);
            return xpcQuery.Count(t => t.fk_lohnlauf == lLohnLaufKey) > 0;
        }

        /// <summary>
        /// Returns an empty struct when no row matches. Otherwise each row that has text in the
        /// current language overwrites the struct, and the loop stops at the first row without it,
        /// so the result holds the last row read before that point.
        /// </summary>
        public LohnblattbemerkungenStruct Get(int key, LohnblattBemerkung typ)
        {
            var xpc = Data(key, typ, true);

            LohnblattbemerkungenStruct result = new LohnblattbemerkungenStruct();
            foreach (sal_lohnblattbemerkungen next in xpc)
            {
                //ohne nicht sprachige bemerkungen ladend
                bool breakfunc = false;
                // An unlisted language ends up in the default branch, which throws
                // ArgumentOutOfRangeException.
                Language sprache = CultureInfoProvider.GetCurrent().Language;
                switch (sprache)
                {
                    case Language.DE:
                        if (string.IsNullOrEmpty(next.Bemerkung0))
                            breakfunc = true;
                        break;
                    case Language.EN:
                        if (string.IsNullOrEmpty(next.Bemerkung1))
                            breakfunc = true;
                        break;
                    case Language.FR:
                        if (string.IsNullOrEmpty(next.Bemerkung2))
                            breakfunc = true;
                        break;
                    case Language.IT:
                        if (string.IsNullOrEmpty(next.Bemerkung3))
                            breakfunc = true;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                if (breakfunc) break;
                result.Bemerkung0 = next.Bemerkung0.SecureTrim();
                result.Bemerkung1 = next.Bemerkung1.SecureTrim();
                result.Bemerkung2 = next.Bemerkung2.SecureTrim();
                result.Bemerkung3 = next.Bemerkung3.SecureTrim();
                result.immeranzeigen = next.immeranzeigen;
                // A stored DateTime.MinValue is treated the same as null, so callers see only null
                // for "no date".
                result.vortragenbis = next.vortragenbis == null || next.vortragenbis == DateTime.MinValue ? null : next.vortragenbis;
            }
            
            return result;
        }

        /// <summary>
        /// Returns every remark of the given run, whatever owner it belongs to, as a list detached
        /// from the collection.
        /// </summary>
        public List<sal_lohnblattbemerkungen> ByLohnlauf(int lohnlaufKey)
        {
            XPCollection<sal_lohnblattbemerkungen> xpc = new XPCollection<sal_lohnblattbemerkungen>(DevExpress.Xpo.XpoDefault.Session);
            xpc.Criteria = CriteriaOperator.Parse(string.Format("fk_lohnlauf == {0}", lohnlaufKey));
            xpc.Reload();
            return xpc.ToList();
        }

        /// <summary>
        /// Updates the first matching row of the current run, or inserts one when none exists. The
        /// vortragenbis normalisation mirrors Get, so DateTime.MinValue is written as null.
        /// </summary>
        public void Set(int key, LohnblattBemerkung typ, LohnblattbemerkungenStruct s)
        {
            s.vortragenbis = s.vortragenbis == null || s.vortragenbis == DateTime.MinValue ? null : s.vortragenbis;

            string Criteria = string.Empty;
            switch (typ)
            {
                case LohnblattBemerkung.Firma:
                    Criteria = string.Format("fk_firma == {0}", key);
                    break;
                case LohnblattBemerkung.Mitarbeiter:
                    Criteria = string.Format("fk_mitarbeiter == {0}", key);
                    break;
                case LohnblattBemerkung.Mastelle:
                    Criteria = string.Format("fk_mastelle == {0}", key);
                    break;
            }
            Criteria += string.Format(" AND fk_lohnlauf == {0}", Lohnlauf.AktuellerKey);
            XPCollection xpc = new XPCollection(DevExpress.Xpo.XpoDefault.Session, DevExpress.Xpo.XpoDefault.Session.GetClassInfo(typeof(sal_lohnblattbemerkungen)));
            xpc.Criteria = CriteriaOperator.Parse(Criteria);
            // Reading Count loads the collection with the criteria set above.
            if (xpc.Count != 0)
            {
                foreach (sal_lohnblattbemerkungen next in xpc)
                {
                    //ohne nicht sprachige bemerkungen löschend
                    bool saveAllForNewLanguage = false;
                    switch (CultureInfoProvider.GetCurrent().Language)
                    {
                        case Language.DE:
                            if (string.IsNullOrEmpty(next.Bemerkung0))
                                saveAllForNewLanguage = true;
                            break;
                        case Language.EN:
                            if (string.IsNullOrEmpty(next.Bemerkung1))
                                saveAllForNewLanguage = true;
                            break;
                        case Language.FR:
                            if (string.IsNullOrEmpty(next.Bemerkung2))
                                saveAllForNewLanguage = true;
                            break;
                        case Language.IT:
                            if (string.IsNullOrEmpty(next.Bemerkung3))
                                saveAllForNewLanguage = true;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    // A row without text in the current language keeps its stored texts for every
                    // language the struct leaves empty, and is then updated like any other row.
                    if (saveAllForNewLanguage)
                    {
                        if (string.IsNullOrEmpty(s.Bemerkung0)) s.Bemerkung0 = next.Bemerkung0;
                        if (string.IsNullOrEmpty(s.Bemerkung1)) s.Bemerkung1 = next.Bemerkung1;
                        if (string.IsNullOrEmpty(s.Bemerkung2)) s.Bemerkung2 = next.Bemerkung2;
                        if (string.IsNullOrEmpty(s.Bemerkung3)) s.Bemerkung3 = next.Bemerkung3;
                    }

                    next.Bemerkung0 = s.Bemerkung0.SecureTrim();
                    next.Bemerkung1 = s.Bemerkung1.SecureTrim();
                    next.Bemerkung2 = s.Bemerkung2.SecureTrim();
                    next.Bemerkung3 = s.Bemerkung3.SecureTrim();
                    next.immeranzeigen = s.immeranzeigen;
                    next.vortragenbis = s.vortragenbis;
                    next.Save();
                    // Only the first row is written; any further rows for the same owner and run
                    // stay unchanged.
                    break;
                }
            }
            else
            {
                // A new row gets a fresh key and the current run; the owner column is filled below
                // from typ.
                var lohnblattbemerkungen = new sal_lohnblattbemerkungen()
                {
                    key_bemerkung = GetUniqueKey(),
                    fk_lohnlauf = Lohnlauf.AktuellerKey,
                    Bemerkung0 = s.Bemerkung0.SecureTrim(),
                    Bemerkung1 = s.Bemerkung1.SecureTrim(),
                    Bemerkung2 = s.Bemerkung2.SecureTrim(),
                    Bemerkung3 = s.Bemerkung3.SecureTrim(),
                    immeranzeigen = s.immeranzeigen,
                    vortragenbis = s.vortragenbis
                   
                };

                switch (typ)
                {
                    case LohnblattBemerkung.Firma:
                        lohnblattbemerkungen.fk_firma = key;
                        break;
                    case LohnblattBemerkung.Mitarbeiter:
                        lohnblattbemerkungen.fk_mitarbeiter = key;
                        break;
                    case LohnblattBemerkung.Mastelle:
                        lohnblattbemerkungen.fk_mastelle = key;
                        break;
                }
                lohnblattbemerkungen.Save();
            }
        }

        /// <summary>
        /// Asks DBHelper for the next key first; -1 from it means no key was supplied, and only
        /// then is the highest stored key_bemerkung plus one used, for example 41 gives 42. The
        /// session argument is used only in that second path.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = DevExpress.Xpo.XpoDefault.Session;
            int key = -1;
            key = DBHelper.GetUNIQUEKey("sal_lohnblattbemerkungen");
            if (key == -1)
            {
                object obj = new XPQuery<sal_lohnblattbemerkungen>(session).Max(t => t.key_bemerkung);
                // A null maximum ends in an exception instead of a key.
                if (obj == null)
                    throw new Exception("ERROR by GetUniqueKey() sal_lohnblattbemerkungen");
                key = (int)obj + 1;
            }
            return key;
        }
    }
}
