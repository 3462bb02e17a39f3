/*
 * Reads publishing profiles, which describe where and how one report type is published for one
 * publish type: file name, printer, directory and root directory. Get opens its own session, takes
 * the first profile matching both numbers and maps it with MdoToModel. ModelToMdo copies the same
 * fields back and fills the audit columns.
 */
using System;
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
using PublishingData = Payroll.Model.Impl.PublishingData;

namespace MIVORIO.BIZ.Dao
{
	[Singleton]
	public class PublishingProfileDao : BaseModelDao<sal_publishing_profile, PublishingProfile, int>
	{
		public IPublishingProfile Get(int reportType, int serviceType)
		{
			using (var session = ConnectionFactory.GetSession())
			{
				// Both numbers go into the criterion; for example, report type 3 and publish type
				// 1 select rows with ReportType 3 and PublishType 1. Only the first match is used.
				var dbLl =
					new XPCollection<sal_publishing_profile>(session,
							CriteriaOperator.Parse($"{nameof(sal_publishing_profile.ReportType)} = {reportType} &&" +
								$"{nameof(sal_publishing_profile.PublishType)} = {serviceType}"))
						.FirstOrDefault();

				// The found row, or null when none matched, is handed to ToModel.
				return ToModel(dbLl);
			}
		}

		public override int GetNextKey(object arg = null)
		{
			throw new NotImplementedException();
		}

		public override void MdoToModel(sal_publishing_profile mdo, PublishingProfile model)
		{
			Guard.ArgumentNotNull(model, nameof(model));
			Guard.ArgumentNotNull(mdo, nameof(mdo));

			model.Id = mdo.Id;
			model.CreatedBy = mdo.Insertuser;
			model.UpdatedBy = mdo.Updateuser;
			model.CreatedOn = mdo.Insertdate;
			model.UpdatedOn = mdo.Updatedate;
			model.FileName = mdo.Filename;
			model.ReportType = mdo.ReportType;
			model.Printer = mdo.Printer;
			model.Dir = mdo.Dir;
			model.PublishingType = mdo.PublishType;
			model.RootDir = mdo.Rootdir;
		}

		public override void ModelToMdo(Session session, PublishingProfile model, sal_publishing_profile mdo)
		{
			mdo.Id = model.Id;
			mdo.Filename = model.FileName;
			mdo.ReportType = model.ReportType;
			mdo.Printer = model.Printer;
			mdo.Dir = model.Dir;
			mdo.PublishType = model.PublishingType;
			mdo.Rootdir = model.RootDir;

			// A positive Id stamps the update and restores the creation data from the model; a new
			// profile gets the insert stamp instead. A missing logged-in user is stored as 0.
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
