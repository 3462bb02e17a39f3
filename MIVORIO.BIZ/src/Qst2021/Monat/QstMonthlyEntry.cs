/*
 * Calculates a monthly withholding-tax entry at run time by overriding the calculation hooks of
 * QstModelEntryBase. The constructor sets the monthly default for QstTage and the model type. A
 * rate and a tax amount are produced only for the entry's own QstCode. The tax amount falls to 0
 * when no tax code is assigned or no usable tariff exists.
 */
using System;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;
using NLog;

namespace MIVORIO.BIZ.Qst2021.Monat
{
    class QstMonthlyEntry : QstModelEntryBase
    {
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        public QstMonthlyEntry(IQstModel model): base(model)
        {
            QstTage = QstModelBuilder.QST_TAGE_DEFAULT_MONTHLY;
            ModelType = ModelType.Monatsmodell;
        }

        public override DataType DataType
        {
            get { return DataType.MonthlyData; }
        }

        public override string ToString() // debug
        {
            return string.Format("QstMonthlyEntry[Month {0}, Code:{1}]", Month, QstCode);
        }

        protected override double CalculateSatzbestimmendesEinkommen()
        {
            Logger.Debug("QstSatzbestimmendesEinkommen..");

            // Scales the periodic wage to the withholding-tax days and adds the aperiodic part
            // unscaled. Example: QstTage 30, SvTage 15, periodic 3000 and aperiodic 500 give 3000
            // * 2 + 500 = 6500. An SvTage of 0 makes the factor non-finite.
            double tameFactor = Convert.ToDouble(QstTage)/Convert.ToDouble(SvTage);
            double periSblv = GetQSTLohnPeriodisch()*tameFactor;
            Logger.Debug(string.Format("periodisch: {0}", periSblv));   


            double aperiSbl = GetQSTLohnAperiodisch();
            Logger.Debug(string.Format("aperiodisch: {0}", aperiSbl));   
           
            return aperiSbl + periSblv;
        }

        protected override IQstAnsatz CalculateAnsatzByCode(string code)
        {
            if (code == QstCode)
            {
                return
                    QstUtils.GetAnsatz(
                        QstCodeHist,
                        Model.Person,
                        EmploymentId,
                        QstTarif,
                        SalaryCycleId
                        );
            }

            return null;
        }

        protected override double CalculateBetragByCode(string code)
        {
            if (code == QstCode)
                return GetQSTBetrag();
            else
                return 0d;
        }

        protected override double CalculateQSTBetrag()
        {
            // An FK_qst of 0 returns 0 before the tariff is even checked.
            if (QstCodeHist.FK_qst == 0)
            {
                Logger.Debug("Person.Fk_qst not set");
                return 0;
            }

            var qstlohn = GetQSTLohn();
            
            // A missing tariff, or one whose Steuerfr and Steuerpr are both at most 0, gives 0 tax
            // instead of applying the rate.
            if (QstTarif == null || (QstTarif.Steuerfr <= 0 && QstTarif.Steuerpr <= 0))
            {
                Logger.Debug(string.Format("QSTAnsatz in Monat {0} für Person {1} => 0", Month, Model.Person));
                return 0d;
            }

            Logger.Debug(string.Format("QSTAnsatz in Monat {0} für Person {1} =>{2}", Month, Model.Person, Ansatz));
            
            return QstUtils.CalculateQstValue(Ansatz, qstlohn);
        }
    }
}
