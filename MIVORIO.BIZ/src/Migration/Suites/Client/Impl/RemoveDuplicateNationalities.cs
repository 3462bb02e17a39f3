/*
 * Soft-deletes nationalities that share an ISO code. Rows that are not deleted and have a
 * non-empty isocode are grouped by trimmed code. In each group of two or more, the row with the
 * lowest key_nationalitaet is kept and deleted is set on all the others.
 */
#region

using System;
using System.Linq;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;
using Commons;
using MIVORIO.BIZ.ioc;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
	internal class RemoveDuplicateNationalities : ISqlExecutable
	{
		private readonly Nationalitaet _dao = Bootstrapper.GetInstance<Nationalitaet>();
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		public void Execute(UnitOfWork uow)
		{
			Logger.Debug("Checking duplicate nationalities");
			var duplicates = _dao
				.GetList(uow)
				.Where(x => !x.deleted && x.isocode.IsNotNullOrEmpty())
				.GroupBy(x => x.isocode.SecureTrim())
				.Where(grp => grp.Count() > 1)
				.ToDictionary(x => x.Key, x => x.ToList());
			Logger.Debug($"Found {duplicates.Keys.Count} duplicates");

			foreach (var duplicate in duplicates)
			{
				Logger.Debug($"Deleting duplicate for IsoCode {duplicate.Key}");
				// Sorting by key fixes which row stays. With keys 4, 9 and 12, row 4 is kept and
				// rows 9 and 12 are marked deleted.
				var duplicatesToDelete = duplicate.Value.OrderBy(x => x.key_nationalitaet).ToList();
				duplicatesToDelete.Skip(1).ForEach(x => x.deleted = true);
				// The whole group is saved, including the kept row, which is unchanged.
				uow.Save(duplicatesToDelete);
			}
			Logger.Debug("DUplicates successfully deleted");
		}
	}
}
