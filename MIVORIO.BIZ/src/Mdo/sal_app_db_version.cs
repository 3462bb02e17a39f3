/*
 * Maps a row of sal_app_db_version, which pairs an application version string with a nullable
 * numeric database version under a database-generated integer key.
 */
namespace MIVORIO.BIZ.Mdo {
    using System;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    
    public class sal_app_db_version : BaseMDO<int> {
        private int fSalAppDbVersionId;
        private System.Nullable<double> fCdbVersion;
        private string fAppVersion;
        public sal_app_db_version(Session session) : 
                base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards Id to SalAppDbVersionId.
        /// </summary>
        public override int Id {
            get {
                return SalAppDbVersionId;
            }
            set {
                SalAppDbVersionId = value;
            }
        }
        
        [Key(true)]
        [Persistent("sal_app_db_version_id")]
        public int SalAppDbVersionId {
            get {
                return this.fSalAppDbVersionId;
            }
            set {
                SetPropertyValue<int>("SalAppDbVersionId", ref this.fSalAppDbVersionId, value);
            }
        }
        
        /// <summary>
        /// Being a double, this version compares numerically, but 1.10 and 1.1 are the same number
        /// and cannot be told apart.
        /// </summary>
        [Persistent("cdb_version")]
        public System.Nullable<double> CdbVersion {
            get {
                return this.fCdbVersion;
            }
            set {
                SetPropertyValue<System.Nullable<double>>("CdbVersion", ref this.fCdbVersion, value);
            }
        }
        
        /// <summary>
        /// Size(30) limits the column to 30 characters, so a longer version string does not fit.
        /// </summary>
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
    }
}
