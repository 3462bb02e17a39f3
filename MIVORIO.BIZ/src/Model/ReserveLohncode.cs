using System;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Model that represents the following tables:
    /// - sal_mitarbeiterreslohncode
    /// </summary>
    public class ReserveLohncode
    {
        public ReserveLohncode()
        {
        }

        /// <summary>
        ///  Initialisiert eine neue Instanz mit benötigten Attributen
        /// </summary>
        /// <param name="source">Quelleninstanz</param>
        public ReserveLohncode(sal_mitarbeiterreslohncode source)
        {
            if (source == null)
            {
                return;
            }

            ResLohncodeNr = source.key.ResLohncodeNr;
            ResLohncodeWert = source.ResLohncodeWert;
            // The null-conditional operators have no effect here, because source is already known
            // to be non-null at this point.
            From = source?.fromdate;
            To = source?.todate;
            Bezeichnung = Firmareslohncode.Data(ResLohncodeNr);
        }

        /// <summary>
        /// The reslohncode Nr
        /// </summary>
        public int ResLohncodeNr { get; set; }

        /// <summary>
        /// The reslohncode Bezeichnung
        /// </summary>
        public string Bezeichnung { get; set; }

        /// <summary>
        /// The reslohncode Wert
        /// </summary>
        public int ResLohncodeWert { get; set; }

        /// <summary>
        /// The valid from date
        /// </summary>
        public DateTime? From { get; set; }

        /// <summary>
        /// The valid to date
        /// </summary>
        public DateTime? To { get; set; }

        /// <summary>
        /// The To date is not part of this text.
        /// </summary>
        public override string ToString()
        {
            return
                $"ReserveLohncode[ResLohncodeNr:{ResLohncodeNr}, ResLohncodeWert:{ResLohncodeWert}, From:{From:dd.MM.yyyy}]";
        }
    }
}
