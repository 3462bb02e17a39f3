/*
 * Loads and saves family allowance association details for a canton. The database row keeps the
 * canton as a short name, while the model holds a canton value resolved through the injected
 * canton service. ByCanton opens its own session, filters on the short name and maps the first
 * match through MdoToModel; ModelToMdo maps the other way and fills the audit columns.
 */
using System.Linq;
using Commons.Service;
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
	public class FamilyAllowanceAssociationDetailsDao : BaseModelDao<sal_fakverband_details, FamilyAllowanceAssociationDetails, int>
	{
		#region attributes

		private readonly CantonService _cantonService;

		#endregion

		public FamilyAllowanceAssociationDetailsDao(CantonService cantonService)
		{
			_cantonService = cantonService;
		}

		public FamilyAllowanceAssociationDetails ByCanton(string cantonShort)
		{
			using (var session = ConnectionFactory.GetSession())
			{
				var dbFakv = new XPCollection<sal_fakverband_details>(session);
				// A null short name becomes an empty string, so the parameterised query still runs
				// and does not fail on a null argument.
				dbFakv.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("Canton == ?", cantonShort ?? string.Empty);
				var fakvDetail = dbFakv.FirstOrDefault();
				// If several rows share a canton, only the first one the collection yields is
				// used; no match gives null.
				return fakvDetail == null ? null : this.ToModel(fakvDetail);
			}
		}

		public override int GetNextKey(object arg = null)
		{
			throw new System.NotImplementedException();
		}

		public override void MdoToModel(sal_fakverband_details mdo, FamilyAllowanceAssociationDetails model)
		{
			Guard.ArgumentNotNull(model, "model");
			Guard.ArgumentNotNull(mdo, "mdo");

			model.Id = mdo.Id;
			model.Canton = _cantonService.GetCanton(mdo.Canton).Value;
			model.CantonalNr = mdo.CantonalNr;
			model.CantonalSubNr = mdo.CantonalSubnr;
			model.CreatedBy = mdo.InsertedBy;
			model.UpdatedBy = mdo.ModifiedFrom;
			model.CreatedOn = mdo.Inserted;
			model.UpdatedOn = mdo.Modified;
		}

		public override void ModelToMdo(Session session, FamilyAllowanceAssociationDetails model, sal_fakverband_details mdo)
		{
			mdo.Id = model.Id;
			// The model canton is converted to an int and looked up as its short name, the reverse
			// of the lookup in MdoToModel.
			mdo.Canton = _cantonService.GetCantonShortName(System.Convert.ToInt32(model.Canton));
			mdo.CantonalNr = model.CantonalNr;
			mdo.CantonalSubnr = model.CantonalSubNr;

			// A positive Id marks an existing row: it gets the modification stamp and keeps its
			// creation data from the model. Otherwise the row is stamped as newly inserted. A
			// missing logged-in user is recorded as 0.
			if (model.Id > 0)
			{
				mdo.Modified = System.DateTime.Now;
				mdo.ModifiedFrom = SessionManager.Current?.LoggedInUser?.Id ?? 0;
				mdo.InsertedBy = model.CreatedBy ?? 0;
				mdo.Inserted = model.CreatedOn;
			}
			else
			{
				mdo.Inserted = System.DateTime.Now;
				mdo.InsertedBy = SessionManager.Current?.LoggedInUser?.Id ?? 0;
			}
		}
	}
}
