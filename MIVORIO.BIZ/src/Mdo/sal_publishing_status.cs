using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo{
    
    /// <summary>
    /// Tabelle sal_publishing_status
    /// </summary>
    public class sal_publishing_status:BaseMDO<int>{
        #region persisted fields
        int fKeyPublishingStatusId;

        /// <summary>
        /// Reference side of the association with sal_publishing_data.sal_publishing_statuss;
        /// changing it moves this row between collections.
        /// </summary>
        sal_publishing_data fFkPublishingData;

        DateTime fInsertdate;

        int fInsertuser;

        DateTime? fUpdatedate;

        int? fUpdateuser;

        /// <summary>
        /// No Persistent attribute, so stored in column Published by property name.
        /// </summary>
        bool fPublished;

        /// <summary>
        /// Int code for the delivery channel; its values are defined by the calling code.
        /// </summary>
        int fPublishingType;

        /// <summary>
        /// Limited to 50 characters; longer message ids risk failing on save.
        /// </summary>
        string fIncaMailId;

        /// <summary>
        /// Unlimited-length text for errors of this delivery, separate from the document errors on
        /// sal_publishing_data.
        /// </summary>
        string fErrors;
        #endregion

        /// <summary>
        /// sal_publishing_status Constructor.
        /// Inserted in Schema sm10_telsarix_net.
        /// </summary>
        public sal_publishing_status(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Class Sal_publishing_status instance initializer.
        /// Override AfterConstruction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Id maps onto KeyPublishingStatusId, set through the property for change tracking.
        /// </summary>
        public override int Id{
			get{ return fKeyPublishingStatusId;}
			set{ KeyPublishingStatusId = value;}
		}
		
        /// <summary>
        /// Property KeyPublishingStatusId gets/sets persisted field fKeyPublishingStatusId
        /// </summary>
        [Key(true), Persistent("key_publishing_status_id")]
        public int KeyPublishingStatusId {
            get {
                return fKeyPublishingStatusId;
            }
            set {
                SetPropertyValue("KeyPublishingStatusId", ref fKeyPublishingStatusId, value);
            }
        }

        /// <summary>
        /// Property FkPublishingData gets/sets persisted field fFkPublishingData
        /// </summary>
        [Association("sal_publishing_statusReferencessal_publishing_data"), Persistent("FK_publishing_data")]
        public sal_publishing_data FkPublishingData {
            get {
                return fFkPublishingData;
            }
            set {
                SetPropertyValue("FkPublishingData", ref fFkPublishingData, value);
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
        public DateTime? Updatedate {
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
        public int? Updateuser {
            get {
                return fUpdateuser;
            }
            set {
                SetPropertyValue("Updateuser", ref fUpdateuser, value);
            }
        }

        /// <summary>
        /// Property Published gets/sets persisted field fPublished
        /// </summary>
        public bool Published {
            get {
                return fPublished;
            }
            set {
                SetPropertyValue("Published", ref fPublished, value);
            }
        }

        /// <summary>
        /// Property PublishingType gets/sets persisted field fPublishingType
        /// </summary>
        public int PublishingType {
            get {
                return fPublishingType;
            }
            set {
                SetPropertyValue("PublishingType", ref fPublishingType, value);
            }
        }

        /// <summary>
        /// Property IncaMailId gets/sets persisted field fIncaMailId
        /// </summary>
        [Size(50)]
        public string IncaMailId {
            get {
                return fIncaMailId;
            }
            set {
                SetPropertyValue<string>("IncaMailId", ref fIncaMailId, value);
            }
        }

        /// <summary>
        /// Property Errors gets/sets persisted field fErrors
        /// </summary>
        [Size(-1)]
        public string Errors {
            get {
                return fErrors;
            }
            set {
                SetPropertyValue<string>("Errors", ref fErrors, value);
            }
        }

    }

}
