/*
 * Adds four configuration keys when they are missing and leaves existing keys untouched. Execute
 * loads the config list once through ConfigDao and checks each key against that snapshot. A key
 * that is missing is written with its default value through SetValue, in the same unit of work.
 */
#region

using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
	internal class CheckMissingConfig : ISqlExecutable
	{
		private readonly ConfigDao _configDao = Bootstrapper.GetInstance<ConfigDao>();
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		public void Execute(UnitOfWork uow)
		{
			Logger.Debug("Checking missing Config Keys");
			var configList = _configDao.GetList(uow);
			CheckExistingKey(configList, "firma.lohnblatt.pwd", null, uow);
			CheckExistingKey(configList, "lohnlauf.backup.erstellen", null, uow);
			CheckExistingKey(configList, "lohnlauf.backup.path", null, uow);
			// Only this key gets a non-null default, the string False; the other three keys are
			// written with null.
			CheckExistingKey(configList, "qst.berechung.inactive.key", bool.FalseString, uow);
		}

		/// <summary>
		/// Matches by exact string equality on Key against the list loaded in Execute, so a key
		/// added here is not in that list for the later checks.
		/// </summary>
		private void CheckExistingKey(IEnumerable<sal_config> configList, string key, string defaultValue, Session uow)
		{
			if (configList.FirstOrDefault(x => x.Key == key) == null)
			{
				_configDao.SetValue(key, defaultValue, uow);
				Logger.Debug($"Added key {key} to Config");
			}
			else
			{
				Logger.Debug($"Key {key} already in Config");
			}
		}
	}
}
