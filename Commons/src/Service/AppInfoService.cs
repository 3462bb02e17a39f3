/*
 * Gives the application's data folder under the user's roaming AppData and the folder holding the
 * running executable.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Commons.API.Service;

namespace Commons.Service;

public class AppInfoService : IAppInfoService
{
    public string AppDataDir => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Obbenix Solutions AG\\Payroll";

    public string ExecutablePath => Path.GetDirectoryName(Application.ExecutablePath)!;
}
