/*
 * Placeholder monthly entry that fills a gap in the model. Every calculation hook returns zero and
 * the rate is a private zero-valued VALUE rate, so the entry adds nothing to any amount or sum.
 */
using System;
using Commons;
using MIVORIO.BIZ.Qst2021.API;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    /// <summary>
    /// um Lücken abzudecken benutzt ein EmptyModelEntry
    /// </summary>
    public class EmptyModelEntry : QstModelEntryBase
    {
        /// <summary>
        /// Date and canton come from the caller. All day counts are set to zero, so day-based
        /// calculations on this entry yield nothing.
        /// </summary>
        public EmptyModelEntry(IQstModel model, DateTime date, string canton) : base(model)
        {
            Date = date;
            DataType = DataType.MonthlyData;
            ModelType = ModelType.Monatsmodell;

            Ansatz = new EmptyAnsatz();
            Canton = canton;

            ArbeitsTageEffektiv = 0;
            QstTage = 0;
            QstTageCH = 0;
            SvTage = 0;
        }

        public override DataType DataType { get; }

        protected override double CalculateQSTBetrag()
        {
            return 0;
        }

        protected override double CalculateBetragByCode(string code)
        {
            return 0;
        }

        protected override IQstAnsatz CalculateAnsatzByCode(string code)
        {
            // A new zero rate is returned for every code, so callers never share one instance.
            return new EmptyAnsatz();
        }

        protected override double CalculateSatzbestimmendesEinkommen()
        {
            return 0;
        }

        public override string ToString()
        {
            return $"EmptyModelEntry[Month {Month}, Code:{QstCode}]";
        }

        /// <summary>
        /// Rate whose Ansatz keeps its default of 0 and whose type is a fixed amount rather than a
        /// percentage.
        /// </summary>
        private class EmptyAnsatz : IQstAnsatz
        {
            public double Ansatz { get; set; }

            public QstAnsatzType Type { get; set; } = QstAnsatzType.VALUE;
        }
    }
}
