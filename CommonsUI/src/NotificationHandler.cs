/*
 * Shows a NotificationMessageForm over a parent control for info, warning and error messages, and
 * logs warnings and errors through NLog first. Overloads without a delay use shared static delays.
 * The instance constructor overwrites those delays with values read from the options store, so
 * those values apply only once a NotificationHandler has been created. Every overload ends in
 * Show, which runs the form creation through parent.UIThread.
 */
using DevExpress.XtraEditors;
using NLog;
using System;
using System.Windows.Forms;
using CommonsUI.Extensions;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;

namespace CommonsUI
{
    public class NotificationHandler
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly Optionen _optionenDao = Bootstrapper.GetInstance<Optionen>();
        /// <summary>
        /// Until the constructor runs, info starts at 3000 while the warning and error delays keep
        /// the default int value 0.
        /// </summary>
        private static int _infoDelay = 3000;
        private static int _warnDelay;
        private static int _errorDelay;

        public NotificationHandler()
        {
            // Each new instance reloads the options and overwrites the static delays for every
            // caller.
            var data = _optionenDao.DataStru();
            _infoDelay = data.NotifInfoDelay;
            _warnDelay = data.NotifWarnDelay;
            _errorDelay = data.NotifErrorDelay;
        }

        public static void ShowInfo(Control parent, string message, int delay)
        {
            Show(parent, message, NotificationType.INFO, delay);
        }

        public static void ShowInfo(Control parent, string message)
        {
            Show(parent, message, NotificationType.INFO, _infoDelay);
        }

        public static void ShowError(Control parent, string message, int delay)
        {
            Logger.Error(message);
            Show(parent, message, NotificationType.ERROR, delay);
        }

        public static void ShowError(Control parent, string message)
        {
            Logger.Error(message);
            Show(parent, message, NotificationType.ERROR, _errorDelay);
        }

        public static void ShowError(Control parent, Exception ex, int delay)
        {
            // The exception overloads log the full exception but show only its Message text.
            Logger.Error(ex, ex.Message);
            Show(parent, ex.Message, NotificationType.ERROR, delay);
        }

        public static void ShowError(Control parent, Exception ex)
        {
            Logger.Error(ex, ex.Message);
            Show(parent, ex.Message, NotificationType.ERROR, _errorDelay);
        }

        public static void ShowWarning(Control parent, string message, int delay)
        {
            Logger.Warn(message);
            Show(parent, message, NotificationType.WARNING, delay);
        }

        public static void ShowWarning(Control parent, string message)
        {
            Logger.Warn(message);
            Show(parent, message, NotificationType.WARNING, _warnDelay);
        }

        public static void ShowWarning(Control parent, Exception ex)
        {
            Logger.Warn(ex, ex.Message);
            Show(parent, ex.Message, NotificationType.WARNING, _warnDelay);
        }

        private static void Show(Control parent, string message, NotificationType type, int delay)
        {
            parent.UIThread(() =>
            {
                // Show(parent) makes parent the owner of the form and does not block the caller.
                new NotificationMessageForm(type, message).Show(parent);
            });
        }        
    }
}
