/*
 * Makes sure each active Mitarbeiter has a QST code history entry for each DEFAULT Lohnlauf in a
 * fixed date range. Execute sets the range and passes it to MigrateQstCodeHistory. That method
 * loads the Lohnlauf rows, then for each one walks the active Mitarbeiter and reads each one's
 * existing history. It adds an entry through MitarbQstCodeHistDao whenever no entry refers to that
 * Lohnlauf.
 */
#region

using System;
using System.Linq;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
	internal class CreateEmptyQstCodeHistory : ISqlExecutable
	{
		private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
		private readonly Lohnlauf _lohnlaufDao = Bootstrapper.GetInstance<Lohnlauf>();
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		public void Execute(UnitOfWork uow)
		{
			Logger.Debug("Checking missing QstCodes in History");
			// The range is fixed in code rather than passed in, so every run of this step covers
			// the same two months.
			var from = new DateTime(2021, 1, 1);
			var to = new DateTime(2021, 2, 28);
			MigrateQstCodeHistory(uow, from, to);
		}

		private void MigrateQstCodeHistory(Session uow, DateTime from, DateTime to)
		{
			var lohnlaufs = _lohnlaufDao.GeLLBetweenDates(from, to, Lohnlauf.LohnlaufTyp.DEFAULT, uow);
			// Lists each Lohnlauf as Id:date, separated by commas, with a leading comma before the
			// first one.
			Logger.Debug($"Lohnläufe between {from:dd.MM.yyyy}-{to:dd.MM.yyyy}:{"," + string.Join(",", lohnlaufs.Select(x => $"{x.Id}:{x.abrechnungsdatum:dd.MM.yyyy}"))}");
			foreach (var ll in lohnlaufs)
			{
				// Active Mitarbeiter are queried again for every Lohnlauf, not once for the whole
				// step.
				var mitarbeiters = _mitarbeiterDao.GetAllAkiveMitarbeiter(uow);
				foreach (var ma in mitarbeiters)
				{
					Logger.Debug($"Checking Mitarbeiter {ma}...");
					var qstMA = MitarbQstCodeHistDao.Data(ma.key_mitarbeiter, uow);
					// An entry counts as present when its fk_lohnlauf Id equals this Lohnlauf's
					// Id.
					var localQstMAForLohnlauf = qstMA.FirstOrDefault(x => x.fk_lohnlauf.Id == ll.Id);
					if (localQstMAForLohnlauf == null)
					{
						Logger.Debug($"QSTCodeHistory missing for Lohnlauf {ll.Id} {ll.abrechnungsdatum:dd.MM.yyyy} adding it");
						// The DAO instance is taken from the container, and the call passes no
						// session, only the two keys.
						Bootstrapper.GetInstance<MitarbQstCodeHistDao>().AddQstCodeHistory(ma.key_mitarbeiter, ll.key_Lohnlauf);
						Logger.Debug($"QSTCodeHistory for Lohnlauf {ll.Id} {ll.abrechnungsdatum:dd.MM.yyyy} added");
					}
				}
			}
		}
	}
}
