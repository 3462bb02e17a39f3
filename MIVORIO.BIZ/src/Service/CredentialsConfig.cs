/*
 * Holds credential storage settings: whether encryption is on, and two file paths under the user's
 * roaming application data folder.
 */
using System;

namespace MIVORIO.BIZ.Service
{
    public class CredentialsConfig
    {
        public bool Encrypt { get; set; } = true;

        /// <summary>
        /// Both defaults join the folder and a suffix with backslashes, so they assume Windows path
        /// separators.
        /// </summary>
        public string OldFile { get; set; } = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Northwind Systems Inc\Payroll\PayrollCredentials";
        public string NewFile { get; set; } = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Northwind Systems Inc\Payroll\StoredCredentials";
    }
}
