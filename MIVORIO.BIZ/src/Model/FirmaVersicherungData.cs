/*
 * Maps one sal_firmaversicherungen row to a model keyed by the composite FirmaversicherungenKey.
 * Descriptions, comments and PG are trimmed, and the numeric value and archive flag are copied.
 * CodeNr and ToString both read from the key, so Id must be set before either is used.
 */
using System;
using Commons;
using Commons.API;
using Commons.API.i18n;
using Payroll.Model;
using MIVORIO.BIZ.Dao;
using Type = System.Type;

namespace MIVORIO.BIZ.Model
{
    public class FirmaVersicherungData : IModel<FirmaversicherungenKey>, I18nBezeichnung, I18nKommentar
    {
        public FirmaVersicherungData() { }

        public FirmaVersicherungData(sal_firmaversicherungen source)
        {
            Id = source.key;
            // Keeps only the history key of the referenced record.
            FkVersicherungenHist = source.fk_versicherungenHist.key_versicherungshist;
            Bezeichnung0 = source.Bezeichnung0.SecureTrim();
            Bezeichnung1 = source.Bezeichnung1.SecureTrim();
            Bezeichnung2 = source.Bezeichnung2.SecureTrim();
            Bezeichnung3 = source.Bezeichnung3.SecureTrim();
            Kommentar0 = source.Kommentar0.SecureTrim();
            Kommentar1 = source.Kommentar1.SecureTrim();
            Kommentar2 = source.Kommentar2.SecureTrim();
            Kommentar3 = source.Kommentar3.SecureTrim();
            Wert = source.wert;
            PG = source.PG.SecureTrim();
            Archived = source.Archived;
        }

        /// <summary>
        /// Derived and not stored, so it always follows the current Id. Changing Id changes CodeNr.
        /// </summary>
        public Int32 CodeNr
        {
            get
            {
                return Id.codenummer;
            }
        }

        public FirmaversicherungenKey Id { get; set; }

        public Int32 FkVersicherungenHist { get; set; }

        public String Bezeichnung0 { get; set; }

        public String Bezeichnung1 { get; set; }

        public String Bezeichnung2 { get; set; }

        public String Bezeichnung3 { get; set; }

        public String Kommentar0 { get; set; }

        public String Kommentar1 { get; set; }

        public String Kommentar2 { get; set; }

        public String Kommentar3 { get; set; }

        public Double Wert { get; set; }

        public String PG { get; set; }

        public Boolean Archived { get; set; }

        public override string ToString()
        {
            // Shows the insurance part and the code number of the composite key.
            return String.Format("FirmaVersicherungData[Id:{0},{1}]", Id.fk_versicherung, Id.codenummer);
        }
    }
}
