/*
 * Computes, for one QstCode and month, the difference between the Qst value from applying the
 * given Ansatz to the cumulative Qst Lohn and the Qst Betrag summed up to the previous node of the
 * model. The value is calculated on the first read of Ausgleich and then cached for the object's
 * lifetime, so later model changes are not reflected.
 */
using System;
using Commons;
using JetBrains.Annotations;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;

namespace MIVORIO.BIZ.Qst2021.Jahr
{
    internal class QstAusgleich : IQstAusgleich
    {
        private readonly IQstModel _model;
        private double? _ausgleich;

        internal QstAusgleich([NotNull] IQstModel model, DateTime date, string qstCode,
            [NotNull] IQstAnsatz ansatz)
        {
            _model = model;
            Date = date;
            QstCode = qstCode;
            QstAnsatz = ansatz;
        }

        public DateTime Date { get; }

        public string QstCode { get; }

        public IQstAnsatz QstAnsatz { get; }

        public double Ausgleich
        {
            get
            {
                if (!_ausgleich.HasValue)
                {
                    _ausgleich = CalculateAusgleich();
                }
                return _ausgleich.Value;
            }
        }

        /// <summary>
        /// Example: the cumulative Lohn gives 1200 under the Ansatz and the previous node's Betrag
        /// sum is 1000, so Ausgleich is 200. The first node of the model yields 0.
        /// </summary>
        private double CalculateAusgleich()
        {
            var thisNode = _model.FindNode(Date);
            if (thisNode.Previous == null)
            {
                // no previous value found
                return 0;
            }
            var currLohnKum = _model.GetQstLohnKumByCode(thisNode.Value.Date, QstCode);
            var currAnsatz = QstUtils.CalculateQstValue(QstAnsatz, currLohnKum);

            var prevSum = _model.GetQstBetragSumByCode(thisNode.Previous.Value.Date, QstCode);

            return currAnsatz - prevSum;
        }

        public override string ToString()
        {
            return $"QstAusgleich[Month {Date:MM.yyyy}, Code:{QstCode}]";
        }
    }
}
