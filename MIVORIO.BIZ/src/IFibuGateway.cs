/*
 * Contract for the accounting link (number ranges are Fibu.API.INumRange). IFibuGateway bundles
 * availability and version checks, GUID migration, posting and deleting the bookings of a payroll
 * run key, number-range lookup and master-data imports. Most members report failures through the
 * Action callbacks the caller passes rather than through return values, and the imports also take
 * a refreshUI callback.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using Commons;
using DevExpress.Xpo;
using static MIVORIO.BIZ.RWManager;
using System.Windows.Forms;
using Newtonsoft.Json;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Fibu.API;

namespace MIVORIO.BIZ
{
    public interface IFibuGateway
    {
        bool FibuClientAvailable();

        System.Version FibuVersion();

        bool NeedGuidMigration();
        void MigrateTopalMandantenGuid();

        int DeleteBelegTopal(int LLKey);

        /// <summary>
        /// Lohnbuchung in TOPAL verbuchen
        /// </summary>
        /// <param name="lLKey">Lohnlauf-Schlüssel für die Buchung</param>
        /// <param name="numKreisID">Nummernkreis für die Buchung</param>
        /// <param name="beleggruppe">Belegrugruppe für die Buchung</param>
        /// <param name="progressChanged">Fortschritt wird an Aufrufer zurückgegeben. -1 Wenn gesamte Anzahl Buchungen noch nicht definiert ist.</param>
        /// <returns>Nummer der ersten Buchung - keine Buchung durchgeführt wenn Rückgabewert = 0</returns>
        int VerbucheInTopal(int lLKey, int numKreisID, string beleggruppe, ProgressValue progressChanged);

        /// <summary>
        /// Both checks return a bool and send version failures and connection failures to separate
        /// callbacks, so a caller can tell them apart. The direct variant takes the address and
        /// login explicitly.
        /// </summary>
        bool CheckFibuConnection(Action<Exception> versionException, Action<Exception> connectionException);
        bool CheckFibuDirectConnection(string topalIP, string topalLogin, string topalPW, Action<Exception> versionException, Action<Exception> connectionException);

        List<INumRange> GetNumRangesInFiscalYear(Action<int> fiscalYearNotOK);

        void ImportMwst(Action<int> geschaeftsJahrNotFound, Action<Exception> error, Action refreshUI);
 
        void ImportKonten(Action<int> fiscalYearNotOK, Action<Exception> error, int LLKey, Sichten sicht, Action refreshUI);

        void FibuKontoImport(Action<int> fiscalYearNotOk, Action<Exception> error, int LLKey, Action refreshUI);

        void KostenStelleImport(Action<int> fiscalYearNotOk, Action<Exception> error, int LLKey, Action refreshUI);
    }
}
