/*
 * Runs three batch updates on employee records, each reporting progress through optional
 * callbacks: maxCountHandler receives the expected step count first, then notifyProgress receives
 * a running index and a label for each employee. The Lohncode run hands each employee to
 * MigrateMitarbeiter with the shared mapping entry and date. The FAK run loads all selected
 * employees into one XPO session and sets each one's FK_FAK to the sal_familienak with the given
 * key. The account run opens a fresh session per entry and sets the company account key on each
 * payout record it finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Payroll.Model;
using StructureMap;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        /// <summary>
        /// Works through employees in list order, reporting each one's zero-based position before
        /// migrating it; for three employees the max count is 3 and notifyProgress sees 0, 1, 2.
        /// </summary>
        public void ExecuteMutation(List<MitarbeiterMitLc> selectedMitarbeiter, DateTime dateTime, IdMappingContainerEntry mappingEntry, Action<int?, string> notifyProgress, Action<int> maxCountHandler)
        {
            Logger.Debug(string.Format("Start migrating {0} Mitarbeiter Lohncodes", selectedMitarbeiter.Count));

            if (maxCountHandler != null)
            {
                maxCountHandler(selectedMitarbeiter.Count);
            }

            int i = 0;
            foreach (MitarbeiterMitLc mitarbeiter in selectedMitarbeiter)
            {
                if (notifyProgress != null)
                {
                    notifyProgress(i, "[" + mitarbeiter.PersNr + "] " + mitarbeiter.Name + ", " + mitarbeiter.Vorname);
                }

                MigrateMitarbeiter(mitarbeiter, mappingEntry, dateTime);
                i++;
            }

            Logger.Debug("Migration finished");
        }

        public void UpdateFak(List<MitarbeiterFak> selectedMitarbeiter, int fakId, Action<int?, string> notifyProgress, Action<int> maxCountHandler)
        {
            Logger.Debug(string.Format("Start migrating {0} Mitarbeiter FAK", selectedMitarbeiter.Count));

            if (maxCountHandler != null)
            {
                // Reports one more step than there are employees; with 4 selected the handler gets
                // 5 while the loop reports indices 0 to 3.
                maxCountHandler(selectedMitarbeiter.Count+1);
            }

            int i = 0;
            using (Session session = new Session())
            {
                // Loads every selected employee by primary key in one call into this session, so
                // the lookup and the saves below share that session.
                List<sal_mitarbeiter> mitarbeitersObjects = _mitarbeiterDao.ByPKs(session, selectedMitarbeiter.Select(x => x.PkInt).ToList());
                foreach (sal_mitarbeiter mitarbeiter in mitarbeitersObjects)
                {
                    if (notifyProgress != null)
                    {
                        notifyProgress(i, "[" + mitarbeiter.PersNr + "] " + mitarbeiter.Name + ", " + mitarbeiter.Vorname);
                    }

                    // Looked up again for each employee; if no sal_familienak has fakId,
                    // GetObjectByKey returns null and FK_FAK is set to null.
                    mitarbeiter.FK_FAK = session.GetObjectByKey<sal_familienak>(fakId);
                    mitarbeiter.Save();
                    i++;
                }
            }

            Logger.Debug("FAK Migration finished");
        }

        public void UpdateCompanyAccount(List<MitarbeiterMitAuszahlung> accountIds, FirmakontoStruct selected, Action<int?, string> notifyProgress, Action<int> maxCountHandler)
        {
            Logger.Debug(string.Format("Start migrating {0} Mitarbeiter Kontos", accountIds.Count));

            if (maxCountHandler != null)
            {
                maxCountHandler(accountIds.Count+1);
            }

            int i = 0;
            foreach (MitarbeiterMitAuszahlung mitarbeiterAuszahlung in accountIds)
            {
                // Each payout entry gets its own session, so every lookup and Save happens apart
                // from the others.
                using (Session session = new Session())
                {
                    if (notifyProgress != null)
                    {
                        notifyProgress(i, string.Format("[{0}] {1}, {2} - {3}", mitarbeiterAuszahlung.PersNr, mitarbeiterAuszahlung.Name, mitarbeiterAuszahlung.Vorname, mitarbeiterAuszahlung.KeyAuszahlung));
                    }

                    sal_mitarbeiterauszahlung auszahlung = _mitarbeiterAuszahlungDao.GetAuszahlung(session, mitarbeiterAuszahlung);

                    // A missing payout record is logged and skipped without incrementing i, so the
                    // next entry reports the same index.
                    if (auszahlung == null)
                    {
                        Logger.Debug(string.Format("Keine Mitarbeitzerauszahlung mit mitarbeiter {0} und id:{1} gefunden", mitarbeiterAuszahlung.KeyMitarbeiter, mitarbeiterAuszahlung.KeyAuszahlung));
                        continue;
                    }

                    // Only the company account key changes; other payout fields keep their loaded
                    // values.
                    auszahlung.fk_firmakontonr = selected.kontoid;
                    auszahlung.Save();
                    i++;
                }
            }
        }
    }
}
