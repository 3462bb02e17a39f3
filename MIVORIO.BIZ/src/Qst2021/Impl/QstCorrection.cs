/*
 * Wraps a stored withholding-tax correction record. The constructor copies the record's fields
 * into plain properties, taking the dates from the linked payroll runs and turning the canton key
 * into a short name. The Source getter writes the edited properties back onto the same record
 * before returning it. The intended order is: construct from a record, change the properties, then
 * read Source to persist.
 */
using System;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Qst2021.API;
using Commons;
using Commons.Service;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    internal class QstCorrection : IQstCorrection
    {
        private readonly sal_mitarbQstKorr _source;
        /// <summary>
        /// Resolved from the container for each new instance. It maps the canton key to a short
        /// name in the constructor and the short name back to a key in Source.
        /// </summary>
        private readonly CantonService _cantonService = Bootstrapper.GetInstance<CantonService>();

        internal QstCorrection(sal_mitarbQstKorr source)
        {
            _source = source;
            // Both dates are read through the linked payroll runs, so both references must be set
            // on the record.
            Id = source.Key_mitarbQst;
            BetrifftDatum = source.fk_betrifftlohnlauf.abrechnungsdatum;
            MeldeDatum = source.fk_lohnlauf.abrechnungsdatum;
            // A correction without a type throws before the remaining fields are copied.
            if (!source.KorrekturTyp.HasValue)
            {
                throw new Commons.Exceptions.ManagedException($"QST-Korrektur {source.Key_mitarbQst} hat kein Typ zugewiesen");
            }
            Typ = (QSTKorrekturTyp)source.KorrekturTyp.Value;
            Kommentar = source.Kommentar;
            OldLohn = source.QSTLohnOld;
            NewLohn = source.QSTLohnNew;
            OldAbzug = source.QSTAbzugOld;
            NewAbzug = source.QSTAbzugNew;
            NewAnsatz = source.QSTPsatzNew;
            OldAnsatz = source.QSTPsatzOld;
            NewCode = source.QSTCode;
            OldCode = source.QSTCodeOld;
            Canton = _cantonService.GetCantonShortName(source.fk_kanton);
            QstTyp = Convert(source.QSTLohnTyp);
            Calculated = source.Abgerechnet;
        }

        /// <summary>
        /// Maps the stored wage type. Null and any value other than 2 or 3 become an ordinary wage,
        /// so 2 gives Pauschale, 3 gives Einmalentschädigung and 5 gives Ordentlicher_Lohn.
        /// </summary>
        private QSTTyp Convert(int? source)
        {
            if (!source.HasValue)
            {
                return QSTTyp.Ordentlicher_Lohn;
            }

            switch (source.Value)
            {
                case 2: return QSTTyp.Pauschale;
                case 3: return QSTTyp.Einmalentschädigung;
                default: return QSTTyp.Ordentlicher_Lohn;
            }
        }

        /// <summary>
        /// Leaves the wrapped record unset, and the Source getter needs one.
        /// </summary>
        internal QstCorrection()
        {
        }

        public int Id { get; set; }
        public DateTime BetrifftDatum { get; set; }
        public DateTime MeldeDatum { get; set; }
        public QSTKorrekturTyp Typ { get; set; }
        public string Kommentar { get; set; }
        public double? OldLohn { get; set; }
        public double? NewAnsatz { get; set; }
        public double? OldAnsatz { get; set; }
        public double? NewAbzug { get; set; }
        public double? OldAbzug { get; set; }
        public int? OldKinder { get; set; }
        public int? NewKinder { get; set; }
        public string NewCode { get; set; }
        public string OldCode { get; set; }
        public double? NewLohn { get; set; }
        /// <summary>
        /// Not loaded from the record; it is only written back to QSTAbzugNew.
        /// </summary>
        public double Betrag { get; set; }
        public string Canton { get; set; }
        public QSTTyp QstTyp { get; set; }
        public bool Calculated { get; set; }

        public sal_mitarbQstKorr Source
        {
            // Null amounts are stored as 0, and the canton short name is turned back into its key.
            get
            {
                _source.QSTLohnOld = OldLohn ?? 0;
                _source.QSTLohnNew = NewLohn ?? 0;
                _source.QSTAbzugOld = OldAbzug ?? 0;
                _source.QSTPsatzNew = NewAnsatz ?? 0;
                _source.QSTPsatzOld = OldAnsatz ?? 0;
                _source.QSTCode = NewCode;
                _source.QSTCodeOld = OldCode;
                _source.fk_kanton = (int?)_cantonService.GetCanton(Canton);
                // For one-time compensation corrections the stored new deduction is kept and
                // Betrag is not written.
                if (Typ != QSTKorrekturTyp.Einmalentschädigung)
                {
                    _source.QSTAbzugNew = Betrag;
                }
                _source.QSTLohnTyp = System.Convert.ToInt32(QstTyp);
                _source.Abgerechnet = Calculated;
                return _source;
            }
        }

        public override string ToString()
        {
            return $"QstCorrection[BetrifftDatum:{BetrifftDatum:MM.yyyy}, MeldeDatum:{MeldeDatum:MM.yyyy}, Typ:{Typ} , OldLohn:{OldLohn}, NewLohn:{NewLohn}]";
        }
    }
}
