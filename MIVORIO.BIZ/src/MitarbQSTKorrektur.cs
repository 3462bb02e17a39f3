/*
 * Reads, checks and updates QST correction records (sal_mitarbQstKorr) of employees through XPO
 * collections, filtered by employee, by payroll run or by the year and month of the run's
 * abrechnungsdatum. Most methods use the given session or fall back to XpoDefault.Session.
 * HasQstStornoCorrection is the exception: it opens its own session from ConnectionFactory and
 * disposes it. The Data(int, int) overload resolves both keys to objects first, and the first
 * SetzeAbgerechnet overload reuses it to set the settled flag on each record and save it. Two
 * lookups read sal_mitarbQstCodeHist to find the QST code a person had in a referenced payroll
 * run.
 */
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class MitarbQSTKorrektur
    {
        #region logger

        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion logger

        /// <summary>
        /// check if a qst correction been made for this person for that lohnlauf. 
        /// </summary>
        /// <param name="persKey"></param>
        /// <param name="llKey"></param>
        /// <returns></returns>
        public static bool HasQstStornoCorrection(int persKey, int llKey)
        {
            using (Session session = ConnectionFactory.GetSession())
            {
                var collection = new XPCollection<sal_mitarbQstKorr>(session);
                // All three conditions must hold. The correction type is compared as the integer
                // value of the enum member, because that is how the column is matched in the
                // criteria.
                collection.Criteria = CriteriaOperator.And(
                        new BinaryOperator("fk_lohnlauf", llKey),
                        new BinaryOperator("FK_Mitarbeiter", persKey),
                        new BinaryOperator("KorrekturTyp", (int)MitarbeiterQSTKorrekturTyp.StornoKorrektur));

                // The result is computed inside the using block, so the query runs before the
                // session is disposed.
                return collection.Any();
            }
        }

        /// <summary>
        /// Compares FK_Mitarbeiter with the plain integer key. The collection is not reloaded here,
        /// so it loads lazily on first access, in whatever session was passed or the default one.
        /// </summary>
        public static XPCollection<sal_mitarbQstKorr> Data(int persKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var col = new XPCollection<sal_mitarbQstKorr>(session);
            col.Criteria = new BinaryOperator("FK_Mitarbeiter", persKey);
            return col;
        }

        public static XPCollection<sal_mitarbQstKorr> Data(sal_mitarbeiter pers, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var col = new XPCollection<sal_mitarbQstKorr>(session);
            col.Criteria = new BinaryOperator("FK_Mitarbeiter", pers);
            // With this flag set, removing an item from the returned collection deletes that
            // record. Reload forces the query to run now.
            col.DeleteObjectOnRemove = true;
            col.Reload();
            return col;
        }

        /// <summary>
        /// Returns null when either key does not resolve to an object, so callers get null rather
        /// than an empty collection. This overload always uses XpoDefault.Session.
        /// </summary>
        public static XPCollection<sal_mitarbQstKorr> Data(int persKey, int llKey)
        {
            sal_mitarbeiter pers = BizHelper.Data<sal_mitarbeiter>(persKey);
            if (pers == null)
            {
                return null;
            }
            sal_firmaLohnlaeufe ll = Lohnlauf.DataClass(llKey);
            if (ll == null)
            {
                return null;
            }
            var col = new XPCollection<sal_mitarbQstKorr>(XpoDefault.Session);
            col.Criteria = CriteriaOperator.And(new BinaryOperator("fk_lohnlauf", ll), new BinaryOperator("FK_Mitarbeiter", pers));
            col.Reload();
            return col;
        }

        public static List<sal_mitarbQstKorr> AlleKorrekturenImJahrUndMonth(int persKey, DateTime date, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var col = new XPCollection<sal_mitarbQstKorr>(session);
            // The criteria text is built by concatenating integers, so no quoting is needed. For
            // example, persKey 42 and a date in March add "GetMonth(fk_lohnlauf.abrechnungsdatum)
            // == 3" and "FK_Mitarbeiter.key_mitarbeiter == 42". ToList then loads the rows, sorted
            // by abrechnungsdatum in ascending order.
            col.Criteria = CriteriaOperator.Parse("GetYear(fk_lohnlauf.abrechnungsdatum) == " + date.Year + " && " +
                                                                          "GetMonth(fk_lohnlauf.abrechnungsdatum) == " + date.Month + " && " +
                                                                          "FK_Mitarbeiter.key_mitarbeiter == " + persKey);
            col.Sorting.Add(new DevExpress.Xpo.SortProperty("fk_lohnlauf.abrechnungsdatum", DevExpress.Xpo.DB.SortingDirection.Ascending));
            return col.ToList();
        }

        public static List<sal_mitarbQstKorr> AlleKorrekturenImJahr(int persKey, int jahr, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var col = new XPCollection<sal_mitarbQstKorr>(session);
            // Same query as the month variant without the month condition, so it returns all
            // corrections of the person in that year, oldest run first.
            col.Criteria = CriteriaOperator.Parse("GetYear(fk_lohnlauf.abrechnungsdatum) == " + jahr + " && " + "FK_Mitarbeiter.key_mitarbeiter == " + persKey);
            col.Sorting.Add(new DevExpress.Xpo.SortProperty("fk_lohnlauf.abrechnungsdatum", DevExpress.Xpo.DB.SortingDirection.Ascending));
            return col.ToList();
        }

        public static void DeleteAll(int persKey, Session session)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            // The corrections are loaded and deleted through the same session.
            var col = Data(persKey, session);
            // Deletes every record the collection holds, that is, all corrections of the person
            // across all payroll runs.
            session.Delete(col);
        }

        public void Delete(int key)
        {
            // Looks the record up in the default session. A key that matches nothing is silently
            // ignored.
            var sc = (sal_mitarbQstKorr)XpoDefault.Session.GetObjectByKey(typeof(sal_mitarbQstKorr), key);
            if (sc != null)
            {
                sc.Delete();
            }
        }

        /// <summary>
        /// setze abgerechent status einer Korrektur
        /// </summary>
        /// <param name="StellenKey"></param>
        /// <param name="LohnlaufKey"></param>
        /// <param name="bAbgerechnet"></param>

        public static void SetzeAbgerechnet(int StellenKey, int LohnlaufKey, bool bAbgerechnet)
        {
            // The position key is turned into a person key, so every correction of that person in
            // the run is updated, not only the corrections belonging to this position.
            var persKey = MitarbeiterStelle.StellenKeyToPersKey(StellenKey);

            foreach (var qstkorr in Data(persKey, LohnlaufKey))
            {
                if (qstkorr != null)
                {
                    qstkorr.Abgerechnet = bAbgerechnet;

                    // Only resetting to unsettled clears the three Old fields. Setting the flag to
                    // true leaves them unchanged.
                    if (bAbgerechnet == false)
                    {
                        //sicherstellen, dass die Felder eine 0 als Wert wissen obwohl nur KorrekturTyp BonusMalus hat
                        qstkorr.QSTLohnOld = qstkorr.QSTPsatzOld = qstkorr.QSTAbzugOld = 0;
                    }

                    qstkorr.Save();
                }
            }
        }

        /// <summary>
        /// setze abgerechent status einer Korrektur
        /// </summary>
        public static void SetzeAbgerechnet(Session session, int LohnlaufKey, bool bAbgerechnet = false)
        {
            // Selects every correction of the run, for all employees, in the caller's session. The
            // reference column is compared with the integer run key.
            var col = new XPCollection<sal_mitarbQstKorr>(session);
            col.Criteria = new BinaryOperator("fk_lohnlauf", LohnlaufKey);
            foreach (var qstkorr in col)
            {
                qstkorr.Abgerechnet = bAbgerechnet;

                if (bAbgerechnet == false)
                {
                    //sicherstellen, dass die Felder eine 0 als Wert wissen obwohl nur KorrekturTyp BonusMalus hat
                    qstkorr.QSTLohnOld = qstkorr.QSTPsatzOld = qstkorr.QSTAbzugOld = 0;
                }

                qstkorr.Save();
            }
        }

        /// <summary>
        /// gibt es bereits eine Korrektur? Ziehe die Person stellenabhängig, gib die Fremdtabellen (als hier die alten Abzüge) einfach an
        /// </summary>
        /// <returns>true, falls Korrektur bereits vorhanden</returns>
        public static bool Existiert(int PersKey, int LohnlaufKey, int LohnlaufBetrifftKey)
        {
            sal_firmaLohnlaeufe llkey = Lohnlauf.DataClass(LohnlaufKey);
            sal_firmaLohnlaeufe llBetrifftKey = Lohnlauf.DataClass(LohnlaufBetrifftKey);
            // If either payroll run key does not resolve, the method reports that no correction
            // exists, without querying.
            if (llkey == null || llBetrifftKey == null) { return false; }
            sal_mitarbeiter persKey = BizHelper.Data<sal_mitarbeiter>(PersKey);

            var collection = new XPCollection<sal_mitarbQstKorr>(XpoDefault.Session);
            collection.Criteria = CriteriaOperator.And(
                new BinaryOperator("fk_lohnlauf", llkey),
                new BinaryOperator("fk_betrifftlohnlauf", llBetrifftKey),
                new BinaryOperator("FK_Mitarbeiter", persKey));

            return collection.Any();
        }

        /// <summary>
        /// Gets the alte QST Code from the sal_mitarbQstCodeHist collection by mitarbeiter and betriffLohnlauf
        /// </summary>
        /// <param name="betrifftLohnlauf"></param>
        /// <param name="mitarbeiter"></param>
        /// <returns>returns the QstCode String from the joined sal_mitarbQstCode table</returns>
        public static string GetQstOldCode(int mitarbeiterKey, int betrifftLohnlauf)
        {
            // XPCollection is enumerated with LINQ to Objects, so all history rows are loaded into
            // the default session and filtered in memory. SingleOrDefault throws
            // InvalidOperationException if more than one row matches.
            var qstCodeHist = new XPCollection<sal_mitarbQstCodeHist>(XpoDefault.Session)
                .SingleOrDefault(x =>
                    x.fk_lohnlauf.key_Lohnlauf == betrifftLohnlauf && x.FK_Mitarbeiter.key_mitarbeiter == mitarbeiterKey);
            if (qstCodeHist != null)
            {
                return qstCodeHist.QstCode.SecureTrim();
            }

            // When no history row exists, the miss is logged and null is returned. Callers must
            // handle null.
            Logger.Error(string.Format(
                "No sal_mitarbQstCodeHistwith mitarbeiter  {0} and lohnlauf {1} found in the database",
                mitarbeiterKey, betrifftLohnlauf));
            return null;
        }

        /// <summary>
        /// Same in-memory lookup as GetQstOldCode, but it returns the whole history object. It
        /// returns null without logging when nothing matches, and it throws if there are several
        /// matches.
        /// </summary>
        public static sal_mitarbQstCodeHist GetBetrifftQstHistory(int betrifftLLId, int emplId)
        {
            return new XPCollection<sal_mitarbQstCodeHist>(XpoDefault.Session)
                .SingleOrDefault(x =>
                    x.fk_lohnlauf.key_Lohnlauf == betrifftLLId && x.FK_Mitarbeiter.key_mitarbeiter == emplId);
        }
    }
}
