/*
 * Yearly counterpart of the gap filler. The base constructor runs first, then the model type is
 * switched to the yearly model and the day counts are zeroed again. All amounts are zero and the
 * settlement (Ausgleich) operations do nothing, so the entry never holds settlements.
 */
using System;
using System.Collections.Generic;
using MIVORIO.BIZ.Qst2021.API;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    /// <summary>
    /// um Lücken abzudecken benutzt ein EmptyModelEntry
    /// </summary>
    public class EmptyModelYearEntry : EmptyModelEntry, IQstModelEntryYear
    {
        /// <summary>
        /// Always empty, because AddAusgleich never writes to it.
        /// </summary>
        public IReadOnlyDictionary<string, IQstAusgleich> AusgleichMappings { get; } = new Dictionary<string, IQstAusgleich>();


        public EmptyModelYearEntry(IQstModel model, DateTime date, string canton) : base(model, date, canton)
        {
            ModelType = ModelType.Jahresmodell;

            QstTage = 0;
            QstTageCH = 0;
            ArbeitsTageEffektiv = 0;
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

        /// <summary>
        /// Uses the shared QstAnsatz class instead of the base's private rate, with the same zero
        /// value and type.
        /// </summary>
        protected override IQstAnsatz CalculateAnsatzByCode(string code)
        {
            return new QstAnsatz()
            {
                Ansatz = 0,
                Type = QstAnsatzType.VALUE
            };
        }

        protected override double CalculateSatzbestimmendesEinkommen()
        {
            return 0;
        }

        /// <summary>
        /// Reports no settlement for any code and sets the output to null.
        /// </summary>
        public bool TryGetAusgleich(string code, out IQstAusgleich ausgleich)
        {
            ausgleich = null;
            return false;
        }

        /// <summary>
        /// Refuses every settlement by returning false, the same result QstYearEntry gives for a
        /// duplicate code.
        /// </summary>
        public bool AddAusgleich(IQstAusgleich qstAusgleich)
        {
            return false;
        }

        public double GetSumAusgleiche()
        {
            return 0;
        }
        
        public override string ToString()
        {
            return $"EmptyModelYearEntry[Month {Month}, Code:{QstCode}]";
        }
    }
}
