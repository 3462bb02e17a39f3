using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo{
    
    /// <summary>
    /// Tabelle sal_report_favorit
    /// </summary>
    public class sal_report_favorit : BaseMDO<int>{
        #region persisted fields
        /// <summary>
        /// Database-generated key of the favourite entry.
        /// </summary>
        private int fReportFavoritId;

        /// <summary>
        /// User who owns the favourite, stored as a plain int.
        /// </summary>
        private int fFkUser;

        /// <summary>
        /// Guid of the report marked as favourite; Guid.Empty is what an unset value holds.
        /// </summary>
        private System.Guid fFavoritId;

        /// <summary>
        /// Non-nullable, so it must be set before save or DateTime.MinValue is written.
        /// </summary>
        private DateTime fInsertdate;

        private int fInsertuser;

        /// <summary>
        /// Null until the entry is first changed after insert, like Updateuser.
        /// </summary>
        private Nullable<DateTime> fUpdatedate;

        private Nullable<int> fUpdateuser;
        #endregion
        
        /// <summary>
        /// sal_report_favorit Constructor.
        /// Inserted in Schema sm10_telsarix_net.
        /// </summary>
        public sal_report_favorit(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Class Sal_report_favorit instance initializer.
        /// Override AfterConstruction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
		
		/// <summary>
		/// Routes the shared Id to ReportFavoritId through the property so changes are tracked.
		/// </summary>
		public override int Id{
			get{ return fReportFavoritId;}
			set{ ReportFavoritId = value;}				
		}

        /// <summary>
        /// Property ReportFavoritId gets/sets persisted field fReportFavoritId
        /// </summary>
        [Key(true), Persistent("report_favorit_id")]
        public int ReportFavoritId {
            get {
                return fReportFavoritId;
            }
            set {
                SetPropertyValue("ReportFavoritId", ref fReportFavoritId, value);
            }
        }

        /// <summary>
        /// Property FkUser gets/sets persisted field fFkUser
        /// </summary>
        [Persistent("fk_user")]
        public int FkUser {
            get {
                return fFkUser;
            }
            set {
                SetPropertyValue("FkUser", ref fFkUser, value);
            }
        }

        /// <summary>
        /// Property FavoritId gets/sets persisted field fFavoritId
        /// </summary>
        [Persistent("favoritID")]
        public System.Guid FavoritId {
            get {
                return fFavoritId;
            }
            set {
                SetPropertyValue("FavoritId", ref fFavoritId, value);
            }
        }

        /// <summary>
        /// Property Insertdate gets/sets persisted field fInsertdate
        /// </summary>
        [Persistent("insertdate")]
        public DateTime Insertdate {
            get {
                return fInsertdate;
            }
            set {
                SetPropertyValue("Insertdate", ref fInsertdate, value);
            }
        }

        /// <summary>
        /// Property Insertuser gets/sets persisted field fInsertuser
        /// </summary>
        [Persistent("insertuser")]
        public int Insertuser {
            get {
                return fInsertuser;
            }
            set {
                SetPropertyValue("Insertuser", ref fInsertuser, value);
            }
        }

        /// <summary>
        /// Property Updatedate gets/sets persisted field fUpdatedate
        /// </summary>
        [Persistent("updatedate")]
        public Nullable<DateTime> Updatedate {
            get {
                return fUpdatedate;
            }
            set {
                SetPropertyValue("Updatedate", ref fUpdatedate, value);
            }
        }

        /// <summary>
        /// Property Updateuser gets/sets persisted field fUpdateuser
        /// </summary>
        [Persistent("updateuser")]
        public Nullable<int> Updateuser {
            get {
                return fUpdateuser;
            }
            set {
                SetPropertyValue("Updateuser", ref fUpdateuser, value);
            }
        }

    }

}
