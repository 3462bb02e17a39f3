/*
 * Applies one bulk change to the current position of each selected item in a single unit of work,
 * optionally setting the yearly pay-run count and inserting or updating reserve wage codes, with
 * progress reported per item.
 */
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.Model;
using MIVORIO.BIZ.Model;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Dao
{
	/// <summary>
	/// Data access object for "Globale Mutationen".
	/// </summary>
	public partial class GlobalMutationenDao
	{
		#region Public Methods

		/// <summary>
		/// notifyProgress may be null; otherwise it gets a zero-based step and a label such as
		/// "[PersNr] Name, Vorname".
		/// </summary>
		public void SaveMutationen(List<PersBrowserStruct> selectedMitarbeiter, int? lohnauszahlungenProJahr, List<ReserveLohncode> lohncodes, Action<int?, string> notifyProgress)
		{
			using (var uow = new UnitOfWork())
			{
				int progressStep = 0;
				foreach (var item in selectedMitarbeiter)
				{
					var matStell = _mitarbeiterstelleDao.GetAktuelleStelle(item.key_mitarbeiter, uow);
					notifyProgress?.Invoke(progressStep, "[" + item.PersNr + "] " + item.Name + ", " + item.Vorname);
					// Null leaves FK_AnzLohnzahlungen unchanged.
					if (lohnauszahlungenProJahr != null)
					{
						Logger.Debug(string.Format("Setting lohnauszahlungen Pro Jahr:{0}", lohnauszahlungenProJahr));
						matStell.FK_AnzLohnzahlungen = lohnauszahlungenProJahr.Value;
						matStell.Save();
					}
					if (lohncodes.IsNotNullOrEmpty())
					{
						Logger.Debug("Setting reserve lohncodes");
						_mitarbeiterResLohncodeDao.InsertOrUpdate(uow, lohncodes, matStell.Key_MaStelle);
					}
					progressStep++;
				}
				// Changes are committed once, after all items, so they reach the database only if
				// the whole loop completes.
				uow.CommitChanges();
			}
		}

		#endregion
	}
}
