/*
 * Holds one address row keyed by fk_mitarbeiter and adressnr, as ToString shows, with validity
 * dates and insert audit fields.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    public class MitarbeiterAdressenStruct
    {
        public Int32 fk_mitarbeiter { get; set; }
        public Int32 adressnr { get; set; }
        public String zusatzbezeichnung { get; set; }
        public String strasse { get; set; }
        public string houseNr { get; set; }
        public String telefon1 { get; set; }
        public String telefon2 { get; set; }
        public Nullable<Int32> fk_plzort { get; set; }
        public Nullable<Int32> fk_adresstyp { get; set; }
        public Int32 lohnblattadresse { get; set; }
        public Nullable<Int32> qstadresse { get; set; }
        public Int32 sortorder { get; set; }
        public Nullable<DateTime> fromdate { get; set; }
        public Nullable<DateTime> todate { get; set; }
        public Nullable<DateTime> insertdate { get; set; }
        public String insertuser { get; set; }
        public String insertmachine { get; set; }

        /// <summary>
        /// Boolean view over the int column: any non-zero lohnblattadresse reads true, and setting
        /// writes exactly 1 or 0. Example: a stored 2 reads true, and writing that true back stores
        /// 1.
        /// </summary>
        public bool IsLohnblattAdresse
        {
            get { return Convert.ToBoolean(lohnblattadresse); }
            set { lohnblattadresse = Convert.ToInt32(value); }
        }

        public override string ToString()
        {
            // Shows the two key parts and the nullable address type, which prints empty when null.
            return string.Format(@"MitarbeiterAdressenStruct[Id: {0}/{1}, Typ: {2}]", fk_mitarbeiter, adressnr, fk_adresstyp);
        }
    }
}
