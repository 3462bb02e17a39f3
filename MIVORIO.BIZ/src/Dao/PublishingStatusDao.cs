/*
 * Reads and deletes publishing status rows. Each row records, for one publishing data row and one
 * publishing type, whether it was published, any errors and an e-post id. Queries reach the parent
 * data row through FkPublishingData and, for deletion, the header's report type through
 * FkPublishingData.FkPublishing. The query methods each open and dispose their own session and
 * return early on missing or empty input. MdoToModel rebuilds the whole chain of status, data row
 * and header as models.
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
	public class PublishingStatusDao : BaseModelDao<sal_publishing_status, PublishingStatus, int>
	{
		public void DeleteAllStatus(List<int> toDelete, ReportLinkedServiceType type)
		{
			// A null or empty id list means there is nothing to delete.
			if (toDelete.IsNullOrEmpty())
				return;

			using (var session = ConnectionFactory.GetSession())
			{
				// Both conditions must hold: the data row's Id is in the list, and that row's
				// header has the given report type. For example, ids 4 and 5 with Certificates
				// remove only statuses of those rows whose header is a certificates header.
				var pubStatusReports = new XPCollection<sal_publishing_status>(session,
					CriteriaOperator.And(
						new InOperator(nameof(sal_publishing_status.FkPublishingData) + "." + nameof(sal_publishing_status.FkPublishingData.Id), toDelete),
						CriteriaOperator.Parse(
							$"{nameof(sal_publishing_status.FkPublishingData)}.{nameof(sal_publishing_status.FkPublishingData.FkPublishing)}.{nameof(sal_publishing_status.FkPublishingData.FkPublishing.ReportType)} = {(int)type}")));
				// The delete is skipped when nothing matched.
				if (pubStatusReports.Any())
					session.Delete(pubStatusReports);
			}
		}

		/// <summary>
		/// Without a data row id an empty list is returned; otherwise all statuses of that one data
		/// row are loaded.
		/// </summary>
		public List<IPublishingStatus> Get(int? publishDataId)
		{
			if (!publishDataId.HasValue)
				return new List<IPublishingStatus>();

			using (var session = ConnectionFactory.GetSession())
			{
				var dbList =
					new XPCollection<sal_publishing_status>(session,
							CriteriaOperator.Parse(
								nameof(sal_publishing_status.FkPublishingData) + "." + nameof(sal_publishing_status.FkPublishingData.Id) + $" = {publishDataId}")).ToList();

				return dbList.ConvertAll(x => (IPublishingStatus)ToModel(x));
			}
		}

		/// <summary>
		/// Returns the statuses of the given data rows for one publishing type; a missing type or
		/// no rows gives an empty list.
		/// </summary>
		public List<IPublishingStatus> Get(List<IPublishingData> publishData, LinkServiceType? serviceType)
		{
			if (!serviceType.HasValue || publishData.IsNullOrEmpty())
				return new List<IPublishingStatus>();

			using (var session = ConnectionFactory.GetSession())
			{
				var dbList =
					new XPCollection<sal_publishing_status>(session,
							CriteriaOperator.And(
								new InOperator(nameof(sal_publishing_status.FkPublishingData) + "." + nameof(sal_publishing_status.FkPublishingData.Id), publishData.Select(x => x.Id)),
								CriteriaOperator.Parse($"{nameof(sal_publishing_status.PublishingType)} = {(int)serviceType.Value}"))).ToList();

				return dbList.ConvertAll(x => (IPublishingStatus)ToModel(x));
			}
		}

		public override int GetNextKey(object arg = null)
		{
			throw new NotImplementedException();
		}

		public override void MdoToModel(sal_publishing_status mdo, PublishingStatus model)
		{
			Guard.ArgumentNotNull(model, nameof(model));
			Guard.ArgumentNotNull(mdo, nameof(mdo));

			model.Id = mdo.Id;
			model.CreatedBy = mdo.Insertuser;
			model.UpdatedBy = mdo.Updateuser;
			model.CreatedOn = mdo.Insertdate;
			model.UpdatedOn = mdo.Updatedate;
			model.Errors = mdo.Errors;
			model.EPostId = mdo.IncaMailId;
			model.Published = mdo.Published;
			model.PublishingType = mdo.PublishingType;
			// FkPublishingData and its FkPublishing must both be set, since each level is copied
			// into a new nested model. HasReportData is passed through Convert.ToBoolean, and
			// FkPublishedReportId is taken from KeyPublishingDataId.
			model.PublishingData = new PublishingData
			{
				Id = mdo.FkPublishingData.Id,
				FkMitarbeiter = mdo.FkPublishingData.FkMitarbeiter,
				CreatedBy = mdo.FkPublishingData.Insertuser,
				CreatedOn = mdo.FkPublishingData.Insertdate,
				HasReportData = Convert.ToBoolean(mdo.FkPublishingData.HasReportData),
				UpdatedBy = mdo.FkPublishingData.Updateuser,
				UpdatedOn = mdo.FkPublishingData.Updatedate,
				FkPublishedReportId = mdo.FkPublishingData.KeyPublishingDataId,
				Errors = mdo.FkPublishingData.Errors,
				Publishing = new Publishing
				{
					Id = mdo.FkPublishingData.FkPublishing.Id,
					ReportType = mdo.FkPublishingData.FkPublishing.ReportType,
					FkLohnlauf = mdo.FkPublishingData.FkPublishing.FkLohnlauf,
					Year = mdo.FkPublishingData.FkPublishing.Year
				}
			};
		}

		public override void ModelToMdo(Session session, PublishingStatus model, sal_publishing_status mdo)
		{
			mdo.Id = model.Id;
			mdo.Errors = model.Errors;
			// model.PublishingData must be set. Its row is fetched by Id in the given session, so
			// the reference lives in the same session as mdo.
			mdo.FkPublishingData = session.GetObjectByKey<sal_publishing_data>(model.PublishingData.Id);
			mdo.Published = model.Published;
			mdo.IncaMailId = model.EPostId;
			mdo.PublishingType = model.PublishingType;

			// A positive Id marks an existing status: the update is stamped and the creation data
			// is restored from the model. Otherwise the insert is stamped. A missing logged-in
			// user becomes 0.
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
