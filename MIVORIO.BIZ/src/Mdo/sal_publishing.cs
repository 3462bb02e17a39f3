using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo{
    
    /// <summary>
    /// Tabelle sal_publishing
    /// </summary>
    public class sal_publishing : BaseMDO<int>{

        #region persisted fields
        private int fKeyPublishingId;
        /// <summary>
        /// Nullable: a job may belong to a payroll run or, as Year suggests, to a whole year
        /// instead.
        /// </summary>
        private Nullable<int> fFkLohnlauf;
        /// <summary>
        /// No Persistent attribute, so mapped to column ReportType by property name; its meaning
        /// lies in the calling code.
        /// </summary>
        private int fReportType;
        private Nullable<int> fYear;
        #endregion
 
        /// <summary>
        /// Id maps onto the generated key KeyPublishingId.
        /// </summary>
        public override int Id{
            get { return fKeyPublishingId; }
			set { KeyPublishingId = value; }
		}
		
        /// <summary>
        /// sal_publishing Constructor.
        /// Inserted in Schema sm10_telsarix_net.
        /// </summary>
        public sal_publishing(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Class Sal_publishing instance initializer.
        /// Override AfterConstruction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Property KeyPublishingId gets/sets persisted field fKeyPublishingId
        /// </summary>
        [Key(true), Persistent("key_publishing_id")]
        public int KeyPublishingId {
            get {
                return fKeyPublishingId;
            }
            set {
                SetPropertyValue("KeyPublishingId", ref fKeyPublishingId, value);
            }
        }

        /// <summary>
        /// Property FkLohnlauf gets/sets persisted field fFkLohnlauf
        /// </summary>
        [Persistent("FK_lohnlauf")]
        public Nullable<int> FkLohnlauf {
            get {
                return fFkLohnlauf;
            }
            set {
                SetPropertyValue("FkLohnlauf", ref fFkLohnlauf, value);
            }
        }

        /// <summary>
        /// Property ReportType gets/sets persisted field fReportType
        /// </summary>
        public int ReportType {
            get {
                return fReportType;
            }
            set {
                SetPropertyValue("ReportType", ref fReportType, value);
            }
        }

        /// <summary>
        /// Property Year gets/sets persisted field fYear
        /// </summary>
        public Nullable<int> Year {
            get {
                return fYear;
            }
            set {
                SetPropertyValue("Year", ref fYear, value);
            }
        }

        /// <summary>
        /// sal_publishing_datas collection
        /// </summary>
        [Association("sal_publishing_dataReferencessal_publishing")]
        public XPCollection<sal_publishing_data> sal_publishing_datas {
            get {
                return GetCollection<sal_publishing_data>("sal_publishing_datas");
            }
        }

    }
}
