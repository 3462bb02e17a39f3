using System;
using System.Windows.Forms;

namespace TopalLohnDataExporter
{
    internal static class Program
    {
        /// <summary>
        /// The program's start: opens the exporter's window. An error that a window's handler hands on (e.g. the table
        /// export's <c>ManagedException</c>) is shown in the framework's error dialog, and the window stays open.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += (sender, e) => new ThreadExceptionDialog(e.Exception).ShowDialog();
            Application.Run(new MainForm());
        }
    }
}
