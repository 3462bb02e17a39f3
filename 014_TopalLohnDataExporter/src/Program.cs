using System;
using System.Windows.Forms;

namespace TopalLohnDataExporter
{
    internal static class Program
    {
        /// <summary>
        /// The program's start: opens the exporter's window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
