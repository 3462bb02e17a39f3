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
        /// Runs in one separate transaction, so an exception from any employee is logged and
        /// rethrown and none of the changes are kept. Progress is reported before each employee,
        /// starting at 0.
        /// </summary>
        public void SetStelleLohncodes(List<PersBrowserStruct> selectedMitarbeiter, int? lohnauszahlungenProJahr, List<ReserveLohncode> lohncodes, Action<int?, string> notifyProgress, Action<int> maxCountHandler)
        {
            Logger.Debug("Start setting Stelle Lohncodes");
            if (maxCountHandler != null)
            {
                maxCountHandler(selectedMitarbeiter.Count);
            }
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                int i = 0;
                foreach (PersBrowserStruct mitarbeiter in selectedMitarbeiter)
                {
                    if (notifyProgress != null)
                    {
                        notifyProgress(i, "[" + mitarbeiter.PersNr + "] " + mitarbeiter.Name + ", " + mitarbeiter.Vorname);
                    }

                    sal_mitarbeiter mitarbeiterObject = session.GetObjectByKey<sal_mitarbeiter>(mitarbeiter.PkInt);

                    // Employees without a tariff are skipped. The counter is not increased for
                    // them, so later employees reuse the same progress index.
                    if (mitarbeiterObject.FK_TARIFNR == null)
                    {
                        Logger.Info("Mitarbeiter {0} (Id: {1}) has no tariff, but the option to assign lohncodes via tariff was activated. Therefore, it was not processed.", mitarbeiterObject.Name, mitarbeiterObject.Oid);
                        continue;
                    }
                
                    // The payouts-per-year value is written even when it is null.
                    mitarbeiterObject.FK_LOHNAUSZAHLUNGEN = lohnauszahlungenProJahr;
                    ((XPBaseObject)mitarbeiterObject).Save();

                    foreach (ReserveLohncode reserveLohncode in lohncodes)
                    {
                        // One tariff value is added per reserve wage code. ZUSATZWERT is payouts
                        // per year times Wert, for example 13 × 100 = 1300. If either factor is
                        // null, the result is null.
                        lohntarifatevalue atevalue = new lohntarifatevalue
                        {
                            FK_LOHNTARIF = mitarbeiterObject.FK_TARIFNR,
                            FK_LOHNCODE = session.GetObjectByKey<lohncodes>(reserveLohncode.PkInt),
                            ZUSATZWERT = lohnauszahlungenProJahr * reserveLohncode.Wert
                        };
                        ((XPBaseObject)atevalue).Save();
                    }
                    i++;
                }
            }, e =>
            {
                Logger.ErrorException("Error during setting Stelle Lohncodes!", e);
                throw e;
            }, true);
        }

        public void ExecuteMutation(List<MitarbeiterMitLc> selectedMitarbeiter, DateTime dateTime, IdMappingContainerEntry mappingEntry, Action<int?, string> notifyProgress, Action<int> maxCountHandler)
        {
            Logger.Debug(string.Format("Start migrating {0} Mitarbeiter Lohncodes", selectedMitarbeiter.Count));

            if (maxCountHandler != null)
            {
                maxCountHandler(selectedMitarbeiter.Count);
            }

            // There is no shared transaction here. Each employee is migrated by its own call, so a
            // failure part way leaves the earlier employees already migrated.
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
                // The maximum is reported as count + 1, so the progress never reaches that last
                // step within this method.
                maxCountHandler(selectedMitarbeiter.Count+1);
            }

            int i = 0;
            using (Session session = new Session())
            {
                // Only employees found by their keys are loaded and updated. The same fund object
                // is loaded again for every employee.
                List<sal_mitarbeiter> mitarbeitersObjects = _mitarbeiterDao.ByPKs(session, selectedMitarbeiter.Select(x => x.PkInt).ToList());
                foreach (sal_mitarbeiter mitarbeiter in mitarbeitersObjects)
                {
                    if (notifyProgress != null)
                    {
                        notifyProgress(i, "[" + mitarbeiter.PersNr + "] " + mitarbeiter.Name + ", " + mitarbeiter.Vorname);
                    }

                    mitarbeiter.FK_FAK = session.GetObjectByKey<sal_familienak>(fakId);
                    ((XPBaseObject) mitarbeiter).Save();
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
                // The maximum is again count + 1. Payouts that are not found are skipped without
                // increasing the counter.
                maxCountHandler(accountIds.Count+1);
            }

            int i = 0;
            foreach (MitarbeiterMitAuszahlung mitarbeiterAuszahlung in accountIds)
            {
                // A new session is opened per payout, so each change is saved on its own. An
                // exception leaves the earlier changes in place.
                using (Session session = new Session())
                {
                    if (notifyProgress != null)
                    {
                        notifyProgress(i, string.Format("[{0}] {1}, {2} - {3}", mitarbeiterAuszahlung.PersNr, mitarbeiterAuszahlung.Name, mitarbeiterAuszahlung.Vorname, mitarbeiterAuszahlung.KeyAuszahlung));
                    }

                    sal_mitarbeiterauszahlung auszahlung = _mitarbeiterAuszahlungDao.GetAuszahlung(session, mitarbeiterAuszahlung);

                    if (auszahlung == null)
                    {
                        Logger.Debug(string.Format("Keine Mitarbeitzerauszahlung mit mitarbeiter {0} und id:{1} gefunden", mitarbeiterAuszahlung.KeyMitarbeiter, mitarbeiterAuszahlung.KeyAuszahlung));
                        continue;
                    }

                    // The bank account is set through the raw key from the selected company
                    // account, not through a loaded object.
                    auszahlung.fk_firmakontonr = selected.kontoid;
                    ((XPBaseObject) auszahlung).Save();
                    i++;
                }
            }
        }
    }
}
