using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using MIVORIO.BIZ.Mdo;
using MIVORIO.BIZ.Model;
using StructureMap;
using Commons.Exceptions;
using static MIVORIO.BIZ.Dao.ELMDialogDao;

namespace MIVORIO.BIZ.Dao
{
	/// <summary>
	/// Contains method for accessing the underlying SAL_ELMDialog table and converting SAL_ELMDialog Mdos to ELM Dialog Models and back.
	/// </summary>
	[Singleton]
	public class ELMDialogDao : BaseModelDao<sal_ELMDialog, ElmDialogModel, int>
	{

		#region Methods

		/// <summary>
		/// Das Objekt SAL_ELMDialog hat eine automatische Sequenz für die ID.
		/// </summary>
		/// <exception cref="ShouldNotHappenException">Always thrown.</exception>
		public override int GetNextKey(object arg = null)
		{
			// The database assigns the ID through an automatic sequence, so a key is never
			// generated here.
			throw new ShouldNotHappenException("Automatic seed");
		}

		/// <summary>
		/// Converts the supplied SAL_ELMDialog Mdo to a ELMDialog model.
		/// </summary>
		/// <param name="mdo"></param>
		/// <param name="model"></param>
		public override void MdoToModel(sal_ELMDialog mdo, ElmDialogModel model)
		{
			// Both arguments must be non-null; the model is checked first.
			Guard.ArgumentNotNull(model, nameof(model));
			Guard.ArgumentNotNull(mdo, nameof(mdo));

			model.Id = mdo.Id;
			// Identifier strings are trimmed on both read and write, so padding from fixed-width
			// columns never reaches the model.
			model.StoryID = mdo.Storyid.SecureTrim();
			model.RequestID = mdo.Requestid.SecureTrim();
			model.ResponseID = mdo.Responseid.SecureTrim();
			// Data is assigned as is, without trimming.
			model.Data = mdo.Data;
		}

		/// <summary>
		/// Converts the supplied ELMDialog model to a SAL_ELMDialog Mdo.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="model"></param>
		/// <param name="mdo"></param>
		public override void ModelToMdo(Session session, ElmDialogModel model, sal_ELMDialog mdo)
		{
			mdo.Id = model.Id;
			mdo.Storyid = model.StoryID.SecureTrim();
			mdo.Requestid = model.RequestID.SecureTrim();
			mdo.Responseid = model.ResponseID.SecureTrim();
			mdo.Data = model.Data;
		}

		#endregion

	}
}
