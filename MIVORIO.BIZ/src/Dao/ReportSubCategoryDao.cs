/*
 * Reads report subcategory records through XPO, with each method opening its own Session and
 * disposing it before returning. It returns a model for one id, models for all records, or a
 * dictionary from id to a name produced by the constructor's delegate.
 */
using Commons.API.i18n;
using DevExpress.Xpo;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class ReportSubCategoryDao
    {
        /// <summary>
        /// Turns a record into its display text and is used by GetReportSubCategoryBezeichnungen.
        /// </summary>
        private readonly Func<Mdo.sal_repsubcategory, string> BySubCatLanguage;
        public ReportSubCategoryDao()
        {
            BySubCatLanguage = I18nUtils.GetBezeichnung;


        }
        public Model.ReportSubCategoryModel ById(int id)
        {
            using (Session session = new Session())
            {
                // The model is built while the session that loaded the record is still open.
                return new Model.ReportSubCategoryModel(session.GetObjectByKey<Mdo.sal_repsubcategory>(id));
            }
        }

        public Dictionary<int, String> GetReportSubCategoryBezeichnungen()
        {
            using (Session session = new Session())
            {
                XPCollection<Mdo.sal_repsubcategory> reportsubats = new XPCollection<Mdo.sal_repsubcategory>(session);
                // A repeated id would make ToDictionary throw.
                return reportsubats.ToDictionary(x => x.SalRepsubcategoryId, r => BySubCatLanguage(r));
            }
        }

        public List<Model.ReportSubCategoryModel> GetReporSubtCategories()
        {
            using (Session session = new Session())
            {
                XPCollection<Mdo.sal_repsubcategory> reportsubats = new XPCollection<Mdo.sal_repsubcategory>(session);
                // OrderBy is stable, so models with equal Type keep their load order.
                return reportsubats.ToList().ConvertAll(x => new Model.ReportSubCategoryModel(x)).OrderBy(x => x.Type).ToList();
            }
        }

    }
}
