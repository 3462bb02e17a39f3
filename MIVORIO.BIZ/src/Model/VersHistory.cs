/*
 * Plain data for one dated entry of an insurance's history, built empty or from a
 * sal_versicherungenHist record.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class VersHistory
    {
        public int Id { get; set; }
        public int FkVersicherung { get; set; }
        public DateTime Von { get; set; }
        public string Bemerkung { get; set; }

        public VersHistory()
        {
        }

        public override string ToString()
        {
            return $"VersHistory[Id:{Id}, FkVersicherung:{FkVersicherung}, Von:{Von:dd.MM.yyyy}]";
        }
        #region Constructors

        /// <summary>
        /// fk_versicherung is read without a null check and must be present. Bemerkung is trimmed.
        /// </summary>
        public VersHistory(sal_versicherungenHist source)
        {
            this.Id = source.Id;
            this.FkVersicherung = source.fk_versicherung.key_versicherung;
            this.Von = source.Von;
            this.Bemerkung = source.Bemerkung.SecureTrim();
        }
        #endregion

    
    }
}
