using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo{
    /// <summary>
    /// Tabelle sal_publishing_profile
    /// </summary>
    public class sal_publishing_profile:BaseMDO<int>{
        #region Persistent fields
        /// <summary>
        /// Database-generated key of the publishing profile.
        /// </summary>
        private int fKeyPublishingProfileId;

        /// <summary>
        /// Together with PublishType this selects which profile applies; both are stored by
        /// property name.
        /// </summary>
        private int fReportType;

        private int fPublishType;

        /// <summary>
        /// Rootdir, Dir, Filename and Printer are each limited to 200 characters; longer values
        /// risk failing on save.
        /// </summary>
        private string fRootdir;

        /// <summary>
        /// Stored separately from Rootdir; combining the two is left to the caller.
        /// </summary>
        private string fDir;

        private string fFilename;

        private string fPrinter;

        /// <summary>
        /// Non-nullable: an unset value is stored as DateTime.MinValue.
        /// </summary>
        private DateTime fInsertdate;

        private int fInsertuser;

        private Nullable<DateTime> fUpdatedate;

        private Nullable<int> fUpdateuser;
        #endregion

        /// <summary>
        /// sal_publishing_profile Constructor.
        /// Inserted in Schema sm10_telsarix_net.
        /// </summary>
        public sal_publishing_profile(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Class Sal_publishing_profile instance initializer.
        /// Override AfterConstruction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        
		/// <summary>
		/// Id forwards to KeyPublishingProfileId so generic DAL code can address profiles by Id.
		/// </summary>
		public override int Id{
			get{ return fKeyPublishingProfileId;}
			set{ KeyPublishingProfileId = value;}
		}
		
        /// <summary>
        /// Property KeyPublishingProfileId gets/sets persisted field fKeyPublishingProfileId
        /// </summary>
        [Key(true), Persistent("key_publishing_profile_id")]
        public int KeyPublishingProfileId{
            get{ return fKeyPublishingProfileId;}
            set{ SetPropertyValue<int>("KeyPublishingProfileId", ref fKeyPublishingProfileId, value);}
        }

        /// <summary>
        /// Property ReportType gets/sets persisted field fReportType
        /// </summary>
        public int ReportType{
            get{ return fReportType;}
            set{ SetPropertyValue<int>("ReportType", ref fReportType, value);}
        }

        /// <summary>
        /// Property PublishType gets/sets persisted field fPublishType
        /// </summary>
        public int PublishType{
            get{ return fPublishType;}
            set{ SetPropertyValue<int>("PublishType", ref fPublishType, value);}
        }

        /// <summary>
        /// Property Rootdir gets/sets persisted field fRootdir
        /// </summary>
        [Size(200), Persistent("RootDir")]
        public string Rootdir{
            get{ return fRootdir;}
            set{ SetPropertyValue<string>("Rootdir", ref fRootdir, value);}
        }

        /// <summary>
        /// Property Dir gets/sets persisted field fDir
        /// </summary>
        [Size(200)]
        public string Dir{
            get{ return fDir;}
            set{ SetPropertyValue<string>("Dir", ref fDir, value);}
        }

        /// <summary>
        /// Property Filename gets/sets persisted field fFilename
        /// </summary>
        [Size(200)]
        public string Filename{
            get{ return fFilename;}
            set{ SetPropertyValue<string>("Filename", ref fFilename, value);}
        }

        /// <summary>
        /// Property Printer gets/sets persisted field fPrinter
        /// </summary>
        [Size(200)]
        public string Printer{
            get{ return fPrinter;}
            set{ SetPropertyValue<string>("Printer", ref fPrinter, value);}
        }

        /// <summary>
        /// Property Insertdate gets/sets persisted field fInsertdate
        /// </summary>
        [Persistent("insertdate")]
        public DateTime Insertdate{
            get{ return fInsertdate;}
            set{ SetPropertyValue<DateTime>("Insertdate", ref fInsertdate, value);}
        }

        /// <summary>
        /// Property Insertuser gets/sets persisted field fInsertuser
        /// </summary>
        [Persistent("insertuser")]
        public int Insertuser{
            get{ return fInsertuser;}
            set{ SetPropertyValue<int>("Insertuser", ref fInsertuser, value);}
        }

        /// <summary>
        /// Property Updatedate gets/sets persisted field fUpdatedate
        /// </summary>
        [Persistent("updatedate")]
        public Nullable<DateTime> Updatedate{
            get{ return fUpdatedate;}
            set{ SetPropertyValue<Nullable<DateTime>>("Updatedate", ref fUpdatedate, value);}
        }

        /// <summary>
        /// Property Updateuser gets/sets persisted field fUpdateuser
        /// </summary>
        [Persistent("updateuser")]
        public Nullable<int> Updateuser{
            get{ return fUpdateuser;}
            set{ SetPropertyValue<Nullable<int>>("Updateuser", ref fUpdateuser, value);}
        }
    }
}
