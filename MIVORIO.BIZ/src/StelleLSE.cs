/*
 * Reads and maintains sal_stellelse records, each linking a Stelle (matched through
 * fk_Stelle_Key.Key_MaStelle) to a sal_firmalse entry that has an Art and an LSE_ID. Most lookups
 * filter by the Stelle key and the Art together, which selects the link for one Art. The instance
 * methods IsUsed, Delete and Save each open their own Session and dispose it at the end. The
 * static lookups and Copy work on XpoDefault.Session, while the static Delete uses a session
 * passed in by the caller. LSEBetrag and WoechArbeitsZeit add figures read from the Lohnart, Jahr
 * and BURStelle classes.
 */
namespace MIVORIO.BIZ
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Commons;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    using Payroll.Model;

    public class StelleLSE
    {

        public List<sal_stellelse> Data()
        {
            // Loads every sal_stellelse row through the default session, with no criteria.
            return new XPCollection<sal_stellelse>(XpoDefault.Session).ToList();
        }

        public bool IsUsed(int firmaLseId)
        {
            using (var session = new Session())
            {
                // The int is written straight into the criteria text, and Any returns true as soon
                // as one link points to a sal_firmalse with this LSE_ID.
                var item = new XPCollection<sal_stellelse>(session) { Criteria = CriteriaOperator.Parse($"fk_firmalse.LSE_ID == {firmaLseId}") };
                return item.Any();
            }
        }

        public void Delete(int stellkey, Commons.LSE art)
        {
            using (var session = new Session())
            {
                // Removes only the links of this Stelle whose sal_firmalse has the given Art; the
                // enum is cast to int so that it compares against the stored number.
                var items = new XPCollection<sal_stellelse>(session) { Criteria = CriteriaOperator.Parse($"fk_firmalse.Art == {(int)art} && fk_Stelle_Key.Key_MaStelle == {stellkey}") };
                session.Delete(items);
            }
        }

        public void Save(int stelleKey, Commons.LSE art, int keyFirmaLSE)
        {
            using (var session = new Session())
            {
                // Uses the same criteria as Delete, so at most the links for this Stelle and Art
                // are touched.
                var items = new XPCollection<sal_stellelse>(session) { Criteria = CriteriaOperator.Parse($"fk_firmalse.Art == {(int)art} && fk_Stelle_Key.Key_MaStelle == {stelleKey}") };

                foreach (var item in items)
                {
                    // Only the first match is repointed to the new sal_firmalse before the method
                    // returns, so an existing link is updated rather than duplicated.
                    item.fk_firmalse = session.GetObjectByKey<sal_firmalse>(keyFirmaLSE);
                    item.Save();
                    return;
                }

                // This is reached only when no link exists for this Stelle and Art; both
                // referenced objects are loaded into the same session as the new record.
                var newItem = new sal_stellelse(session)
                {
                    fk_firmalse = session.GetObjectByKey<sal_firmalse>(keyFirmaLSE),
                    fk_Stelle_Key = session.GetObjectByKey<sal_xxmitarbeiterstelle>(stelleKey),
                };

                newItem.Save();
            }
        }

        /// <summary>
        /// Unlike the instance Delete, this removes the Stelle's links of every Art, and it falls
        /// back to XpoDefault.Session when no session is given.
        /// </summary>
        public static void Delete(int stellkey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            var items = new XPCollection<sal_stellelse>(session) { Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {stellkey}") };
            session.Delete(items);
        }

        public static int Data(int stelleKey, Commons.LSE art)
        {
            var items = new XPCollection<sal_stellelse>(XpoDefault.Session) { Criteria = CriteriaOperator.Parse($"fk_firmalse.Art == {(int)art} && fk_Stelle_Key.Key_MaStelle == {stelleKey}") };
            var item = items.FirstOrDefault();

            // Returns -1 when no link exists for this Stelle and Art; otherwise it returns the
            // LSE_ID of the first match.
            return item?.fk_firmalse.LSE_ID ?? -1;
        }

        public void Copy(int sourceKeyMaStelle, sal_xxmitarbeiterstelle targetKeyMaStelle)
        {
            // ToList reads the source links into memory before any copies are built.
            var sourceVals = new XPCollection<sal_stellelse>(XpoDefault.Session) { Criteria = CriteriaOperator.Parse($"fk_Stelle_Key.Key_MaStelle == {sourceKeyMaStelle}") }.ToList();
            var targetVals = new List<sal_stellelse>();

            foreach (var sourceVal in sourceVals)
            {
                // Each copy shares the source's sal_firmalse but belongs to the target Stelle.
                targetVals.Add(new sal_stellelse()
                {
                    fk_Stelle_Key = targetKeyMaStelle,
                    fk_firmalse = sourceVal.fk_firmalse,
                });
            }

            XpoDefault.Session.Save(targetVals);
        }

        /// <summary>
        /// Rückgabe Total LSE Betrag aus dem entsprechenden Ziffern laut Statistics
        /// </summary>
        /// <param name="betrag">Wenn falsch wird Anzahl bzw Einheiten Basiert gerechnet</param>
        public static double LSEBetrag(string ziffer, int stellKey, int vonMonat, int bisMonat, int ijahr, bool betrag = true)
        {
            // Each Lohnart returned for the ziffer adds its share to the total.
            var lohnartenFromZiffer = Lohnart.DataFromStatistic(ziffer);
            double result = 0;

            foreach (var item in lohnartenFromZiffer)
            {
                if (betrag)
                {
                    // In amount mode, 2 is passed as the sixth argument for every Lohnart.
                    result += Jahr.Data(stellKey, item, ijahr, vonMonat, bisMonat, 2, false);
                }
                else
                {
                    //Einheiten
                    var lart = Lohnart.Data(item);

                    if (lart != null)
                    {
                        // In unit mode, 0 is passed when b_einheitenable is true and 1 otherwise;
                        // a Lohnart for which Lohnart.Data returns null adds nothing.
                        result += Jahr.Data(stellKey, item, ijahr, vonMonat, bisMonat, Convert.ToBoolean(lart.b_einheitenable) ? 0 : 1, false);
                    }
                }
            }

            return result;
        }

        public static double WoechArbeitsZeit(int stelleKey)
        {
            // Returns 0 when the Stelle has no BURStelle record, otherwise the Stunden of its
            // linked bur.
            var bur = BURStelle.DataClass(stelleKey);

            if (bur == null)
            {
                return 0;
            }

            return bur.fk_bur.Stunden;
        }

        public static string Kuerzel(int stelleKey, LSE art)
        {
            var item = new XPCollection<sal_stellelse>(XpoDefault.Session) { Criteria = CriteriaOperator.Parse($"fk_firmalse.Art == {(int)art} && fk_Stelle_Key.Key_MaStelle == {stelleKey}") }.FirstOrDefault();
            if (item == null)
            {
                return string.Empty;
            }

            // Returns the Sort value of the linked sal_firmalse as text, or an empty string when
            // no link exists.
            return item.fk_firmalse.Sort.ToString();
        }
    }
}
