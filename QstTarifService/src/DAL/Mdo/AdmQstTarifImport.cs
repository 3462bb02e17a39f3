/*
 * Maps one row of table adm_qsttarif_import to an XPO persistent object whose setters notify the
 * owning session through SetPropertyValue, so changes are saved with it. QstTarifImportDao reads
 * these rows to list the available years and the headers of one year. Year is the only value
 * shared with AdmQstTarif, and no association between the two types is declared.
 */
using Commons.API.DAL;
using DevExpress.Xpo;
using System;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// Header of one year's tariff import in the ADM database: the file it came from and when it ran.
    /// </summary>
    [Persistent(@"adm_qsttarif_import")]
    public class AdmQstTarifImport : XPLiteObject, IMdo
    {
        public AdmQstTarifImport(Session session) : base(session) { }

        private int fId;
        [Key(true)]
        [Persistent(@"adm_qsttarif_import_id")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }
        private DateTime fCreatedOn;
        [Persistent(@"createdon")]
        public DateTime CreatedOn
        {
            get { return fCreatedOn; }
            set { SetPropertyValue<DateTime>(nameof(CreatedOn), ref fCreatedOn, value); }
        }
        private DateTime? fUpdatedOn;
        [Persistent(@"updatedon")]
        public DateTime? UpdatedOn
        {
            get { return fUpdatedOn; }
            set { SetPropertyValue<DateTime?>(nameof(UpdatedOn), ref fUpdatedOn, value); }
        }
        private int? fFKCreatedBy;
        [Persistent(@"fk_createdby")]
        public int? FKCreatedBy
        {
            get { return fFKCreatedBy; }
            set { SetPropertyValue<int?>(nameof(FKCreatedBy), ref fFKCreatedBy, value); }
        }
        private int? fFKUpdatedBy;
        [Persistent(@"fk_updatedby")]
        public int? FKUpdatedBy
        {
            get { return fFKUpdatedBy; }
            set { SetPropertyValue<int?>(nameof(FKUpdatedBy), ref fFKUpdatedBy, value); }
        }
        /// <summary>
        /// Non-nullable, like CreatedOn, so an unset value is stored as DateTime.MinValue rather
        /// than null.
        /// </summary>
        private DateTime fImportdate;
        [Persistent(@"importdate")]
        public DateTime Importdate
        {
            get { return fImportdate; }
            set { SetPropertyValue<DateTime>(nameof(Importdate), ref fImportdate, value); }
        }
        /// <summary>
        /// Joins a header to its tariff rows by value, since AdmQstTarif carries the same year.
        /// </summary>
        private int fYear;
        [Persistent(@"year")]
        public int Year
        {
            get { return fYear; }
            set { SetPropertyValue<int>(nameof(Year), ref fYear, value); }
        }
        private string fFilename;
        /// <summary>
        /// Unlimited size maps to a large text column, so a long URL or path fits without
        /// truncation.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"filename")]
        public string Filename
        {
            get { return fFilename; }
            set { SetPropertyValue<string>(nameof(Filename), ref fFilename, value); }
        }
    }
}
