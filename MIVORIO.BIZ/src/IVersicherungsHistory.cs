/*
 * Declares operations on sal_versicherungenHist entries. They cover reading the latest entry, or
 * all entries from a start date, for a key, copying one entry into another, and binding entries
 * for a date to mapped firm records with failures returned as IErrorLog. VersHistory models can
 * also be saved or deleted.
 */
using System;
using System.Collections.Generic;
using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ {
    /// <summary>
    /// Erlaubt das Verwalten aktueller, vergangener und zukünftiger Versicherungsdaten
    /// </summary>
    public interface IVersicherungsHistory {
        sal_versicherungenHist LetztesHistoryEntry(int versKey, Session session = null);

        List<IErrorLog> BindVersicherungsHist(DateTime date, Dictionary<sal_firmaversicherungen, sal_versicherungen> mappedVersicherungen);

        void CopyFromVersich(Session session, sal_versicherungenHist alt, sal_versicherungenHist neu);

        List<sal_versicherungenHist> GetAllHistoriesFromActual(Session session, int versKey, DateTime von);

        void Save(Model.VersHistory history);

        void Delete(Model.VersHistory history);
    }
}
