/*
 * Describes one payout entry of an employee, linked to that employee by fk_mitarbeiter and
 * carrying a prioritaet number, an optional fixbetrag and an optional vondatum/bisdatum range. The
 * region below adds name, address and amount fields that are filled for the view. ToString prints
 * only the identifying fields.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    public class MitarbeiterAuszahlungStruct
    {
        public int fk_mitarbeiter { get; set; }

        public int auszahlungsid { get; set; }
        public int? fk_firmakontonr { get; set; }
        public int? fk_firmakontonrfirma { get; set; }
        public int prioritaet { get; set; }
        public int? auszahlungstyp { get; set; }
        public int? dta_art { get; set; }
        public string kontonr { get; set; }
        public int? fk_clearingnr { get; set; }
        public double? fixbetrag { get; set; }
        public DateTime? vondatum { get; set; }
        public DateTime? bisdatum { get; set; }

        #region ZusätzlicheFelder für die View AuszahlungMitarbeiterStruct.

        public int? FK_Anrede { get; set; }
        public string Name { get; set; }
        public string Zusatz { get; set; }
        public string Strasse { get; set; }
        public string HouseNr { get; set; }
        public string DTAText { get; set; }
        public int? FK_PlzOrtNr { get; set; }
        public int? Beguenstigter { get; set; }
        public int? auszahlungsart { get; set; }
        public int? Gutschriftsanzeige { get; set; }
        public double? betrag { get; set; }
        public int? Iban { get; set; }
        public string zielnation { get; set; }

        #endregion

        public override string ToString()
        {
            // For mitarbeiter 12, prio 1, auszahlungsid 3 and kontonr "K1" the result is
            // "MitarbeiterAuszahlungStruct[mitarbeiter:12, prio:1, auszahlungsid:3,konto K1]",
            // with no space after the third comma.
            return string.Format("MitarbeiterAuszahlungStruct[mitarbeiter:{0}, prio:{1}, auszahlungsid:{2},konto {3}]", fk_mitarbeiter, prioritaet, auszahlungsid, kontonr);
        }
    }
}
