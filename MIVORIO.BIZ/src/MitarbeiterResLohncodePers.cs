/*
 * Reads and creates per-employee sal_mitarbeiterreslohncodepers records through XPO, each keyed by
 * an employee key and a code number. Data returns one employee's records sorted by number,
 * CopyLohncodes duplicates one employee's records for another, ResLCWert reads a single value, and
 * CheckMitarbeiterResLohncodeData creates missing numbered records. Methods with an optional
 * session fall back to XpoDefault.Session, while CopyLohncodes and ResLCWert use it directly.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class MitarbeiterResLohncodePers
    {

        public XPCollection<sal_mitarbeiterreslohncodepers> Data(int makey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            XPCollection<sal_mitarbeiterreslohncodepers> _data = new XPCollection<sal_mitarbeiterreslohncodepers>(session);
            _data.Criteria = CriteriaOperator.Parse(String.Format("key.fk_Mitarbeiter == {0}", makey));
            _data.Sorting.Add(new SortProperty("key.ResLohncodeNr", DevExpress.Xpo.DB.SortingDirection.Ascending));
            // Removing an item from the returned collection also deletes that object in the
            // session, not just from the list.
            _data.DeleteObjectOnRemove = true;
            // Reload runs the query with the criteria and sorting set above, so the collection is
            // filled before it is returned.
            _data.Reload();

            return _data;
        }

        /// <summary>
        /// Each copy takes the source's value, dates and code number but gets the target's employee
        /// key, the current time as insertdate and the logged-in user's login name.
        /// </summary>
        public void CopyLohncodes(int sourcePersKey, sal_mitarbeiter target)
        {
            XPCollection<sal_mitarbeiterreslohncodepers> _data = new XPCollection<sal_mitarbeiterreslohncodepers>(XpoDefault.Session);
            _data.Criteria = CriteriaOperator.Parse(String.Format("key.fk_Mitarbeiter == {0}", sourcePersKey));
            _data.Reload();

            List<sal_mitarbeiterreslohncodepers> list = new List<sal_mitarbeiterreslohncodepers>();

            foreach (sal_mitarbeiterreslohncodepers item in _data)
            {
                list.Add(
                    new sal_mitarbeiterreslohncodepers()
                    {
                        ResLohncodeWert = item.ResLohncodeWert,
                        fromdate = item.fromdate,
                        insertdate = DateTime.Now,
                        insertuser = SessionManager.Current.LoggedInUser.Loginname,
                        todate = item.todate,
                        key = new MitarbeiterreslohncodepersKey()
                        {
                            ResLohncodeNr = item.key.ResLohncodeNr,
                            fk_Mitarbeiter = target.key_mitarbeiter
                        }
                    });
            }

            // The whole list is saved in one call on the default session.
            XpoDefault.Session.Save(list);
        }

        /// <summary>
        /// Returns the value of the first record matching both employee and number, or -1 when none
        /// matches.
        /// </summary>
        public int ResLCWert(int PersKey, int Nr)
        {
            XPCollection coll = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_mitarbeiterreslohncodepers)));
            coll.Criteria = CriteriaOperator.Parse("key.fk_Mitarbeiter == " + PersKey + " && key.ResLohncodeNr == " + Nr);
            coll.Reload();

            foreach (sal_mitarbeiterreslohncodepers sp in coll)
            {
                return sp.ResLohncodeWert;
            }

            return -1;
        }

        public void CheckMitarbeiterResLohncodeData(int MitarbeiterKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            XPCollection coll = new XPCollection(session, session.GetClassInfo(typeof(sal_mitarbeiterreslohncodepers)));
            coll.Criteria = CriteriaOperator.Parse("key.fk_Mitarbeiter == " + MitarbeiterKey);
            coll.Reload();

            // Only when the employee has fewer than 40 records are the numbers checked; with 40 or
            // more nothing happens, whichever numbers they are.
            if (coll.Count < 40)
            {
                for (int i = 1; i <= 40; i++)
                {
                    // i + 5500 gives code numbers 5501 through 5540.
                    MitarbeiterreslohncodepersKey key = new MitarbeiterreslohncodepersKey(MitarbeiterKey, i + 5500);
                    sal_mitarbeiterreslohncodepers sp = session.GetObjectByKey<sal_mitarbeiterreslohncodepers>(key);
                    // Only numbers with no existing record are created, so an employee holding
                    // 5501 to 5538 gets just 5539 and 5540.
                    if (sp == null)
                    {
                        sp = new sal_mitarbeiterreslohncodepers(session);
                        sp.key = key;
                        sp.fromdate = sp.insertdate = DateTime.Now;
                        sp.insertmachine = System.Environment.MachineName;
                        sp.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                        // fromdate and insertdate share one timestamp, and todate set to
                        // DateTime.MaxValue leaves the record without an end date.
                        sp.todate = DateTime.MaxValue;

                        session.Save(sp);
                    }
                }
            }
        }
    }
}
