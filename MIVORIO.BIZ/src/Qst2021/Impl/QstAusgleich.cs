/*
 * Data holder for one settlement (Ausgleich) of a tax code and month. A yearly entry keys it by
 * QstCode in its mappings, and its tax wage is simply the settlement amount.
 */
using System;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Jahr;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    internal class QstAusgleich : IQstAusgleich
    {
        private readonly IQstModel _model;

        public QstAusgleich(IQstModel model)
        {
            _model = model;
        }

        public DateTime MeldeDatum { get; set; }
        public DateTime Date { get; set; }
        public string QstCode { get; set; }
        public double Ausgleich { get; set; }
        public double SatzbestimmendesEinkommen { get; set; }

        /// <summary>
        /// Kann erst initialisiert werden, wenn das Model aktualisiert wurde.
        /// </summary>
        public IQstAnsatz QstAnsatz { get; set; }

        /// <summary>
        /// Returns Ausgleich unchanged, with no rate applied.
        /// </summary>
        public double GetQSTLohn()
        {
            return Ausgleich;
        }

        public override string ToString()
        {
            // The hash code tells apart instances whose fields are equal in log output.
            return $"QstAusgleich[Hash:{GetHashCode()}, MeldeDatum:{MeldeDatum}, Month:{Date}, Ausgleich:{Ausgleich}, QstCode:{QstCode}]";
        }
    }
}
