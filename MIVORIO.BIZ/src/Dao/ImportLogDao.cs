/*
 * Maps sal_importlog rows to ImportLog models and back, with the raw Data bytes read separately
 * through GetData. MdoToModel leaves Data out, while ModelToMdo writes it and fills the audit
 * fields depending on whether the model's Id is positive. Row ids come from the database, so
 * GetNextKey always throws.
 */
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using MIVORIO.BIZ.Mdo;
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using MIVORIO.BIZ.Model;
using StructureMap;
using Commons.Exceptions;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// Returns Records from sal_importlog table.
    /// </summary>
    [Singleton]
    public class ImportLogDao : BaseModelDao<sal_importlog, ImportLog, Int32>
    {
        public Byte[] GetData(int id)
        {
            using (var session = new Session())
            {
                var dbResult = new XPCollection<sal_importlog>(session);
                dbResult.Criteria = CriteriaOperator.Parse("SalImportlogId = ?", id);
                // Matching rows are materialised and the first is taken; with no match the
                // null-conditional yields null instead of throwing.
                return dbResult.ToList().FirstOrDefault()?.Data;
            }
        }

        /// <summary>
        /// Das Objekt sal_importlog hat eine automatische Sequenz für die ID.
        /// </summary>
        /// <exception cref="ShouldNotHappenException">Always thrown.</exception>
        public override int GetNextKey(object arg = null)
        {
            throw new ShouldNotHappenException("Automatic seed");
        }

        /// <summary>
        /// Mdo to Model
        /// </summary>
        /// <param name="mdo"></param>
        /// <param name="model"></param>
        public override void MdoToModel(sal_importlog mdo, ImportLog model)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            Guard.ArgumentNotNull(mdo, nameof(mdo));

            model.Id = mdo.Id;
            model.CreatedBy = mdo.Insertuser;
            model.UpdatedBy = mdo.Updateuser;
            model.CreatedOn = mdo.Insertdate;
            model.UpdatedOn = mdo.Updatedate;
            model.Source = mdo.Source;
            model.Typ = mdo.Typ;
            model.Errors = mdo.Errors;
            // Data is not copied here, so a mapped model carries no payload; callers fetch it with
            // GetData.
            model.Filename = mdo.Filename;
        }

        /// <summary>
        /// Model to Mdo
        /// </summary>
        /// <param name="session"></param>
        /// <param name="model"></param>
        /// <param name="mdo"></param>
        public override void ModelToMdo(Session session, ImportLog model, sal_importlog mdo)
        {
            mdo.Id = model.Id;
            mdo.Data = model.Data;
            mdo.Source = model.Source;
            mdo.Typ = model.Typ;
            mdo.Errors = model.Errors;
            mdo.Filename = model.Filename;

            // A positive Id counts as an existing row: the update stamp is refreshed and the
            // creation fields are rewritten from the model, where a null CreatedBy becomes 0.
            if (model.Id > 0)
            {
                mdo.Updatedate = DateTime.Now;
                // Without a current session or logged-in user, the user id recorded is 0.
                mdo.Updateuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
                
                mdo.Insertuser = model.CreatedBy.GetValueOrDefault();
                mdo.Insertdate = model.CreatedOn;
            }
            else
            {
                // For a new row, such as Id 0, only the insert stamp is set; the update fields are
                // left untouched.
                mdo.Insertdate = DateTime.Now;
                mdo.Insertuser = SessionManager.Current?.LoggedInUser?.Id ?? 0;
            }
        }
    }
}
