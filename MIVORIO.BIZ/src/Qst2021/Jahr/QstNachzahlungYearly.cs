/*
 * Builds a Jahresmodell Nachzahlung entry seeded from the model's entry for the given leave date,
 * and throws ShouldNotHappenException when there is no such entry. The constructor copies that
 * entry's employment data, day counts and cumulative SB Lohn totals. GetQstSBLohn scales the
 * cumulative periodic SB Lohn to a yearly base and adds the aperiodic parts. The Qst Betrag is the
 * Ansatz applied to GetQSTLohn, for any code requested.
 */
using System;
using Commons.Exceptions;
using JetBrains.Annotations;
using NLog;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;

namespace MIVORIO.BIZ.Qst2021.Jahr
{
    internal class QstNachzahlungYearly : QstYearEntry
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IQstModel _model;
        private readonly IQstModelEntry _lastEntry;
        private readonly DateTime _leaveDate;

        public QstNachzahlungYearly([NotNull]IQstModel model, DateTime leaveDate, sal_mitarbQstCodeHist hist)
            : base(model)
        {
            // This yearly default is always overwritten by the leave entry's QstTage below,
            // because the constructor throws when no entry is found.
            QstTage = QstModelBuilder.QST_TAGE_DEFAULT_YEARLY;
            ModelType = ModelType.Jahresmodell;
            QstCodeHist = hist;
            _model = model;
            _leaveDate = leaveDate;

            // A missing node and a node without a value both end in the exception.
            var entry = _model.FindNode(_leaveDate)?.Value;
            _lastEntry = entry ?? throw new ShouldNotHappenException($"Keine QST Berechnung für Person {_model.Person}, Monat {_leaveDate:MM.yyyy}");
            AndereBeschäftigung = _lastEntry.AndereBeschäftigung;
            Canton = _lastEntry.Canton;
            QstCode = _lastEntry.QstCode;
            BeschäftigungsgradAndere = _lastEntry.BeschäftigungsgradAndere;
            Beschäftigungsgrad = _lastEntry.Beschäftigungsgrad;
            QstTage = _lastEntry.QstTage;
            SvTage = _lastEntry.SvTage;
            QstTageCH = _lastEntry.QstTageCH;
            ArbeitsTageEffektiv = _lastEntry.ArbeitsTageEffektiv;
            QstTageKumuliert = _lastEntry.QstTageKumuliert;
            QstCHTageKumuliert = _lastEntry.QstCHTageKumuliert;
            ArbeitsTageEffKum = _lastEntry.ArbeitsTageEffKum;
            SBPeriodischLohnKum = _lastEntry.SBPeriodischLohnKum;
            SBAperiodischLohnKum = _lastEntry.SBAperiodischLohnKum;
        }

        protected override double CalculateQSTBetrag()
        {
            var lohn = GetQSTLohn();
            return QstUtils.CalculateQstValue(Ansatz, lohn);
        }

        /// <summary>
        /// The code is not checked; every code yields the full amount.
        /// </summary>
        protected override double CalculateBetragByCode(string code)
        {
            return CalculateQSTBetrag();
        }

        public override DataType DataType => DataType.Nachzahlung;

        public override double GetQstSBLohn()
        {
            Logger.Debug("GetQstSBLohn()..");

            var currentPeriodischSBLohn = GetQSTLohnPeriodisch();
            Logger.Debug($"currentPeriodisch:{currentPeriodischSBLohn}");

            var currentAPeriodischSBLohn = GetQSTLohnAperiodisch();
            Logger.Debug($"currentAPeriodisch:{currentAPeriodischSBLohn}");

            var lastEntryPeriodischKum = _lastEntry.SBPeriodischLohnKum;
            Logger.Debug($"lastEntryPeriodischKum:{lastEntryPeriodischKum}");

            var lastEntryAperiodischKum = _lastEntry.SBAperiodischLohnKum;
            Logger.Debug($"lastEntryAperiodischKum:{lastEntryAperiodischKum}");

            // Cumulative periodic wages are scaled by the yearly base of 360 days over the leave month's
            // cumulative SV days, e.g. 360 / 180 = 2. Zero cumulative SV days make the factor
            // infinite or NaN.
            var factor = 360d / Convert.ToDouble(_lastEntry.SvTageKumuliert);
            Logger.Debug($"factor:{factor}");

            // Only the periodic parts are scaled. Example: current 1000 plus cumulative 17000,
            // with factor 2, gives 36000; adding current aperiodic 500 and cumulative 1500 gives
            // 38000.
            double qstSbLohn = (currentPeriodischSBLohn+ lastEntryPeriodischKum ) * factor + currentAPeriodischSBLohn + lastEntryAperiodischKum;
            Logger.Debug($"QstSBLohn:{qstSbLohn}");

            return qstSbLohn;
        }

        public override string ToString()
        {
            return $"QstNachzahlungYearlyEntry[Month {Month}, Code:{QstCode}]";
        }
    }

}
