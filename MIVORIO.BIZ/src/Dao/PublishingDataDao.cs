/*
 * Reads and maintains publishing data rows, the per-employee entries under a publishing header,
 * each of which may carry a generated report as a byte array. Lookups filter on the header's Id
 * through the FkPublishing reference, optionally narrowed to one employee. The Get that takes a
 * session lets callers reuse one, while the other methods open and dispose their own.
 * DeleteReportData and GetReportData touch only the stored bytes, and MdoToModel copies the parent
 * header into the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	public class PublishingDataDao : BaseModelDao<sal_publishing_data, PublishingData, int>
	{
		public List<IPublishingData> Get(int? publishId)
		{
			// No header id means no rows, so an empty list is returned without opening a session.
			if (!publishId.HasValue)
				return new List<IPublishingData>();

			using (var session = ConnectionFactory.GetSession())
			{
				// The criterion follows the FkPublishing reference to its Id; for example, header
				// 7 gives FkPublishing.Id = 7.
				var dbList =
					new XPCollection<sal_publishing_data>(session,
							CriteriaOperator.Parse(nameof(sal_publishing_data.FkPublishing) + $".{nameof(sal_publishing_data.FkPublishing.Id)} = {publishId}")).ToList();

				return dbList.ConvertAll(x => (IPublishingData)ToModel(x));
			}
		}

		/// <summary>
		/// Returns the first row for this header and employee (FkMitarbeiter), or null when there
		/// is none.
		/// </summary>
		public sal_publishing_data Get(Session session, int publishId, int employeeId)
		{
			var dbList =
				new XPCollection<sal_publishing_data>(session,
						CriteriaOperator.Parse(nameof(sal_publishing_data.FkPublishing) + $".{nameof(sal_publishing_data.FkPublishing.Id)} = {publishId} &&" +
							$"{nameof(sal_publishing_data.FkMitarbeiter)} = {employeeId }"))
					.FirstOrDefault();

			return dbList;
		}

		public IPublishingData Get(int publishId, int employeeId)
		{
			using (var session = ConnectionFactory.GetSession())
				return ToModel(Get(session, publishId, employeeId));
		}

		/// <summary>
		/// The rows themselves are kept: only their report bytes are dropped and HasReportData
		/// cleared, and each row is saved on its own.
		/// </summary>
		public void DeleteReportData(List<int> ids)
		{
			using (var session = ConnectionFactory.GetSession())
			{
				foreach (var reportData in ByPKs(session, ids))
				{
					reportData.Reportdata = null;
					reportData.HasReportData = false;
					reportData.Save();
				}
			}
		}

		public byte[] GetReportData(int id)
		{
			using (var session = ConnectionFactory.GetSession())
			{
				var reportData = ByPk(session, id);
				// Gives null both when the row is missing and when it holds no report bytes.
				return reportData?.Reportdata;
			}
		}

		public override int GetNextKey(object arg = null)
		{
			throw new NotImplementedException();
		}

		public override void MdoToModel(sal_publishing_data mdo, PublishingData model)
		{
			Guard.ArgumentNotNull(model, nameof(model));
			Guard.ArgumentNotNull(mdo, nameof(mdo));

			model.Id = mdo.Id;
			model.FkMitarbeiter = mdo.FkMitarbeiter;
			model.CreatedBy = mdo.Insertuser;
			model.UpdatedBy = mdo.Updateuser;
			model.CreatedOn = mdo.Insertdate;
			model.UpdatedOn = mdo.Updatedate;
			model.HasReportData = mdo.HasReportData;
			model.Errors = mdo.Errors;
			// FkPublishing must be set, since its fields are copied into a new Publishing model;
			// the same Id also goes into FkPublishedReportId.
			model.Publishing = new Publishing
			{
				Id = mdo.FkPublishing.Id,
				ReportType = mdo.FkPublishing.ReportType,
				FkLohnlauf = mdo.FkPublishing.FkLohnlauf,
				Year = mdo.FkPublishing.Year
			};
			model.FkPublishedReportId = mdo.FkPublishing.Id;
		}

		public override void ModelToMdo(Session session, PublishingData model, sal_publishing_data mdo)
		{
			mdo.Id = model.Id;
			mdo.FkMitarbeiter = model.FkMitarbeiter;
			mdo.HasReportData = model.HasReportData;
			mdo.Errors = model.Errors;
			// The header is resolved by key in the given session, so the reference belongs to the
			// same session as mdo.
			mdo.FkPublishing = session.GetObjectByKey<sal_publishing>(model.FkPublishedReportId);

			// Uses the same audit rule as the other mappings: a positive Id stamps the update and
			// keeps the creation data from the model, otherwise the insert is stamped. A missing
			// user is stored as 0.
			if (model.Id > 0)
			{
				mdo.Updatedate = DateTime.Now;
				mdo.Updateuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
				mdo.Insertuser = model.CreatedBy ?? 0;
				mdo.Insertdate = model.CreatedOn;
			}
			else
			{
				mdo.Insertdate = DateTime.Now;
				mdo.Insertuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
			}
		}
	}
}
