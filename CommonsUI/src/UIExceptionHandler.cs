using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using NLog;

namespace CommonsUI
{
    /// <summary>
    /// Logs an exception of a UI action and shows its message to the user.
    /// </summary>
    public static class UIExceptionHandler
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public static void HandleException(Form parent, Exception e)
        {
            Logger.Error(e, e.Message);
            XtraMessageBox.Show(parent, e.Message, parent?.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
