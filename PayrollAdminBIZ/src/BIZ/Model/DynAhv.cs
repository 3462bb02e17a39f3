/*
 * One row tied to a VersicherungHistory entry and numbered by Zeile. It carries a Code, four
 * Bezeichnung and four Bemerkung texts, a LohnAb to LohnBis range, the four double amounts AnM,
 * AnW, AgM and AgW, and an Archived flag.
 */
using System;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class DynAhv : IDynAhv
    {
        public int? Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public int? UpdatedBy { get; set; }

        public int VersicherungHistory { get; set; }
        public int Zeile { get; set; }

        public string Code { get; set; }

        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }

        public double LohnAb { get; set; }
        public double LohnBis { get; set; }

        public double AnM { get; set; }
        public double AnW { get; set; }

        public double AgM { get; set; }
        public double AgW { get; set; }

        public string Bemerkung0 { get; set; }
        public string Bemerkung1 { get; set; }
        public string Bemerkung2 { get; set; }
        public string Bemerkung3 { get; set; }

        public bool Archived { get; set; }

        /// <summary>
        /// Only Id and Zeile appear in log output. String.Format prints a null Id as empty text, so
        /// a row with a null Id and Zeile 3 gives DynAhv[Id:, Zeile:3].
        /// </summary>
        public override string ToString()
        {
			return String.Format("DynAhv[Id:{0}, Zeile:{1}]", Id, Zeile);
        }
    }
}
