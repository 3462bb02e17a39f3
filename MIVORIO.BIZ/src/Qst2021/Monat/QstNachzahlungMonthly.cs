/*
 * Builds a Monatsmodell Nachzahlung entry seeded from the model's entry for the leave date, and
 * throws ShouldNotHappenException when none exists. Its SB Lohn adds the leave entry's own SB
 * Lohn, unless that entry has a different model type. In that case only this entry's prorated
 * periodic Lohn and its aperiodic Lohn count.
 */
using System;
using Commons;
using JetBrains.Annotations;
using NLog;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;

namespace MIVORIO.BIZ.Qst2021.Monat
{
    internal class QstNachzahlungMonthly : QstMonthlyEntry
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IQstModelEntry _lastEntry;

        private readonly bool _hasModelChanged;
        public QstNachzahlungMonthly([NotNull] IQstModel model, DateTime leaveDate, sal_mitarbQstCodeHist hist)
            : base(model)
        {
            // Unlike in the yearly entry, QstTage keeps this default because the constructor does
            // not copy the leave entry's QstTage.
            QstTage = QstModelBuilder.QST_TAGE_DEFAULT_MONTHLY;
            ModelType = ModelType.Monatsmodell;
            QstCodeHist = hist;
            _lastEntry = model.FindNode(leaveDate)?.Value;
            if (_lastEntry == null)
            {
                throw new Commons.Exceptions.ShouldNotHappenException($"Keine QST Berechnung für Person {model.Person}, Monat {leaveDate:MM.yyyy}");
            }
            _hasModelChanged = !_lastEntry.ModelType.Equals(ModelType);
            AndereBeschäftigung = _lastEntry.AndereBeschäftigung;
            Canton = _lastEntry.Canton;
            QstCode = _lastEntry.QstCode;
            BeschäftigungsgradAndere = _lastEntry.BeschäftigungsgradAndere;
            Beschäftigungsgrad = _lastEntry.Beschäftigungsgrad;
            SvTage = _lastEntry.SvTage;
            QstTageCH = _lastEntry.QstTageCH;
            // The copied value is written straight into the inherited cache field.
            _arbeitsTageEffektiv = _lastEntry.ArbeitsTageEffektiv;
            QstTageKumuliert = _lastEntry.QstTageKumuliert;

            QstCHTageKumuliert = _lastEntry.QstCHTageKumuliert;
            ArbeitsTageEffKum = _lastEntry.ArbeitsTageEffKum;
        }

        public override DataType DataType => DataType.Nachzahlung;

        public override double GetQstSBLohn()
        {
            // Periodic Lohn is scaled by QstTage over SvTage, e.g. QstTage twice SvTage doubles
            // it. Zero SvTage gives infinity or NaN.
            double qstPeriodischProzent = System.Convert.ToDouble(QstTage) / System.Convert.ToDouble(SvTage);
            var qstPeriodischSBLohn = GetQSTLohnPeriodisch() * qstPeriodischProzent;
            var qstAPeriodischSBLohn = GetQSTLohnAperiodisch();

            if (_hasModelChanged) // it is the first month, which have been changed get the data from dummy entry
            {
                return qstPeriodischSBLohn + qstAPeriodischSBLohn;
            }

            // Adding the leave entry's SB Lohn makes the result cumulative over the leave month
            // and this entry.
            var holdPeriodischSalary = _lastEntry.GetQstSBLohn();
            return holdPeriodischSalary + qstPeriodischSBLohn + qstAPeriodischSBLohn;
        }

        public override string ToString()
        {
            return string.Format("QstNachzahlungMonthlyEntry[Month {0}, Code:{1}]", Month, QstCode);
        }
    }
}
