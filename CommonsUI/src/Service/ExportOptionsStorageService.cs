/*
 * Builds a per-user folder under the roaming application data directory, creating it when needed,
 * and can empty it. Init joins the root from GetRoot, a fixed application subfolder, the first
 * constructor segment and the second one. It caches the result in _storageRootPath and creates the
 * directory. GetStoragePath runs Init lazily on first use, so every later call, including those
 * inside DeleteAll, reuses the cached path. The three subclasses differ only in the fixed first
 * segment they pass.
 */
using System.IO;
using Commons;

namespace CommonsUI.Service
{
    public abstract class FileSystemStorageService
    {
        /// <summary>
        /// Starts and ends with a backslash, so plain string concatenation to the root from GetRoot
        /// still yields a separator, and Path.Combine can append the folder segment directly.
        /// </summary>
        private const string APP_ROOT_FOLDER = "\\Obbenix Solutions AG\\Payroll\\";

        private readonly string _folder;
        private readonly string _innerfolder;
        private string _storageRootPath;

        protected FileSystemStorageService(string folder, string innerfolder)
        {
            _folder = folder;
            _innerfolder = innerfolder;
        }

        /// <summary>
        /// Overriding this moves every path the instance builds, since Init prefixes this value to
        /// all segments.
        /// </summary>
        protected virtual string GetRoot()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
        }

        public string GetStoragePath()
        {
            if (_storageRootPath.IsNullOrEmpty())
            {
                Init();
            }

            return _storageRootPath;
        }

        /// <summary>
        /// Removes files first, then each subdirectory recursively, but keeps the storage folder
        /// itself. The first GetStoragePath call already creates the folder, so the existence check
        /// returns early only if the folder was removed afterwards. Any failure is rethrown as a
        /// ManagedException carrying the original message, and items deleted before the failure
        /// stay deleted.
        /// </summary>
        public void DeleteAll()
        {
            Logger.Debug($"Deleting all stored files for actual user in {GetStoragePath()}");
            if (!Directory.Exists(GetStoragePath()))
            {
                return;
            }

            try
            {
                var di = new DirectoryInfo(GetStoragePath());

                foreach (var fi in di.EnumerateFiles())
                {
                    Logger.Debug($"Deleting {fi}");
                    fi.Delete();
                }

                foreach (var dir in di.EnumerateDirectories())
                {
                    Logger.Debug($"Deleting dir  {dir}");
                    dir.Delete(true);
                }

                Logger.Debug($"All stored files in {GetStoragePath()} deleted");
            }
            catch (System.Exception e)
            {
                throw new Commons.Exceptions.ManagedException(
                    string.Format(Properties.Resources.FileSystemStorageService_DeleteAll_Fehler_beim_gespeicherten_Dateien_zu_löschen___0_,
                        e.Message)
                );
            }
        }

        private void Init()
        {
            var root = GetRoot() + Path.Combine(APP_ROOT_FOLDER, _folder);
            _storageRootPath = Path.Combine(root, _innerfolder);
            Logger.Debug("Storage root path set to: " + _storageRootPath);
            if (!Directory.Exists(_storageRootPath))
            {
                Logger.Debug("Path " + _storageRootPath + " not found, creating..");
                try
                {
                    Directory.CreateDirectory(_storageRootPath);
                    Logger.Debug("Path " + _storageRootPath + " created");
                }
                catch (System.Exception e)
                {
                    throw new Commons.Exceptions.ManagedException(
                        string.Format(
                            Properties.Resources.XtraForm_SerializeAdditionalControls_Es_war_nicht_möglich_das_Verzeichnis__0__anzulegen__1_,
                            _storageRootPath, e.Message));
                }
            }

        }

        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
    }

    public class ExportOptionsStorageService : FileSystemStorageService
    {
        public ExportOptionsStorageService(string folder) : base("ExportOptions", folder)
        {
        }
    }

    public class ReportInputStorageService : FileSystemStorageService
    {
        public ReportInputStorageService(string userLogin) : base("ReportInput", userLogin)
        {
        }
    }

    public class LayoutStorageService : FileSystemStorageService
    {
        public LayoutStorageService(string userLogin) : base("Layouts", userLogin)
        {
        }
    }
}
