/*
 * Opens a connection to the accounting server through a TOPAL Manager and reports its failures to
 * callbacks the caller supplies. A caller configures FibuConnectionActionHandler by chaining its
 * setters, optionally with direct credentials, then calls Handle. Handle logs in, checks the server
 * version, and then either returns the Manager or passes the exception to the matching callback or
 * rethrows it.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Commons.Exceptions;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Configured by chaining VersionExceptionAction, NoConnectionAction and UseDirectAssignements,
    /// each of which returns the same instance, then used through Handle. The settings are instance
    /// fields, so a handler keeps them across repeated Handle calls.
    /// </summary>
    public class FibuConnectionActionHandler
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// When null, Handle rethrows a version mismatch instead of reporting it.
        /// </summary>
        private Action<VersionMismatchException> _versionExceptionAction;
        /// <summary>
        /// When null, Handle rethrows every other connection failure, including a refused login.
        /// </summary>
        private Action<Exception> _noConnectionAction;

        /// <summary>
        /// Set only by UseDirectAssignements and never cleared, so once it is set every Handle call
        /// uses the stored credentials instead of the options record.
        /// </summary>
        private bool _useDirectAssignement;
        private string _ip;
        private string _user;
        private string _pw;

        /// <summary>
        /// Calling this again replaces the earlier callback; passing null brings back rethrowing.
        /// </summary>
        public FibuConnectionActionHandler VersionExceptionAction(Action<VersionMismatchException> action)
        {
            _versionExceptionAction = action;
            return this;
        }

        public FibuConnectionActionHandler NoConnectionAction(Action<Exception> action)
        {
            _noConnectionAction = action;
            return this;
        }
        /// <summary>
        /// Uses the server connection information defined in the toolbox instead of asking the user for it.
        /// </summary>
        public FibuConnectionActionHandler UseDirectAssignements(string ip, string user, string pw)
        {
            // The values are stored as given, without checks, and reach Manager.Login unchanged on
            // the next Handle call.
            _ip = ip;
            _user = user;
            _pw = pw;
            _useDirectAssignement = true;
            return this;
        }
        
        /// <summary>
        /// Returns true with a logged-in Manager. Returns false with manager null after a
        /// registered callback has handled the failure; with no callback for that kind of failure
        /// the exception propagates instead. VersionMismatchException is caught before Exception,
        /// so a version refusal never reaches the no-connection callback.
        /// </summary>
        public bool Handle(out TopalServerAPI.Manager manager)
        {
            // Read outside the try, so a failure while loading the options propagates directly and
            // reaches neither callback; the options are read even when direct credentials are set.
            var opt = Optionen.Data();
            try
            {
                // After UseDirectAssignements the stored ip, user and password are used; otherwise
                // TopalIP, TopalLogin and TopalPW come from the options record.
                manager = _useDirectAssignement ? Connect2Fibu(_ip, _user, _pw) : Connect2Fibu(opt);
                return true;
            }
            catch (VersionMismatchException vex)
            {
                // manager is an out parameter and must be assigned on every path, so it is cleared
                // before the callback runs.
                manager = null;
                if (_versionExceptionAction != null)
                {
                    _versionExceptionAction?.Invoke(vex);
                }
                else
                {
                    // The bare throw rethrows the caught exception with its original stack trace.
                    throw;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Catches everything else, including the plain Exception that Connect2Fibu throws
                // for a refused login.
                manager = null;
                if (_noConnectionAction != null)
                {
                    _noConnectionAction?.Invoke(ex);
                }
                else
                {
                    throw;
                }
                return false;
            }
        }

        /// <summary>
        /// Logs in, then checks the server version, and returns the live Manager only if both
        /// succeed. On either failure it logs and throws, and the Manager is not returned.
        /// </summary>
        private static TopalServerAPI.Manager Connect2Fibu(string topalIP, string topalLogin, string topalPW)
        {
            var client = new TopalServerAPI.Manager();
            // The API login parameter has to be set before Login is called.
            client.SetParam(@"isAPILogin", "<api-login-secret>");
            // Login reports failure through its return value and an out message instead of
            // throwing. That message becomes the text of a plain Exception, which Handle passes to
            // the no-connection callback.
            if (!client.Login(topalIP, topalLogin, topalPW, out var exception))
            {
                Logger.Error("Cannot get connection to Fibu:" + exception);
                throw new Exception(exception);
            }

            // The server is accepted only when MinFibuVersion compares strictly lower than
            // ServerVersion. A server equal to the minimum makes CompareTo return 0 and is refused
            // as well.
            if (Optionen.MinFibuVersion.CompareTo(client.ServerVersion) >= 0)
            {
                // Supplies the minimum version, a line break and the server version as format
                // arguments 0, 1 and 2. The same text is logged and becomes the exception message
                // that the version callback receives.
                var msg = string.Format(Properties.Resources.FibuConnectionActionHandler_Connect2Fibu_Version_TooLow, Optionen.MinFibuVersion, Environment.NewLine, client.ServerVersion);
                Logger.Error("Wrong fibu version installed:" + msg);
                throw new VersionMismatchException(msg);
            }
            return client;
        }

        /// <summary>
        /// Overload that takes the server address and credentials from an options record; it does
        /// not check the record for null.
        /// </summary>
        private static TopalServerAPI.Manager Connect2Fibu(sal_optionen optionen)
        {
            return Connect2Fibu(optionen.TopalIP, optionen.TopalLogin, optionen.TopalPW);
        }
    }
}
