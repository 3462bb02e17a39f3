/*
 * Routes every bookkeeping operation through one private sandbox object and adds no logic of its
 * own beyond guarding. Posting, deleting, identifier migration, number range lookup and all
 * imports first read the link flag from the options; when it is off, they return -1, return an
 * empty list or do nothing, and the sandbox is never called. The availability check, version query
 * and both connection checks skip that flag. The callbacks passed in go straight to the sandbox,
 * so fiscal year problems, errors, progress and UI refreshes reach the caller from there.
 */
using System;
using System.Collections.Generic;
using NLog;
using MIVORIO.BIZ.Fibu.API;

namespace MIVORIO.BIZ
{
    [StructureMap.Singleton]//nur einmal instantiieren
    public class FibuGateway: IFibuGateway
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Shared by every call on this instance, so all operations use the same sandbox.
        /// </summary>
        private readonly FibuSandbox _fibuSealed = new FibuSandbox();

        /// <summary>
        /// Returns true only when touching the client library throws nothing; any exception of any
        /// type counts as unavailable.
        /// </summary>
        public bool FibuClientAvailable()
        {
            try
            {
                _fibuSealed.TouchFibuDll();
                return true;
            }
            catch (Exception ex)
            {
                // The null-conditional operators leave the inner parts empty when there is no
                // inner exception, so the log line itself cannot throw.
                Logger.Debug("Fibu Client not found:" + ex.Message + Environment.NewLine + ex.StackTrace 
                    + Environment.NewLine + ex.InnerException?.Message + ex.InnerException?.StackTrace);
                return false;
            }
        }

        public System.Version FibuVersion()
        {
            return _fibuSealed.FibuVersion();
        }
        /// <summary>
        /// True when the stored identifier is null, empty or only whitespace.
        /// </summary>
        public bool NeedGuidMigration()
        {
            return string.IsNullOrWhiteSpace(Optionen.Data().TopalGUID);
        }
        /// <summary>
        /// When the link is off, the stored identifier is left as it is.
        /// </summary>
        public void MigrateTopalMandantenGuid()
        {
            if (Optionen.Data().TopalAktiv)
            {
                _fibuSealed.MigrateTopalMandantenGuid();
            }
        }
        /// <summary>
        /// -1 means the link is off; otherwise the sandbox result is passed back unchanged.
        /// </summary>
        public int DeleteBelegTopal(int LLKey)
        {
            if (Optionen.Data().TopalAktiv)
            {
                return _fibuSealed.DeleteBelegTopal(LLKey);
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// The progress callback is passed on unchanged; -1 again means the link is off.
        /// </summary>
        public int VerbucheInTopal(int LLKey, int NumKreisID, string beleggruppe, RWManager.ProgressValue progressChanged)
        {
            if (Optionen.Data().TopalAktiv)
            {
                return _fibuSealed.VerbucheInTopal(LLKey, NumKreisID, beleggruppe, progressChanged);
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// An empty list rather than null lets callers loop over the result whether or not the link
        /// is on.
        /// </summary>
        public List<INumRange> GetNumRangesInFiscalYear(Action<int> fiscalYearNotOK)
        {
            if (Optionen.Data().TopalAktiv)
            {
                return _fibuSealed.GetNumRangesInFiscalYear(fiscalYearNotOK);
            }
            else
            {
                return new List<INumRange>();
            }
        }
        /// <summary>
        /// Not guarded by the flag, so a connection can be tested before the link is switched on.
        /// </summary>
        public bool CheckFibuConnection(Action<Exception> versionException, Action<Exception> connectionException)
            => _fibuSealed.CheckFibuConnection(versionException, connectionException);

        /// <summary>
        /// The address and credentials are passed through exactly as given.
        /// </summary>
        public bool CheckFibuDirectConnection(string topalIP, string topalLogin, string topalPW, Action<Exception> versionException, Action<Exception> connectionException)
            => _fibuSealed.CheckFibuDirectConnection(topalIP, topalLogin, topalPW, versionException, connectionException);

        /// <summary>
        /// When the link is off, none of the callbacks is ever called.
        /// </summary>
        public void ImportMwst(Action<int> geschaeftsJahrNotFound, Action<Exception> error, Action refreshUI)
        {
            if (Optionen.Data().TopalAktiv)
            {
                _fibuSealed.ImportMwst(geschaeftsJahrNotFound, error, refreshUI);
            }
        }
        public void ImportKonten(Action<int> fiscalYearNotOK, Action<Exception> error, int LLKey, Commons.Sichten sicht, Action refreshUI)
        {
            if (Optionen.Data().TopalAktiv)
            {
                _fibuSealed.ImportKonten(fiscalYearNotOK, error, LLKey, sicht, refreshUI);
            }
        }
        public void FibuKontoImport(Action<int> fiscalYearNotOk, Action<Exception> error, int LLKey, Action refreshUI)
        {
            if (Optionen.Data().TopalAktiv)
            {
                _fibuSealed.FibuKontoImport(fiscalYearNotOk, error, LLKey, refreshUI);
            }
        }
        public void KostenStelleImport(Action<int> fiscalYearNotOk, Action<Exception> error, int LLKey, Action refreshUI)
        {
            if (Optionen.Data().TopalAktiv)
            {
                _fibuSealed.KostenStelleImport(fiscalYearNotOk, error, LLKey, refreshUI);
            }
        }
    }
}
