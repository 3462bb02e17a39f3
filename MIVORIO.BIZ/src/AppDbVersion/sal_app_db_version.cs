/*
 * Maps one row of table sal_app_db_version. It pairs an application version text with a numeric
 * database version under a generated int key, which the base class reaches through Id.
 */
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.AppDbVersion
{
    public class sal_app_db_version : BaseMDO<int>
    {
        private int fSalAppDbVersionId;
        [Key(true)]
        [Persistent("sal_app_db_version_id")]
        public int SalAppDbVersionId
        {
            get { return fSalAppDbVersionId; }
            set { SetPropertyValue(nameof(SalAppDbVersionId), ref fSalAppDbVersionId, value); }
        }
        /// <summary>
        /// This is a nullable double, so null means no value, and trailing zeros are not kept: 2.10
        /// and 2.1 store the same number.
        /// </summary>
        private double? fCdbVersion;
        [Persistent("cdb_version")]
        public double? CdbVersion
        {
            get { return fCdbVersion; }
            set { SetPropertyValue(nameof(CdbVersion), ref fCdbVersion, value); }
        }
        private string fAppVersion;
        /// <summary>
        /// Size(30) makes this a 30-character column.
        /// </summary>
        [Size(30)]
        [Persistent("app_version")]
        public string AppVersion
        {
            get { return fAppVersion; }
            set { SetPropertyValue(nameof(AppVersion), ref fAppVersion, value); }
        }
        public sal_app_db_version(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override int Id
        {
            get
            {
                return SalAppDbVersionId;
            }

            set
            {
                SalAppDbVersionId = value;
            }
        }
    }

}
