using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo{
    
    /// <summary>
    /// Tabelle sal_publishing_data
    /// </summary>
    public class sal_publishing_data:BaseMDO<int>{

        #region persisted fields
        /// <summary>
        /// Key(true) makes the database generate this value on insert.
        /// </summary>
        private int fKeyPublishingDataId;

        /// <summary>
        /// Reference side of the association with sal_publishing.sal_publishing_datas; setting it
        /// also updates that collection in the session.
        /// </summary>
        private sal_publishing fFkPublishing;

        /// <summary>
        /// Plain int employee reference: one document row per employee in a publishing job.
        /// </summary>
        private int fFkMitarbeiter;

        private DateTime fInsertdate;

        private int fInsertuser;

        private Nullable<DateTime> fUpdatedate;

        private Nullable<int> fUpdateuser;

        /// <summary>
        /// Database default 0 covers rows inserted without this column; keep it in step with
        /// whether Reportdata holds content.
        /// </summary>
        private bool fHasReportData;
            
        /// <summary>
        /// Unlimited-length text for the errors of this document.
        /// </summary>
        private string fErrors;

        #endregion
 
        /// <summary>
        /// sal_publishing_data Constructor.
        /// Inserted in Schema sm10_telsarix_net.
        /// </summary>
        public sal_publishing_data(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Class Sal_publishing_data instance initializer.
        /// Override AfterConstruction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        
        /// <summary>
        /// Id maps onto KeyPublishingDataId so generic DAL code can work with any
        /// BaseMDO&lt;int&gt;.
        /// </summary>
        public override int Id{
			get{ return fKeyPublishingDataId;}
			set{ KeyPublishingDataId = value;}
		}
		
        /// <summary>
        /// Property KeyPublishingDataId gets/sets persisted field fKeyPublishingDataId
        /// </summary>
        [Key(true), Persistent("key_publishing_data_id")]
        public int KeyPublishingDataId {
            get {
                return fKeyPublishingDataId;
            }
            set {
                SetPropertyValue("KeyPublishingDataId", ref fKeyPublishingDataId, value);
            }
        }

        /// <summary>
        /// Property FkPublishing gets/sets persisted field fFkPublishing
        /// </summary>
        [Association("sal_publishing_dataReferencessal_publishing"), Persistent("FK_publishing")]
        public sal_publishing FkPublishing {
            get {
                return fFkPublishing;
            }
            set {
                SetPropertyValue("FkPublishing", ref fFkPublishing, value);
            }
        }

        /// <summary>
        /// Property FkMitarbeiter gets/sets persisted field fFkMitarbeiter
        /// </summary>
        [Persistent("FK_mitarbeiter")]
        public int FkMitarbeiter {
            get {
                return fFkMitarbeiter;
            }
            set {
                SetPropertyValue("FkMitarbeiter", ref fFkMitarbeiter, value);
            }
        }

        /// <summary>
        /// Property Reportdata gets/sets delayed persisted member ReportData
        /// </summary>
        [Delayed(true), Size(-1), Persistent("ReportData"), MemberDesignTimeVisibility(true)]
        public byte[] Reportdata {
            get {
                // No backing field, because XPO keeps delayed values itself; the string must match
                // the property name.
                return GetDelayedPropertyValue<byte[]>("Reportdata");
            }
            set {
                SetDelayedPropertyValue<byte[]>("Reportdata", value);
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

        /// <summary>
        /// Property HasReportData gets/sets persisted field fHasReportData
        /// </summary>
        [ColumnDbDefaultValue("((0))")]
        public bool HasReportData {
            get {
                return fHasReportData;
            }
            set {
                SetPropertyValue("HasReportData", ref fHasReportData, value);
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
        
        /// <summary>
        /// sal_publishing_statusReferencessal_publishing_data association collection
        /// </summary>
        [Association("sal_publishing_statusReferencessal_publishing_data")]
        public XPCollection<sal_publishing_status> sal_publishing_statuss {
            get {
                return GetCollection<sal_publishing_status>("sal_publishing_statuss");
            }
        }

    }

}
