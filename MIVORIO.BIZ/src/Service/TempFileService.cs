/*
 * Manages a per-user temporary folder under the roaming application data directory and creates it
 * when the service is constructed if it is missing. GetPath hands out that folder, and
 * DeleteTmpfiles clears its files in the background.
 */
using NLog;
using System.IO;
using System.Threading.Tasks;
using StructureMap;
using System;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class TempFileService
    {
        private const string APP_FOLDER = "\\Example Vendor\\Payroll\\tmp";

        private readonly string _tmpPath;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public TempFileService()
        {
            // APP_FOLDER starts with a backslash, so plain concatenation gives a valid path under
            // the application data folder.
            _tmpPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + APP_FOLDER;
            if (Directory.Exists(_tmpPath))
            {
                return;
            }
            Logger.Debug("Creating directory " + _tmpPath + ")");
            Directory.CreateDirectory(_tmpPath);
        }

        public string GetPath()
        {
            Logger.Debug("Checking if directory " + _tmpPath + " exists)");
            return _tmpPath;
        }

        /// <summary>
        /// Returns to the caller at the first await, so callers can neither wait for the deletion
        /// to finish nor see its outcome.
        /// </summary>
        public async void DeleteTmpfiles()
        {
            await Task.Run(() =>
            {
                // Only top-level files are removed; subfolders and their contents stay.
                foreach(var f in Directory.GetFiles(_tmpPath))
                {
                    try
                    {
                        // Attributes are reset first so that read-only files can be deleted too.
                        // Each file has its own try, so a locked file is only logged and the loop
                        // continues.
                        File.SetAttributes(f, System.IO.FileAttributes.Normal);
                        File.Delete(f);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("Unable to delete tmp file " + f + ":" + ex.Message);
                    }
                }
                
            });
        }

    }
}
