/*
 * Maps one row of table sal_app_mdb_version. It pairs two version texts of up to 30 characters
 * each under a generated int key, which the base class reaches through Id.
 */
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.AppDbVersion
{
    public class sal_app_mdb_version : BaseMDO<int>
    {
        /// <summary>
        /// The property name differs from the column name. Only the Persistent attribute decides
        /// the column, so renaming the property leaves the schema unchanged.
        /// </summary>
        private int fSalAppMasterDbVersionId;
        [Key(true)]
        [Persistent("sal_app_mdb_version_id")]
        public int SalAppMasterDbVersionId
        {
            get { return fSalAppMasterDbVersionId; }
            set { SetPropertyValue(nameof(SalAppMasterDbVersionId), ref fSalAppMasterDbVersionId, value); }
        }
        private string fAppVersion;
        [Size(30)]
        [Persistent("app_version")]
        public string AppVersion
        {
            get { return fAppVersion; }
            set { SetPropertyValue(nameof(AppVersion), ref fAppVersion, value); }
        }
        /// <summary>
        /// The value is stored as text, so a plain ordinal string comparison sorts "10" before "9".
        /// </summary>
        private string fMdbVersion;
        [Size(30)]
        [Persistent("mdb_version")]
        public string MdbVersion
        {
            get { return fMdbVersion; }
            set { SetPropertyValue(nameof(MdbVersion), ref fMdbVersion, value); }
        }
        public sal_app_mdb_version(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override int Id
        {
            get
            {
                return SalAppMasterDbVersionId;
            }

            set
            {
                SalAppMasterDbVersionId = value;
            }
        }
    }

}
