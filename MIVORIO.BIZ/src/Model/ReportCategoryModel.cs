/*
 * Holds one report category with its key, its type and four language variants of its label. The
 * values are copied from a sal_repcategory mdo, with each label trimmed.
 */
using Commons;
using Commons.API.i18n;
using System;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Mdo of sal_Repcategory as Model
    /// </summary>
    public class ReportCategoryModel : I18nBezeichnung
    {
        #region Constructors

        public ReportCategoryModel()
        {
        }

        /// <summary>
        /// A null source returns early and leaves the defaults: key 0, Type 0 and all four labels
        /// null.
        /// </summary>
        public ReportCategoryModel(Mdo.sal_repcategory source)
        {
            if (source == null)
            {
                return;
            }

            KeyReportCategory = source.SalRepcategoryId;
            Bezeichnung0 = source.Bezeichnung0.SecureTrim();
            Bezeichnung1 = source.Bezeichnung1.SecureTrim();
            Bezeichnung2 = source.Bezeichnung2.SecureTrim();
            Bezeichnung3 = source.Bezeichnung3.SecureTrim();
            Type = source.Type;
        }

        #endregion Constructors

        #region Properties

        public int KeyReportCategory { get; set; }

        public string Bezeichnung0 { get; set; }

        public string Bezeichnung1 { get; set; }

        public string Bezeichnung2 { get; set; }

        public string Bezeichnung3 { get; set; }

        public int Type { get; set; }

        #endregion Properties

        #region Methods

        public override string ToString()
        {
            // Only the key, Type and first label appear, for example ReportCategoryModel[key:5,
            // Type:'1', Bezeichnung0:'Lohn'].
            return $"ReportCategoryModel[key:{KeyReportCategory}, Type:'{Type}', Bezeichnung0:'{Bezeichnung0}']";
        }

        #endregion Methods
    }
}
