using Commons.API.i18n;
using Commons.API.DAL;
using DevExpress.Xpo;
using System;

namespace MIVORIO.BIZ.Mdo
{
    /// <summary>
    /// XPLiteObject has no optimistic-lock column and no deferred deletion. Deleting the object
    /// removes its row, and concurrent edits are not detected through a lock field.
    /// </summary>
    public class sal_report_label : XPLiteObject, I18nBezeichnung, IMdo
    {
        public sal_report_label(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// This field backs SalReportLabelId, not Id; Id stores nothing of its own.
        /// </summary>
        private int fSalReportLabelId;
        /// <summary>
        /// NonPersistent keeps Id out of the table. Setting it writes SalReportLabelId through that
        /// property's setter.
        /// </summary>
        [NonPersistent]
        public int Id
        {
            get { return SalReportLabelId; }
            set { SalReportLabelId = value; }
        }

        [Key(true)]
        [Persistent(@"sal_report_label_id")]
        public int SalReportLabelId
        {
            get { return fSalReportLabelId; }
            set { SetPropertyValue<int>(nameof(SalReportLabelId), ref fSalReportLabelId, value); }
        }
        private string fKey;
        /// <summary>
        /// Nullable(false) makes key a NOT NULL column, so a new label committed without a Key
        /// fails at the database.
        /// </summary>
        [Size(200)]
        [Persistent(@"key")]
        [Nullable(false)]
        public string Key
        {
            get { return fKey; }
            set { SetPropertyValue<string>(nameof(Key), ref fKey, value); }
        }
        private string fBezeichnung0;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"bezeichnung0")]
        public string Bezeichnung0
        {
            get { return fBezeichnung0; }
            set { SetPropertyValue<string>(nameof(Bezeichnung0), ref fBezeichnung0, value); }
        }
        private string fBezeichnung1;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"bezeichnung1")]
        public string Bezeichnung1
        {
            get { return fBezeichnung1; }
            set { SetPropertyValue<string>(nameof(Bezeichnung1), ref fBezeichnung1, value); }
        }
        private string fBezeichnung2;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"bezeichnung2")]
        public string Bezeichnung2
        {
            get { return fBezeichnung2; }
            set { SetPropertyValue<string>(nameof(Bezeichnung2), ref fBezeichnung2, value); }
        }
        private string fBezeichnung3;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"bezeichnung3")]
        public string Bezeichnung3
        {
            get { return fBezeichnung3; }
            set { SetPropertyValue<string>(nameof(Bezeichnung3), ref fBezeichnung3, value); }
        }
        /// <summary>
        /// Reads false on a new object unless set.
        /// </summary>
        private bool fStandard;
        [Persistent(@"standard")]
        public bool Standard
        {
            get { return fStandard; }
            set { SetPropertyValue<bool>(nameof(Standard), ref fStandard, value); }
        }
        /// <summary>
        /// Non-nullable, so a new label holds DateTime.MinValue until the caller sets it. The
        /// update timestamp and both user ids are nullable and may stay null.
        /// </summary>
        private DateTime fCreatedOn;
        [Persistent(@"created_on")]
        public DateTime CreatedOn
        {
            get { return fCreatedOn; }
            set { SetPropertyValue<DateTime>(nameof(CreatedOn), ref fCreatedOn, value); }
        }
        private DateTime? fUpdatedOn;
        [Persistent(@"updated_on")]
        public DateTime? UpdatedOn
        {
            get { return fUpdatedOn; }
            set { SetPropertyValue<DateTime?>(nameof(UpdatedOn), ref fUpdatedOn, value); }
        }
        /// <summary>
        /// The backing field is named fFkCreatedBy, but nameof uses the property name FKCreatedBy,
        /// so change notifications carry the name XPO knows.
        /// </summary>
        private int? fFkCreatedBy;
        [Persistent(@"FK_created_by")]
        public int? FKCreatedBy
        {
            get { return fFkCreatedBy; }
            set { SetPropertyValue<int?>(nameof(FKCreatedBy), ref fFkCreatedBy, value); }
        }
        private int? fFkUpdatedBy;
        [Persistent(@"FK_updated_by")]
        public int? FKUpdatedBy
        {
            get { return fFkUpdatedBy; }
            set { SetPropertyValue<int?>(nameof(FKUpdatedBy), ref fFkUpdatedBy, value); }
        }
    }

}
