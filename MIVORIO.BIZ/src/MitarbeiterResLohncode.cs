/*
 * Reads and writes reserve payroll code records, each keyed by a composite of an employment
 * position and a code number. Queries are built as XPO criteria strings on that key. Most methods
 * fall back to XpoDefault.Session when no session is passed; Copy and ResLCWert always use it.
 * InsertOrUpdate loads the position's existing records through the position-filtered Data
 * overload, then updates or creates one record per incoming code. Copy replaces one position's
 * codes with those of another, and CheckMitarbeiterResLohncodeData fills in any missing code
 * numbers for a position.
 */
namespace MIVORIO.BIZ
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Commons;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;

    using MIVORIO.BIZ.Model;

    public class MitarbeiterResLohncode
    {
        /// <summary>
        /// Covers every position that holds the given code number, and the dictionary is keyed by
        /// the position object itself rather than by its numeric key.
        /// </summary>
        public Dictionary<sal_xxmitarbeiterstelle, sal_mitarbeiterreslohncode> GetLohncodesByEmployment(Session session, int lohncodeNr)
        {
            var sql = new XPCollection<sal_mitarbeiterreslohncode>(session);
            sql.Criteria = CriteriaOperator.Parse($"key.ResLohncodeNr == {lohncodeNr}");
            // ToDictionary throws if a position holds the same reserve code number twice.
            return sql.ToDictionary(x => x.key.fk_Mastelle);
        }

        /// <summary>
        /// Returns all reserve code records in the session, unfiltered by position or code number.
        /// </summary>
        public List<sal_mitarbeiterreslohncode> Data(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var reservelohncode = new XPCollection<sal_mitarbeiterreslohncode>(session);
            return reservelohncode.ToList();
        }

        /// <summary>
        /// Records already on the position whose code numbers do not appear in lohncodes are left
        /// as they are, because the loop only visits the incoming codes.
        /// </summary>
        public void InsertOrUpdate(Session session, List<ReserveLohncode> lohncodes, int stelleKey)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // Matches are looked up in this one collection, loaded once before the loop.
            var reservelohncode = Data(stelleKey, session);
            foreach (var lc in lohncodes)
            {
                // A code number not yet present gets a new object keyed to the position and code number.
                var poco = reservelohncode.FirstOrDefault(x => x.key.ResLohncodeNr == lc.ResLohncodeNr);
                if (poco == null)
                {
                    poco = new sal_mitarbeiterreslohncode(session)
                    {
                        key = new MitarbeiterreslohncodeKey(session.GetObjectByKey<sal_xxmitarbeiterstelle>(stelleKey), lc.ResLohncodeNr)
                    };
                }
                // The value and both dates are written the same way whether the record was just
                // created or already existed.
                poco.ResLohncodeWert = lc.ResLohncodeWert;
                poco.fromdate = lc.From;
                poco.todate = lc.To;
                poco.Save();
            }
        }

        /// <summary>
        /// Records come back sorted by code number, so 7501 comes before 7502, and Reload fetches
        /// the current rows before the collection is returned.
        /// </summary>
        public XPCollection<sal_mitarbeiterreslohncode> Data(int stellenKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var reservelohncode = new XPCollection<sal_mitarbeiterreslohncode>(session);
            reservelohncode.Criteria = CriteriaOperator.Parse($"key.fk_Mastelle.Key_MaStelle == {stellenKey}");
            reservelohncode.Sorting.Add(new SortProperty("key.ResLohncodeNr", SortingDirection.Ascending));
            // Removing an item from this collection deletes the database row as well.
            reservelohncode.DeleteObjectOnRemove = true;
            reservelohncode.Reload();
            return reservelohncode;
        }

        public void Copy(int oldkey, sal_xxmitarbeiterstelle newStelle)
        {
            XPCollection<sal_mitarbeiterreslohncode> oldreslcoll = new XPCollection<sal_mitarbeiterreslohncode>(XpoDefault.Session);
            oldreslcoll.Criteria = CriteriaOperator.Parse($"key.fk_Mastelle.Key_MaStelle = {oldkey}");
            List<sal_mitarbeiterreslohncode> oldreslc = oldreslcoll.ToList();
            // If the source position has no codes, the method returns before the delete, so the
            // target position keeps whatever codes it already has.
            if (oldreslc.IsNullOrEmpty())
            {
                return;
            }

            XPCollection<sal_mitarbeiterreslohncode> existlcoll = new XPCollection<sal_mitarbeiterreslohncode>(XpoDefault.Session);
            existlcoll.Criteria = CriteriaOperator.Parse($"key.fk_Mastelle.Key_MaStelle = {newStelle.Key_MaStelle}");
            List<sal_mitarbeiterreslohncode> existlc = existlcoll.ToList();
            // Existing codes on the target position are deleted first so the copy replaces them
            // rather than clashing on the composite key.
            XpoDefault.Session.Delete(existlc);

            // Each copy keeps the source's value and date range but gets a fresh insert time and
            // the current login name, and its key points to the new position.
            var c = new List<sal_mitarbeiterreslohncode>(oldreslc.Count);
            foreach (sal_mitarbeiterreslohncode loc in oldreslc)
            {
                c.Add(new sal_mitarbeiterreslohncode
                {
                    ResLohncodeWert = loc.ResLohncodeWert,
                    fromdate = loc.fromdate,
                    insertdate = DateTime.Now,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname,
                    todate = loc.todate,
                    key = new MitarbeiterreslohncodeKey
                    {
                        ResLohncodeNr = loc.key.ResLohncodeNr,
                        fk_Mastelle = newStelle
                    }
                });
            }

            XpoDefault.Session.Save(c);
        }

        /// <summary>
        /// Reads a single value by position key and code number, taking the first matching record.
        /// </summary>
        public int ResLCWert(int stellenKey, int Nr)
        {
            var sql = new XPCollection<sal_mitarbeiterreslohncode>(XpoDefault.Session);
            sql.Criteria = CriteriaOperator.Parse($"key.fk_Mastelle.Key_MaStelle == {stellenKey} && key.ResLohncodeNr == {Nr}");
            sql.Reload();
            var data = sql.FirstOrDefault();
            // -1 signals that no reserve code with this number exists for the position.
            return data?.ResLohncodeWert ?? -1;
        }

        public void CheckMitarbeiterResLohncodeData(sal_xxmitarbeiterstelle stelle, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // Only the records of this one position are counted.
            var stellenData = new XPCollection<sal_mitarbeiterreslohncode>(session);
            stellenData.Criteria = CriteriaOperator.Parse($"key.fk_Mastelle.Key_MaStelle == {stelle.Key_MaStelle}");
            // Forty or more records count as complete and nothing is added.
            if (stellenData.Count >= 40)
            {
                return;
            }

            // With fewer than forty records, each of the forty numbers is looked up by its
            // composite key; a position holding 38 of them gets only the two missing records.
            for (var i = 1; i <= 40; i++)
            {
                // Reserve codes are numbered 7501 to 7540; only the missing numbers are created,
                // each open-ended from now until DateTime.MaxValue.
                var mrlckey = new MitarbeiterreslohncodeKey(stelle, i + 7500);
                var mrlc = session.GetObjectByKey<sal_mitarbeiterreslohncode>(mrlckey);
                if (mrlc == null)
                {
                    var now = DateTime.Now;
                    mrlc = new sal_mitarbeiterreslohncode(session)
                    {
                        key = mrlckey,
                        fromdate = now,
                        insertdate = now,
                        insertmachine = Environment.MachineName,
                        insertuser = SessionManager.Current.LoggedInUser.Loginname,
                        todate = DateTime.MaxValue
                    };
                    // Each new record is saved as soon as it is built, and existing records are
                    // never changed.
                    session.Save(mrlc);
                }
            }
        }
    }
}
