/*
 * Fills in the Kanton for sal_ortschaften rows that have none. Each row's kt value is looked up
 * through CantonService. When a match is found, fk_kanton is set and the row is queued. All queued
 * rows are saved in one call on the unit of work. Rows without a match are logged and left
 * unchanged.
 */
#region

using System.Collections.Generic;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;
using Commons;
using MIVORIO.BIZ.ioc;
using Commons.Service;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
	internal class CustomOrtschaftenKanton : ISqlExecutable
	{
		private readonly PLZOrt _plzOrtDao = Bootstrapper.GetInstance<PLZOrt>();
		private readonly CantonService _cantonService = Bootstrapper.GetInstance<CantonService>();
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		public void Execute(UnitOfWork uow)
		{
			Logger.Debug("Checking custom Ortschaften with no Kanton set");
			var customOrtschaftens = _plzOrtDao.GetOrtschaftenWithNoKantonSet(uow);
			// Returns early when nothing needs fixing, so no save is issued.
			if (customOrtschaftens.IsNullOrEmpty())
			{
				return;
			}
			var ortschaftenToSave = new List<sal_ortschaften>();
			foreach (var ortschaft in customOrtschaftens)
			{
				var canton = _cantonService.GetCanton(ortschaft.kt);
				if (canton != null)
				{
					// The cast turns GetCanton's non-null result into the integer stored as the
					// foreign key.
					ortschaft.fk_kanton = (int) canton;
					ortschaftenToSave.Add(ortschaft);
					Logger.Debug($"Kanton {canton} an Ortschaft {ortschaft} zugewiesen");
				}
				else
				{
					Logger.Debug($"Kein Kanton found with kürzel {ortschaft.kt.SecureTrim()}");
				}
			}
			// Only rows that got a Kanton are in this list. An empty list is saved as well.
			uow.Save(ortschaftenToSave);
			Logger.Debug("Ortschaften migriert");
		}
	}
}
