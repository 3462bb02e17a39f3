/*
 * Builds a yearly or monthly withholding-tax model entry from one employee's stored code history,
 * calculation rows and corrections. The overload that takes stored correction rows wraps each one
 * in QstCorrection and hands the list to the main Create. The main Create picks the entry class by
 * model type, fills it and calls Init before returning it. On each call it resolves the canton
 * service from the container to turn the history's canton key into a short name.
 */
using System;
using System.Collections.Generic;
using Commons;
using Commons.Service;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;
using MIVORIO.BIZ.Qst2021.Jahr;
using MIVORIO.BIZ.Qst2021.Monat;

namespace MIVORIO.BIZ.Qst2021
{
	public class DbModelEntryFactory
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Builds an entry from stored data and calls Init on it before returning. The effective
		/// working days argument is not passed on here. Any other model type returns null.
		/// </summary>
		public static IQstModelEntry Create(DataType datatype, QSTModelType type, System.DateTime date, int svTage, int qstTageCH, double? arbeitsTageEff, sal_mitarbQstCodeHist history, List<sal_jahr> berechnungen, List<IQstCorrection> corrections ,bool transient = false) 
		{
			// The history must not be null, since both branches read its QstCode and fk_kanton.
			var canton = Bootstrapper.GetInstance<CantonService>();
			IQstModelEntry entry = null;
			switch (type)
			{
				// Yearly and monthly entries differ only in their QstTage default. The passed
				// svTage and qstTageCH are stored as given.
				case QSTModelType.YEAR:
					// Init runs on the finished initializer, so every property is set before it
					// runs.
					entry = new QstDbYearlyEntry
					        {
						        DataType         = datatype,
						        Date             = date,
						        QstTage          = QstModelBuilder.QST_TAGE_DEFAULT_YEARLY,
						        QstTageCH        = qstTageCH,
						        SvTage           = svTage,
						        QstCode          = history.QstCode.SecureTrim(),
						        Canton           = canton.GetCantonShortName(history.fk_kanton),
								Berechnungen     = berechnungen,
						        Corrections      = corrections,
						        QstCodeHist      = history,
						        Transient        = transient,
					        }.Init();
					break;
				case QSTModelType.MONTH:

					entry = new QstDbMonthlyEntry
					        {
						        DataType         = datatype,
						        Date             = date,
						        QstTage          = QstModelBuilder.QST_TAGE_DEFAULT_MONTHLY,
						        QstTageCH        = qstTageCH,
						        SvTage           = svTage,
						        QstCode          = history.QstCode.SecureTrim(),
						        Canton           = canton.GetCantonShortName(history.fk_kanton),
						        Berechnungen     = berechnungen,
						        Corrections      = corrections,
						        QstCodeHist      = history,
						        Transient        = transient,
					        }.Init();
					break;
			}
			return entry;
		}

		/// <summary>
		/// Adapts stored correction rows to IQstCorrection; null or empty input becomes an empty
		/// list, never null.
		/// </summary>
		public static IQstModelEntry Create(DataType datatype, QSTModelType type, System.DateTime date, int svTage, int qstTageCH, double? arbeitsTageEff, sal_mitarbQstCodeHist history, List<sal_jahr> berechnungen, List<sal_mitarbQstKorr> corrections, bool transient = false)
		{
			var c = new List<IQstCorrection>();
			if (corrections.IsNotNullOrEmpty())
			{
				// ConvertAll keeps the count and order of the stored rows, so three rows give
				// three corrections in the same order.
				c = corrections.ConvertAll(x => (IQstCorrection)new QstCorrection(x));
			}
			return Create(datatype, type, date, svTage, qstTageCH, arbeitsTageEff, history, berechnungen, c, transient);
		}
	}
}
