/*
 * Derives a person's withholding-tax rate, either a percentage or a fixed amount, and turns it
 * into money. One GetAnsatz overload reads the rate from existing sal_jahr calculation rows. The
 * other picks the rate by the history's FK_qst mode, taking it from the IQstTarif or from a
 * salary-mask field read through the DAO resolved from the Bootstrapper. CalculateQstValue then
 * applies the rate to a wage, and GetDeduction sums row amounts for given wage types. All members
 * are static and share no state apart from the logger.
 */
using Commons;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Qst2021.API;
using QstTarifService.API.Model;
using MIVORIO.BIZ.ioc;
using NLog;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    public class QstUtils
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Field index passed to GetData in both salary-mask modes (3 and 4).
        /// </summary>
        private static int SALAER_QSTABZUG_INDEX = 5025;

        /// <summary>
        /// PROZENT returns qstLohn * Ansatz / 100, e.g. 5000 with 8 gives 400. VALUE returns the
        /// fixed amount whatever the wage. A null ansatz or any other type gives 0.
        /// </summary>
        public static double CalculateQstValue(IQstAnsatz ansatz, double qstLohn)
        {
            switch (ansatz?.Type)
            {
                case QstAnsatzType.PROZENT: return qstLohn * ansatz.Ansatz / 100;
                case QstAnsatzType.VALUE: return ansatz.Ansatz;
            }
            return 0;
        }

        public static double GetDeduction(List<sal_jahr> berechnungen, List<int> lohnarten)
        {
            if (berechnungen.IsNullOrEmpty())
            {
                Logger.Debug("Kann nicht QST deduction ermitteln, keine Berechnungen vorhanden");
                return 0;
            }

            // Sums Betrag of every row whose FK_Lohnart appears in lohnarten. A repeated id in
            // lohnarten doesn't double a row. If nothing matches, the result is 0.
            return berechnungen.Where(x => lohnarten.Contains(x.FK_Lohnart)).Sum(x => x.Betrag);
        }

        public static IQstAnsatz GetAnsatz(List<sal_jahr> berechnungen)
        {
            if (berechnungen.IsNullOrEmpty())
            {
                Logger.Debug("Kann nicht QST Tarif ermitteln, keine Berechnungen vorhanden");
                return null;
            }

            // Only the first matching row of each kind is used, and its Einheit holds the rate.
            var qstTarif = berechnungen.FirstOrDefault(x => x.FK_Lohnart == (int)QstLohnarten.QST_Ansatz_Prozent);
            var qstTarifFr = berechnungen.FirstOrDefault(x => x.FK_Lohnart == 100740);

            // When both rows exist, the fixed-amount row (wage type 100740) wins over the percent
            // row.
            if (qstTarifFr != null)
            {
                return new QstAnsatz() { Ansatz = qstTarifFr.Einheit, Type = QstAnsatzType.VALUE };
            }
            else if (qstTarif != null)
            {
                return new QstAnsatz() { Ansatz = qstTarif.Einheit, Type = QstAnsatzType.PROZENT };
            }

            return null;
        }

        /// <summary>
        /// Verrechnet in der Masterlohnart jeweils den Ist-Prozent-Tarif, wenn das Feld "Tarif %" gesetzt ist, 
        /// oder den Ist-sFr-Tarif, wenn das Feld "Tarif sFr." gesetzt ist.
        /// </summary>
        public static IQstAnsatz GetAnsatz(sal_mitarbQstCodeHist hist, PersStruct person, int stelleId, IQstTarif tarif, int salaryCycleId)
        {
            if (hist == null)
            {
                Logger.Debug($"Kann nicht QST Tarif ermitteln, kein QST-History für Person {person} vorhanden");
                return null;
            }

            // 0 marks the person as not liable. Modes 1–4 are handled below, and any other value
            // falls through to null.
            if (hist.FK_qst == 0)
            {
                Logger.Debug($"Person {person} ist nicht QST-Relevant");
                return null;
            }

            // Tarif-% bestimmen
            if (hist.FK_qst == 1)
            {
                Logger.Debug($"Mitarbeiter {person}: Tarif % {tarif?.Steuerpr}");

                // With no tariff, a zero rate of this mode's own type is returned instead of null,
                // so CalculateQstValue yields 0.
                if (tarif == null)
                    return new QstAnsatz() { Ansatz = 0, Type = QstAnsatzType.PROZENT };

                // Mode 1 prefers the percentage and falls back to the fixed amount when Steuerpr
                // is not positive. Mode 2 mirrors this.
                if (tarif.Steuerpr > 0)
                    return new QstAnsatz() { Ansatz = tarif.Steuerpr, Type = QstAnsatzType.PROZENT };

                return new QstAnsatz() { Ansatz = tarif.Steuerfr, Type = QstAnsatzType.VALUE };
            }
            // Tarif-sFr bestimmen
            else if (hist.FK_qst == 2)
            {
                Logger.Debug($"Mitarbeiter {person}: Tarif sFr {tarif?.Steuerfr}");

                if (tarif == null)
                    return new QstAnsatz() { Ansatz = 0, Type = QstAnsatzType.VALUE };

                if (!(tarif.Steuerfr > 0))
                    return new QstAnsatz() { Ansatz = tarif.Steuerpr, Type = QstAnsatzType.PROZENT };

                return new QstAnsatz() { Ansatz = tarif.Steuerfr, Type = QstAnsatzType.VALUE };
            }
            // Aus Salärmaske Prozent lesen
            else if (hist.FK_qst == 3)
            {
                Logger.Debug($"Mitarbeiter {person}: Tarif % Salärmaske");

                // Modes 3 and 4 read the same field for this stelle and salary cycle and differ
                // only in how the value is typed.
                var quellensteuer = ioc.Bootstrapper.GetInstance<SalärFeldHistoryDao>().GetData(stelleId, salaryCycleId, SALAER_QSTABZUG_INDEX);
                return new QstAnsatz() { Type = QstAnsatzType.PROZENT, Ansatz = quellensteuer };
            }
            // Aus Salärmaske Fixbetrag lesen
            else if (hist.FK_qst == 4)
            {
                Logger.Debug($"Mitarbeiter {person}: Tarif sFr Salärmaske");

                var quellensteuer = ioc.Bootstrapper.GetInstance<SalärFeldHistoryDao>().GetData(stelleId, salaryCycleId, SALAER_QSTABZUG_INDEX);
                return new QstAnsatz() { Type = QstAnsatzType.VALUE, Ansatz = quellensteuer };
            }

            return null;
        }
    }
}
