/*
 * Plain record of a Lohnart with its Id, an optional TypJahresAuswertung, StatistikKuerzel,
 * QstDetail and the QstKorr code; ToString leaves out QstDetail and QstKorr.
 */
using Commons;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public class Lohnart
    {
        public int Id { get; set; }

        public TypJahresAuswertung? TypJahresAuswertung { get; set; }

        public string StatistikKuerzel { get; set; }

        public string QstDetail { get; set; }

        /// <summary>
        /// Sally specific code to determine if the lohnart shall be part of the qst-base calculation.
        /// </summary>
        public int QstKorr { get; set; }

        public override string ToString()
        {
            return $"Lohnart[Id:{Id}, TypJahresAuswertung:{TypJahresAuswertung}, StatistikKuerzel:{StatistikKuerzel}]";
        }
    }
}
