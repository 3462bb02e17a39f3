/*
 * Creates a fresh model entry from an existing one, for a given model and date. The source entry's
 * model type decides between a monthly and a yearly entry. Most settings are copied from the
 * source. The date, the SvTage count, the transient flag and the calculation rows come from the
 * caller. The effective working days come from those calculation rows, and the source value is
 * used only when the rows give none.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;
using MIVORIO.BIZ.Qst2021.Jahr;
using MIVORIO.BIZ.Qst2021.Monat;

namespace MIVORIO.BIZ.Qst2021
{
	public class ModelEntryFactory
	{
		public ModelEntryFactory()
		{
		}

		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The QstTage value is not copied from the source; it is reset to the builder's monthly or
		/// yearly default. Any source model type other than the two handled here leaves modelEntry
		/// null, and null is returned.
		/// </summary>
		public static IQstModelEntry Create(IQstModel model, IQstModelEntry source, List<sal_jahr> berechnungen, int svTage, System.DateTime date, bool transient)
		{
			IQstModelEntry modelEntry = null;
			switch (source.ModelType)
			{
				case ModelType.Monatsmodell:
					modelEntry = new MIVORIO.BIZ.Qst2021.Monat.QstMonthlyEntry(model)
					{
						QstTage            = QstModelBuilder.QST_TAGE_DEFAULT_MONTHLY
						, Date               = date
						, AndereBeschäftigung = source.AndereBeschäftigung
						, Canton             = source.Canton
						, QstCode            = source.QstCode
						, BeschäftigungsgradAndere = source.BeschäftigungsgradAndere
						, Beschäftigungsgrad = source.Beschäftigungsgrad
						, SvTage             = svTage
						, QstTageCH          = source.QstTageCH,
						ArbeitsTageEffektiv = GetArbeitsTageEffektiv(berechnungen) ?? source.ArbeitsTageEffektiv,
						Berechnungen         = berechnungen,
						QstCodeHist          = source.QstCodeHist,
						Transient            = transient, 
						Ansatz               = source.Ansatz,
						SalaryCycleId        = source.SalaryCycleId,
						EmploymentId         = source.EmploymentId,
						Lohnstatus = source.Lohnstatus,
						WorkingType = source.WorkingType,
						LeaveDate = source.LeaveDate,
					};
					break;
				case ModelType.Jahresmodell:
					modelEntry = new MIVORIO.BIZ.Qst2021.Jahr.QstYearEntry(model)
					{
						QstTage            = QstModelBuilder.QST_TAGE_DEFAULT_YEARLY
						, Date               = date
						, AndereBeschäftigung = source.AndereBeschäftigung
						, Canton             = source.Canton
						, QstCode            = source.QstCode
						, BeschäftigungsgradAndere = source.BeschäftigungsgradAndere
						, Beschäftigungsgrad = source.Beschäftigungsgrad
						, SvTage             = svTage
						, QstTageCH          = source.QstTageCH,
						ArbeitsTageEffektiv = GetArbeitsTageEffektiv(berechnungen) ?? source.ArbeitsTageEffektiv,
						Berechnungen         = berechnungen,
						QstCodeHist          = source.QstCodeHist,
						Transient            = transient, 
						Ansatz               = source.Ansatz,
						SalaryCycleId        = source.SalaryCycleId,
						EmploymentId         = source.EmploymentId,
						Lohnstatus = source.Lohnstatus,
						WorkingType = source.WorkingType,
						LeaveDate = source.LeaveDate,

					};
					break;
			}


			return modelEntry;
		}

		/// <summary>
		/// Takes the Einheit of the first row whose FK_Lohnart is 100770. It returns null for a
		/// null or empty list, for no matching row, or for an Einheit that is null or not above 0.
		/// Example: Einheit 21.5 gives 21.5, while Einheit 0 gives null, so Create falls back to
		/// the source entry's ArbeitsTageEffektiv.
		/// </summary>
		private static double? GetArbeitsTageEffektiv(List<sal_jahr> berechnungen)
		{
			if (berechnungen.IsNullOrEmpty()) { return null; }

			var efTag = berechnungen.FirstOrDefault(x => 100770 == x.FK_Lohnart)
			            ?.Einheit;
			return efTag > 0 ? efTag : null;
		}
	}
}
