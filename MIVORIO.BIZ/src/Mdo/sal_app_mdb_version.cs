/*
 * Maps a row of sal_app_mdb_version, which pairs an application version with an mdb version under
 * a database-generated integer key; unlike sal_app_db_version, both versions are strings of up to
 * 30 characters.
 */
namespace MIVORIO.BIZ.Mdo {
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    
    public class sal_app_mdb_version : BaseMDO<int> {
        private int fSalAppMasterDbVersionId;
        private string fAppVersion;
        private string fMdbVersion;
        public sal_app_mdb_version(Session session) : 
                base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards Id to SalAppMasterDbVersionId, whose column is named sal_app_mdb_version_id.
        /// </summary>
        public override int Id {
            get {
                return SalAppMasterDbVersionId;
            }
            set {
                SalAppMasterDbVersionId = value;
            }
        }
        
        [Key(true)]
        [Persistent("sal_app_mdb_version_id")]
        public int SalAppMasterDbVersionId {
            get {
                return this.fSalAppMasterDbVersionId;
            }
            set {
                SetPropertyValue<int>("SalAppMasterDbVersionId", ref this.fSalAppMasterDbVersionId, value);
            }
        }
        
        [Size(30)]
        [Persistent("app_version")]
        public string AppVersion {
            get {
                return this.fAppVersion;
            }
            set {
                SetPropertyValue<string>("AppVersion", ref this.fAppVersion, value);
            }
        }
        
        /// <summary>
        /// Stored as text, so ordinary string comparison orders versions by character: "10" sorts
        /// before "9".
        /// </summary>
        [Size(30)]
        [Persistent("mdb_version")]
        public string MdbVersion {
            get {
                return this.fMdbVersion;
            }
            set {
                SetPropertyValue<string>("MdbVersion", ref this.fMdbVersion, value);
            }
        }
    }
}
