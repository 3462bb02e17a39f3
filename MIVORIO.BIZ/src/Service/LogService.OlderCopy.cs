/*
 * Locates and packages the application's log files, which sit in a fixed logs folder under the
 * user's roaming application data folder. GetLogFile returns the path of the main log file.
 * TryZipLogs bundles every file in that folder into one zip archive. Both methods report problems
 * as ErrorLog entries in an out list and signal failure through their return value rather than by
 * throwing.
 */
using Commons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MIVORIO.BIZ.Service
{
    [StructureMap.Singleton]
    public class LogService
    {
        private const string LOG_FOLDER = @"\Topal Solutions AG\Payroll\logs";

        /// <summary>
        /// Returns null with exactly one error when the folder or logfile.txt is missing, and
        /// otherwise returns the path with errors left empty. log and errors are the same list.
        /// </summary>
        public string GetLogFile(out List<IErrorLog> errors)
        {
            var log = new List<IErrorLog>();
            errors = log;

            // Plain concatenation works because LOG_FOLDER starts with a backslash. Path.Combine
            // would treat that leading separator as a rooted path and drop the application data
            // part.
            var directory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + LOG_FOLDER;
            if (!Directory.Exists(directory))
            {
                errors.Add(new ErrorLog
                {
                    Error = string.Format(BIZ.Properties.Resources.LogService_TryZipLogs_Verzeichnis__0__nicht_gefunden, directory),
                    Source = BIZ.Properties.Resources.LogService_TryZipLogs_Logs_herunterladen
                });
                return null;
            }

            var logfile = Path.Combine(directory, @"logfile.txt");
            if (!System.IO.File.Exists(logfile))
            {
                errors.Add(new ErrorLog
                {
                    Error = string.Format(string.Format(BIZ.Properties.Resources.LogService_OpenLogs_Datei__0__nicht_gefunden, logfile))
                });
                return null;
            }

            return logfile;
        }
        /// <summary>
        /// The zip is written into the directory of targetFile, with its extension replaced by .zip.
        /// </summary>
        public bool TryZipLogs(string targetFile, out List<IErrorLog> errors)
        {
            // errors is assigned on every exit path, including the catch, so the out parameter is
            // always set.
            var log = new List<IErrorLog>();
            try
            {
                string sourcefile = Path.GetFileNameWithoutExtension(targetFile);
                var directory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + LOG_FOLDER;
                if (!Directory.Exists(directory))
                {
                    log.Add(new ErrorLog
                    {
                        Error = string.Format(BIZ.Properties.Resources.LogService_TryZipLogs_Verzeichnis__0__nicht_gefunden, directory),
                        Source = BIZ.Properties.Resources.LogService_TryZipLogs_Logs_herunterladen
                    });
                    errors = log;
                    return false;
                }

                // Only files directly in the folder are taken; subfolders are not searched.
                var filesToZip = Directory.EnumerateFiles(directory).ToList();

                if (filesToZip.IsNullOrEmpty())
                {
                    log.Add(new ErrorLog
                    {
                        Error = string.Format(BIZ.Properties.Resources.LogService_TryZipLogs_Keine_Logs_im_Verzeichnis__0__gefunden, directory),
                        Source = BIZ.Properties.Resources.LogService_TryZipLogs_Logs_herunterladen
                    });
                    errors = log;
                    return false;
                }

                // For example, a targetFile of C:\out\logs.txt gives C:\out\logs.zip. If
                // GetDirectoryName gives null, an empty directory is used, and the zip path
                // becomes a bare file name resolved against the current directory.
                var zipFileName = Path.Combine(Path.GetDirectoryName(targetFile) ?? string.Empty, sourcefile + ".zip");
                ZipUtils.WriteZipArchiv(zipFileName, filesToZip);
                errors = log;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, whether from enumerating the files or writing the archive,
                // becomes a single error and a false result.
                log.Add(new ErrorLog
                {
                    Error = ex.Message,
                    Source = BIZ.Properties.Resources.LogService_TryZipLogs_Logs_herunterladen
                });
                errors = log;
                return false;
            }
        }
    }
}
