/*
 * Runs JahrBerKoordDao.JahrKoordinatenUpdate for every pair of a DEFAULT Lohnlauf and a
 * sal_mitarbeiter. Migration first loads into memory all lohncode history rows, runs, Mitarbeiter,
 * sal_jahrberkoord rows, the Lohnarten from DataTypJahresAuswertung, and their mappings. For each
 * pair it picks the one history row whose period contains the run's abrechnungsdatum, along with
 * the pair's sal_jahr rows. It passes these to the DAO together with the shared lists. Pairs with
 * no matching history are skipped. A second match stops the whole migration with a
 * ManagedException.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using NLog;
using Commons;
using Commons.Exceptions;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using StructureMap;

#endregion

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
	[Singleton]
	class JahrBerechKoordMigrator
	{
		private readonly JahrBerKoordDao _jahrBerKoordDao = Bootstrapper.GetInstance<JahrBerKoordDao>();
		private readonly Lohnlauf _lohnlaufDao = Bootstrapper.GetInstance<Lohnlauf>();
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The extractor and mode are passed unchanged to every JahrKoordinatenUpdate call. They
		/// default to null and INSERT_OR_UPDATE.
		/// </summary>
		public List<Commons.IErrorLog> Migration(Session session, Func<List<sal_jahrberkoord>, LohncodeHistMappingModelEntry, sal_jahr, sal_jahrberkoord> salJahrBerKoordExtractor = null, JahrBerKoordDao.InsertUpdateMode mode = JahrBerKoordDao.InsertUpdateMode.INSERT_OR_UPDATE)
		{
			List<sal_lohncodeHist> lohncodeHistList = new XPCollection<sal_lohncodeHist>(session).ToList();
			List<sal_firmaLohnlaeufe> lohnlaufs = _lohnlaufDao.Data(session, Lohnlauf.LohnlaufTyp.DEFAULT).ToList();
			List<sal_mitarbeiter> mitarbeiters = new XPCollection<sal_mitarbeiter>(session).ToList();
			List<sal_jahrberkoord> jahrBerkoords = new XPCollection<sal_jahrberkoord>(session).ToList();
			List<sal_lohnarten> lohnarten = Lohnart.DataTypJahresAuswertung(session).ToList();
			var lohnartenMappings = Lohnart.GetLohnartenMappings(session);
			// Unlike the other lookups, this one stays an XPCollection. It is narrowed per run in
			// the loop below.
			var jahrs = new XPCollection<sal_jahr>(session);
			foreach (var fLohnlauf in lohnlaufs)
			{
				Logger.Debug($" ===> Iterate on firmaLL {fLohnlauf.abrechnungsdatum}");
				// Filters the years to this run once, so the inner loop only has to filter by
				// Mitarbeiter.
				List<sal_jahr> jahrlistInLohnlauf = jahrs.Where(x => x.FK_LohnLauf.key_Lohnlauf == fLohnlauf.Id).ToList();
				foreach (var maMitarbeiter in mitarbeiters)
				{
					Logger.Debug($" =====> Iterate on mitarbeiter {maMitarbeiter.key_mitarbeiter}");
					// Both bounds are inclusive and a null Bis means the period is open-ended. For
					// example, a run settled on the exact Bis day still matches. A row with no
					// fk_mitarbeiter never matches.
					var lohncodeHists = lohncodeHistList.Where(a => { return (fLohnlauf.abrechnungsdatum >= a.Von) && (a.Bis == null || fLohnlauf.abrechnungsdatum <= a.Bis) && (a.fk_mitarbeiter != null && a.fk_mitarbeiter.key_mitarbeiter.Equals(maMitarbeiter.key_mitarbeiter)); }).ToList();
					if (lohncodeHists.IsNullOrEmpty())
					{
						continue;
					}
					// More than one match means periods overlap. The message lists each one as
					// key: Von -> Bis so they can be found.
					if (lohncodeHists.Count() > 1)
					{
						List<string> sb = new List<string>(lohncodeHists.Count);
						sb.AddRange(lohncodeHists.Select(p=> $"{p.key_lohncodeHist}: {p.Von: dd.MM.yyyy} -> {p.Bis: dd.MM.yyyy}"));
						throw new ManagedException($"Es wurden überlappende Perioden in der LohncodeHistory für Mitarbeiter {maMitarbeiter} gefunden{Environment.NewLine}{string.Join(Environment.NewLine, sb)}");
					}
					var jahrlist = jahrlistInLohnlauf.Where(x => x.FK_Pers.key_mitarbeiter == maMitarbeiter.key_mitarbeiter).ToList();
					Logger.Debug($"jahrlist Count: {jahrlist.Count}");
					// Only the Id of the single matching history row is passed. The same
					// jahrBerkoords list instance is handed to every call.
					_jahrBerKoordDao.JahrKoordinatenUpdate(session, jahrBerkoords, lohnartenMappings, lohnarten, lohncodeHists.First().Id, jahrlist, salJahrBerKoordExtractor, mode);

				}
			}
			// No error list is built, and every path that returns gives back null.
			return null;
		}
	}
}
