/*
 * Locates the application's log folder under the user's roaming application data. It can either
 * return the path of the main log file or zip every file in the folder. Both methods report
 * problems through an out list of error entries instead of throwing, and each returns null or
 * false whenever it adds an entry.
 */
namespace MIVORIO.BIZ.Service;

using Commons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MIVORIO.BIZ.Properties;

[StructureMap.Singleton]
public class LogService
{
    /// <summary>
    /// The ApplicationData path and this value are joined by plain string concatenation, so the
    /// value must keep its leading backslash.
    /// </summary>
    private const string LogFolder = @"\DorroZo AG\Payroll\logs";

    public string? GetLogFile(out List<IErrorLog> errors)
    {
        var result = new List<IErrorLog>();
        // errors is bound to the same list up front, so entries added below reach the caller on
        // every return path.
        errors = result;

        var directory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + LogFolder;
        if (!Directory.Exists(directory))
        {
            result.Add(new ErrorLog
                       {
                           Error = string.Format(Resources.LogService_TryZipLogs_Verzeichnis__0__nicht_gefunden, directory),
                           Source = Resources.LogService_TryZipLogs_Logs_herunterladen
                       });
            return null;
        }

        // Only a file with exactly this name is returned; other files in the folder are ignored
        // here, unlike in TryZipLogs.
        var file = Path.Combine(directory, "logfile.txt");

        if (!File.Exists(file))
        {
            result.Add(new ErrorLog
                       {
                           Error = string.Format(string.Format(Resources.LogService_OpenLogs_Datei__0__nicht_gefunden, file))
                       });
            return null;
        }
        
        return file;
    }
    
    public bool TryZipLogs(string? targetFile, out List<IErrorLog> errors)
    {
        var result = new List<IErrorLog>();

        try
        {
            // The directory and the bare name are kept: for a target of C:\out\logs.txt this is
            // C:\out\logs, so the archive name passed on is C:\out\logs.zip.
            var targetFileWithoutExtension = Path.Combine(Path.GetDirectoryName(targetFile) ?? string.Empty,
                                                          Path.GetFileNameWithoutExtension(targetFile) ?? string.Empty);
            var directory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + LogFolder;
            if (!Directory.Exists(directory))
            {
                result.Add(new ErrorLog
                           {
                               Error = string.Format(Resources.LogService_TryZipLogs_Verzeichnis__0__nicht_gefunden, directory),
                               Source = Resources.LogService_TryZipLogs_Logs_herunterladen
                           });
                errors = result;
                return false;
            }

            // Every file directly in the folder is zipped; subfolders are not searched.
            var logFiles = Directory.EnumerateFiles(directory).ToList();
            if (logFiles.IsNullOrEmpty())
            {
                result.Add(new ErrorLog
                           {
                               Error = string.Format(Resources.LogService_TryZipLogs_Keine_Logs_im_Verzeichnis__0__gefunden, directory),
                               Source = Resources.LogService_TryZipLogs_Logs_herunterladen
                           });
                errors = result;
                return false;
            }
            
            ZipUtils.WriteZipArchiv(targetFileWithoutExtension + ".zip", logFiles);

            errors = result;
            return true;
        }
        catch (Exception e)
        {
            // Any failure in the directory check, the listing or the zipping ends here and becomes
            // a single error entry carrying the exception message.
            result.Add(new ErrorLog
                       {
                           Error = e.Message,
                           Source = Resources.LogService_TryZipLogs_Logs_herunterladen
                       });
            errors = result;
            return false;
        }
    } 
}
