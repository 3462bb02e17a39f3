/*
 * Copies one sal_dynsuva row into a standalone accident insurance model. Codes, descriptions and
 * remarks are trimmed, and the six rate fields are copied unchanged. No equality or ordering is
 * defined, so instances compare by reference.
 */
using System;
using Commons.API.i18n;
using Payroll.Model;
using Commons;
using Commons.API;
using MIVORIO.BIZ;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class DynUvg : I18nBezeichnung, I18nBemerkung, IDynVers
    {
        public DynUvg() { }

        public DynUvg(sal_dynsuva source)
        {
            Id = source.Id;
            // Keeps only the key of the referenced history record.
            VersicherungHistory = source.fk_versichhist.Id;            
            Zeile = source.Zeile;
            Code = source.Code.SecureTrim();
            Bezeichnung0 = source.Bezeichnung0.SecureTrim();
            Bezeichnung1 = source.Bezeichnung1.SecureTrim();
            Bezeichnung2 = source.Bezeichnung2.SecureTrim();
            Bezeichnung3 = source.Bezeichnung3.SecureTrim();
            Bemerkung0 = source.Bemerkung0.SecureTrim();
            Bemerkung1 = source.Bemerkung1.SecureTrim();
            Bemerkung2 = source.Bemerkung2.SecureTrim();
            Bemerkung3 = source.Bemerkung3.SecureTrim();
            Archived = source.Archived;
            // The BUAG and NBUAN/NBUAG values are copied as stored, one pair per suffix _m and _w.
            BUAG_m = source.BUAG_m;
            BUAG_w = source.BUAG_w;
            NBUAN_m = source.NBUAN_m;
            NBUAN_w = source.NBUAN_w;
            NBUAG_m = source.NBUAG_m;
            NBUAG_w = source.NBUAG_w;
        }

        public override string ToString()
        {
            // Lists only Id and line number, enough to find the row again.
            return String.Format("DynUvg[Id:{0}, Zeile:{1}]", Id, Zeile); 
        }

        public Int32? Id { get; set; }

        public Int32 VersicherungHistory { get; set; }

        public Int32 Zeile { get; set; }

        public String Code { get; set; }

        public String Bezeichnung0 { get; set; }

        public String Bezeichnung1 { get; set; }

        public String Bezeichnung2 { get; set; }

        public String Bezeichnung3 { get; set; }

        public String Bemerkung0 { get; set; }

        public String Bemerkung1 { get; set; }

        public String Bemerkung2 { get; set; }

        public String Bemerkung3 { get; set; }

        public Boolean Archived { get; set; }

        public Double BUAG_m { get; set; }

        public Double BUAG_w { get; set; }

        public Double NBUAN_m { get; set; }

        public Double NBUAN_w { get; set; }

        public Double NBUAG_m { get; set; }

        public Double NBUAG_w { get; set; }

    }
}
