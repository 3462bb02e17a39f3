/*
 * Mutable QST correction with BetrifftDatum and MeldeDatum, a QSTKorrekturTyp, a comment, and
 * old/new pairs for Lohn, Ansatz, Abzug, Kinder and code, plus a Betrag.
 */
using Commons;
using System;

namespace MIVORIO.BIZ.Qst2021.API
{
    public interface IQstCorrection
    {
        int Id { get; set; }
        DateTime BetrifftDatum { get; set; }

        DateTime MeldeDatum { get; set; }
        QSTKorrekturTyp Typ { get; set; }
        string Kommentar { get; set; }

        #region Lohncode
        /// <summary>
        /// Every old/new numeric pair is nullable, so values a correction does not touch can stay
        /// null.
        /// </summary>
        double? NewLohn { get; set; }

        double? OldLohn { get; set; }
        #endregion 

        #region QSTAnsatz
        double? NewAnsatz { get; set; }

        double? OldAnsatz { get; set; }
        #endregion 

        #region Abzug
        double? NewAbzug { get; set; }

        double? OldAbzug { get; set; }
        #endregion 

        int? OldKinder { get; set; }
        int? NewKinder { get; set; }

        string NewCode { get; set; }
        string OldCode { get; set; }
        double Betrag { get; set; }

        /// <summary>
        /// Source, Canton and QstTyp are get-only and tie the correction to its sal_mitarbQstKorr
        /// row, while Calculated remains settable.
        /// </summary>
        sal_mitarbQstKorr Source { get; }

        string Canton { get; }
        QSTTyp QstTyp { get; }
        bool Calculated { get; set; } 
    }
}
