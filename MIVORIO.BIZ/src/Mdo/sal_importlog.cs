/*
 * Maps a row of sal_importlog, which records one import: the raw Data bytes, Typ and Source labels
 * of up to 100 characters, unlimited Errors and Filename text, and insert/update audit values. All
 * columns hold plain values, and the class has no associations.
 */
namespace MIVORIO.BIZ.Mdo {
    using System;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    
    public class sal_importlog : BaseMDO<int> {
        private int fSalImportlogId;
        /// <summary>
        /// The byte array is kept as given; since it is not marked Delayed, XPO reads it along with
        /// the rest of the row.
        /// </summary>
        private byte[] fData;
        private System.DateTime fInsertdate;
        private int fInsertuser;
        private System.Nullable<System.DateTime> fUpdatedate;
        private System.Nullable<int> fUpdateuser;
        private string fTyp;
        private string fSource;
        private string fErrors;
        private string fFilename;
        public sal_importlog(Session session) : 
                base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        public override int Id {
            get {
                return SalImportlogId;
            }
            set {
                SalImportlogId = value;
            }
        }
        
        [Key(true)]
        [Persistent("sal_importlog_id")]
        public int SalImportlogId {
            get {
                return this.fSalImportlogId;
            }
            set {
                SetPropertyValue<int>("SalImportlogId", ref this.fSalImportlogId, value);
            }
        }
        
        /// <summary>
        /// Size(-1) makes data an unlimited binary column so that large contents fit;
        /// MemberDesignTimeVisibility(true) keeps the member visible in design-time tools.
        /// </summary>
        [Size(-1)]
        [Persistent("data")]
        [MemberDesignTimeVisibility(true)]
        public byte[] Data {
            get {
                return this.fData;
            }
            set {
                SetPropertyValue<byte[]>("Data", ref this.fData, value);
            }
        }
        
        /// <summary>
        /// Non-nullable, so an unset Insertdate holds DateTime.MinValue (year 1), which is outside
        /// the range of some database datetime types.
        /// </summary>
        [Persistent("insertdate")]
        public System.DateTime Insertdate {
            get {
                return this.fInsertdate;
            }
            set {
                SetPropertyValue<System.DateTime>("Insertdate", ref this.fInsertdate, value);
            }
        }
        
        [Persistent("insertuser")]
        public int Insertuser {
            get {
                return this.fInsertuser;
            }
            set {
                SetPropertyValue<int>("Insertuser", ref this.fInsertuser, value);
            }
        }
        
        [Persistent("updatedate")]
        public System.Nullable<System.DateTime> Updatedate {
            get {
                return this.fUpdatedate;
            }
            set {
                SetPropertyValue<System.Nullable<System.DateTime>>("Updatedate", ref this.fUpdatedate, value);
            }
        }
        
        [Persistent("updateuser")]
        public System.Nullable<int> Updateuser {
            get {
                return this.fUpdateuser;
            }
            set {
                SetPropertyValue<System.Nullable<int>>("Updateuser", ref this.fUpdateuser, value);
            }
        }
        
        /// <summary>
        /// Size(100) caps Typ, and Source below, at 100 characters, while Errors and Filename are
        /// unlimited.
        /// </summary>
        [Size(100)]
        public string Typ {
            get {
                return this.fTyp;
            }
            set {
                SetPropertyValue<string>("Typ", ref this.fTyp, value);
            }
        }
        
        [Size(100)]
        public string Source {
            get {
                return this.fSource;
            }
            set {
                SetPropertyValue<string>("Source", ref this.fSource, value);
            }
        }
        
        /// <summary>
        /// Unlimited text that stays NULL when nothing is set; columns without a Persistent
        /// attribute are named after their properties.
        /// </summary>
        [Size(-1)]
        public string Errors {
            get {
                return this.fErrors;
            }
            set {
                SetPropertyValue<string>("Errors", ref this.fErrors, value);
            }
        }
        
        [Size(-1)]
        public string Filename {
            get {
                return this.fFilename;
            }
            set {
                SetPropertyValue<string>("Filename", ref this.fFilename, value);
            }
        }
    }
}
