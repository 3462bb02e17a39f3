/*
 * Clears saved layout views under the current user's roaming application data folder; it does not
 * use the unit of work. Every subfolder of the layouts folder is deleted, and then a .lock marker
 * file is created. When that marker exists, later runs skip the cleanup.
 */
#region

using System;
using System.IO;
using DevExpress.Xpo;
using NLog;
using MigrationService.API;
using Commons;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
	internal class ResetStoredViews : ISqlExecutable
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		private const string APP_FOLDER = @"\Example Vendor\Payroll\Layouts";
		private const string LOCK_FILE = ".lock";

		public void Execute(UnitOfWork uow)
		{
			// APP_FOLDER starts with a backslash, so plain concatenation gives a full path,
			// whereas Path.Combine would treat it as rooted.
			string appFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + APP_FOLDER;

			Logger.Info($"Deleting all stored views in {appFolder}");
			if (!Directory.Exists(appFolder))
			{
				Logger.Info($"Directory {appFolder} not found, skipping");
				return;
			}
			if (File.Exists(Path.Combine(appFolder, LOCK_FILE)))
			{
				Logger.Info("Directory was already cleaned up, skipping");
				return;
			}
			try
			{
				var di = new DirectoryInfo(appFolder);
				// Only subfolders are removed, each one recursively; files directly in the folder
				// stay.
				foreach (DirectoryInfo dir in di.EnumerateDirectories())
				{
					Logger.Debug($"Deleting dir  {dir}");
					dir.Delete(true);
				}
				// The marker is written only after every deletion succeeds. Any exception skips it
				// and is logged, and the step still completes, so the cleanup is tried again on
				// the next run.
				File.Create(Path.Combine(appFolder, LOCK_FILE)).Dispose();

				Logger.Info($"All stored views in {appFolder} deleted");
			}
			catch (Exception e)
			{
				Logger.Error(e, $"Error deletingstored views: {e.Message}");
			}
			Logger.Debug("Stored views reset");
		}
	}
}
