/*
 * An XPO persistent history entry for an insurance, with a start date (Von) and a free-text
 * remark, linked to its parent sal_versicherungen and owning collections of dyn rows and firm
 * insurances. Saving at the end of an edit is controlled by the static AutoCommit flag, which
 * every instance shares.
 */
using DevExpress.Xpo;
using System;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class sal_versicherungenHist : BaseMDO<Int32>, IAutoCommittable
    {
        #region old field list
        /// <summary>
        /// Key(true) lets XPO generate the integer key when the object is first saved.
        /// </summary>
        [Key(true)]
        [Persistent]
        public Int32 key_versicherungshist;
        #endregion

        /// <summary>
        /// Exposes the generated key as the Id that BaseMDO expects.
        /// </summary>
        public override Int32 Id
        {
            get { return key_versicherungshist; }
            set { key_versicherungshist = value; }
        }

        protected override void DoEndEditAction()
        {
            // Saves only when XPO's global AutoSaveOnEndEdit is on, the class is persistent and
            // AutoCommit is true; otherwise the edit stays unsaved.
            if (XPBaseObject.AutoSaveOnEndEdit && ClassInfo.IsPersistent && IsAutoCommit())
            {
                Save();
            }
        }

        public bool IsAutoCommit()
        {
            return AutoCommit;
        }

        /// <summary>
        /// AutoCommit is static, so calling this on one instance switches auto-saving for all
        /// instances.
        /// </summary>
        public void SetAutoCommit(bool autocommit)
        {
            AutoCommit = autocommit;
        }

        public static bool AutoCommit { get; set; } = true;

        /// <summary>
        /// Each collection is loaded by the name passed to GetCollection. That name and the
        /// association name must match the counterpart members on the related class.
        /// </summary>
        [Association("sal_versicherungenHist-sal_dynahv")]
        public XPCollection<sal_dynahv> sal_dynahv
        {
            get { return GetCollection<sal_dynahv>("sal_dynahv"); }
        }

        [Association("sal_versicherungenHist-sal_dynsuva")]
        public XPCollection<sal_dynsuva> sal_dynsuva
        {
            get { return GetCollection<sal_dynsuva>("sal_dynsuva"); }
        }

        [Association("sal_versicherungenHist-sal_dynpk")]
        public XPCollection<sal_dynpk> sal_dynpk
        {
            get { return GetCollection<sal_dynpk>("sal_dynpk"); }
        }


        sal_versicherungen ffk_versicherung;
        [Association("sal_versicherungen-sal_versicherungenHist")]
        public sal_versicherungen fk_versicherung
        {
            get { return ffk_versicherung; }
            // SetPropertyValue stores the value and raises change notification, so XPO marks the
            // object as modified.
            set { SetPropertyValue<sal_versicherungen>(nameof(fk_versicherung), ref ffk_versicherung, value); }
        }

        [Association("sal_versicherungenHist-sal_firmaversicherungen")]
        public XPCollection<sal_firmaversicherungen> sal_firmaversicherungen
        {
            get { return GetCollection<sal_firmaversicherungen>("sal_firmaversicherungen"); }
        }

        [Association("sal_versicherungenHist-sal_dynfak")]
        public XPCollection<sal_dynfak> sal_dynfak
        {
            get { return GetCollection<sal_dynfak>("sal_dynfak"); }
        }

        DateTime fVon;
        [DbType("datetime NOT")]
        public DateTime Von
        {
            get { return fVon; }
            set { SetPropertyValue<DateTime>(nameof(Von), ref fVon, value); }
        }


        string fBemerkung;
        [DbType("varchar(MAX)")]
        public string Bemerkung
        {
            get { return fBemerkung; }
            set { SetPropertyValue<string>(nameof(Bemerkung), ref fBemerkung, value); }
        }

        public sal_versicherungenHist(Session session)
            : base(session)
        { }

        /// <summary>
        /// Without a session argument, the object is bound to Session.DefaultSession.
        /// </summary>
        public sal_versicherungenHist()
            : base(Session.DefaultSession)
        { }

        public override void AfterConstruction() { base.AfterConstruction(); }


    }
}
