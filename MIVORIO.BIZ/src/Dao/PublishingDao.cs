/*
 * Finds and deletes publishing headers, keyed by salary run or by year depending on the report
 * type. Both Delete overloads load the headers and then remove, in order, the status rows of each
 * data row, the data rows and the header itself. This way no child row is left pointing at a
 * removed parent. The overloads that take a session let a caller run the lookup or delete inside a
 * session it already holds; the others open and dispose their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.Model;
using Commons.Service;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using Payroll.Model.API;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
	[Singleton]
	public class PublishingDao : BaseModelDao<sal_publishing, Publishing, int>
	{
		public void Delete(IReportPeriod period)
		{
			using (var session = ConnectionFactory.GetSession())
			{
				var dbPubReport = Get(session, period);

				// With no header for the period there is nothing to delete.
				if (dbPubReport == null)
					return;

				// Statuses hang off the data rows, so they are collected and deleted before the
				// data rows and the header they refer to.
				var statuses = dbPubReport.sal_publishing_datas.SelectMany(x => x.sal_publishing_statuss).ToList();
				session.Delete(statuses);
				session.Delete(dbPubReport?.sal_publishing_datas);
				session.Delete(dbPubReport);
			}
		}

		/// <summary>
		/// Runs in the caller's session, which the caller keeps open and disposes.
		/// </summary>
		public void Delete(List<int> llIds, Session session)
		{
			var dbPubReport = Get(session, llIds);

			foreach (var pubr in dbPubReport)
			{
				var statuses = pubr.sal_publishing_datas.SelectMany(x => x.sal_publishing_statuss).ToList();
				session.Delete(statuses);
				session.Delete(pubr?.sal_publishing_datas);
				session.Delete(pubr);
			}
		}

		/// <summary>
		/// Returns every header whose FkLohnlauf is one of the given ids, whatever its report type.
		/// </summary>
		public List<MIVORIO.BIZ.Mdo.sal_publishing> Get(Session session, List<int> llIds)
		{
			return new XPCollection<sal_publishing>(session,
					new InOperator(nameof(sal_publishing.FkLohnlauf), llIds)
				).ToList();
		}

		public MIVORIO.BIZ.Mdo.sal_publishing Get(Session session, IReportPeriod period)
		{
			if (period == null)
				return null;

			CriteriaOperator critereas;
			// Salary-run reports are keyed by FkLohnlauf and certificates by Year, each combined
			// with the report type as an int. For example, salary cycle 12 gives FkLohnlauf = 12
			// && ReportType = n, where n is the enum's value. Any other type throws
			// ArgumentOutOfRangeException.
			switch (period.Type)
			{
				case ReportLinkedServiceType.LLReports:
				{
					// A salary-run report without a salary cycle cannot be located, so null is
					// returned without querying.
					if (!period.SalaryCycle.HasValue)
						return null;

					critereas = CriteriaOperator.Parse($"{nameof(sal_publishing.FkLohnlauf)} = {period.SalaryCycle.Value} && " +
					                                   $"{nameof(sal_publishing.ReportType)} = {(int)period.Type} ");
					break;
				}
				case ReportLinkedServiceType.Certificates:
				{
					critereas = CriteriaOperator.Parse($"{nameof(sal_publishing.Year)} = {period.Year} && " +
					                                   $"{nameof(sal_publishing.ReportType)} = {(int)period.Type} ");
					break;
				}
				default:
					throw new ArgumentOutOfRangeException();
			}


			// If several headers match, the first one the collection yields is returned; none
			// gives null.
			var dbPubReport =
				new XPCollection<sal_publishing>(session, critereas)
					.FirstOrDefault();

			return dbPubReport;
		}

		public Publishing Get(IReportPeriod period)
		{
			using (var session = ConnectionFactory.GetSession())
			{
				var dbPubReport = Get(session, period);
				return ToModel(dbPubReport);
			}
		}

		public override int GetNextKey(object arg = null)
		{
			throw new NotImplementedException();
		}

		public override void MdoToModel(sal_publishing mdo, Publishing model)
		{
			Guard.ArgumentNotNull(model, nameof(model));
			Guard.ArgumentNotNull(mdo, nameof(mdo));

			model.Id = mdo.Id;
			model.ReportType = mdo.ReportType;
			model.FkLohnlauf = mdo.FkLohnlauf;
			model.Year = mdo.Year;
		}

		/// <summary>
		/// Only the key, report type, salary run and year are copied; no audit fields are set here.
		/// </summary>
		public override void ModelToMdo(Session session, Publishing model, sal_publishing mdo)
		{
			mdo.Id = model.Id;
			mdo.ReportType = model.ReportType;
			mdo.FkLohnlauf = model.FkLohnlauf;
			mdo.Year = model.Year;
		}
	}
}
