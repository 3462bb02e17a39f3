/*
 * Maps a row of sal_bvgdata. For one FK_mitarbeiter_id value and a date, it stores a calculation
 * date, a forecast and a value (all nullable), a Sent flag and insert/update audit values. It
 * exposes a collection of sal_bvgdataitem rows through a named association whose other side is
 * sal_bvgdataitem.FkBvgdataId.
 */
namespace MIVORIO.BIZ.Mdo {
    using System;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    
    public class sal_bvgdata : BaseMDO<int> {
        private int fSalBvgdataId;
        /// <summary>
        /// A plain int column, not an XPO reference, so the related row is neither loaded nor
        /// checked.
        /// </summary>
        private int fFkMitarbeiterId;
        private System.Nullable<System.DateTime> fCalcdate;
        private System.Nullable<double> fForecast;
        private System.Nullable<double> fValue;
        private System.DateTime fInsertdate;
        private int fInsertuser;
        private System.Nullable<System.DateTime> fUpdatedate;
        private System.Nullable<int> fUpdateuser;
        private bool fSent;
        private System.DateTime fDate;
        public sal_bvgdata(Session session) : 
                base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        public override int Id {
            get {
                return SalBvgdataId;
            }
            set {
                SalBvgdataId = value;
            }
        }
        
        [Key(true)]
        [Persistent("sal_bvgdata_id")]
        public int SalBvgdataId {
            get {
                return this.fSalBvgdataId;
            }
            set {
                SetPropertyValue<int>("SalBvgdataId", ref this.fSalBvgdataId, value);
            }
        }
        
        [Persistent("FK_mitarbeiter_id")]
        public int FkMitarbeiterId {
            get {
                return this.fFkMitarbeiterId;
            }
            set {
                SetPropertyValue<int>("FkMitarbeiterId", ref this.fFkMitarbeiterId, value);
            }
        }
        
        /// <summary>
        /// Calcdate, Forecast and Value are nullable, so a row can be saved with them left NULL;
        /// reading .Value on one of them while it is empty throws InvalidOperationException.
        /// </summary>
        [Persistent("calcdate")]
        public System.Nullable<System.DateTime> Calcdate {
            get {
                return this.fCalcdate;
            }
            set {
                SetPropertyValue<System.Nullable<System.DateTime>>("Calcdate", ref this.fCalcdate, value);
            }
        }
        
        [Persistent("forecast")]
        public System.Nullable<double> Forecast {
            get {
                return this.fForecast;
            }
            set {
                SetPropertyValue<System.Nullable<double>>("Forecast", ref this.fForecast, value);
            }
        }
        
        [Persistent("value")]
        public System.Nullable<double> Value {
            get {
                return this.fValue;
            }
            set {
                SetPropertyValue<System.Nullable<double>>("Value", ref this.fValue, value);
            }
        }
        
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
        /// ColumnDbDefaultValue gives the column a database default of 0 (false) when XPO creates
        /// the schema; a new object still writes its own field, which starts false.
        /// </summary>
        [Persistent("sent")]
        [ColumnDbDefaultValue("((0))")]
        public bool Sent {
            get {
                return this.fSent;
            }
            set {
                SetPropertyValue<bool>("Sent", ref this.fSent, value);
            }
        }
        
        /// <summary>
        /// With no Persistent attribute, this maps to a column named Date, after the property, and
        /// as a non-nullable DateTime it always holds a value.
        /// </summary>
        public System.DateTime Date {
            get {
                return this.fDate;
            }
            set {
                SetPropertyValue<System.DateTime>("Date", ref this.fDate, value);
            }
        }
        
        /// <summary>
        /// The association name must match sal_bvgdataitem.FkBvgdataId; the collection holds the
        /// items whose FK_bvgdata_id points at this row.
        /// </summary>
        [Association("sal_bvgdataitemReferencessal_bvgdata")]
        public XPCollection<sal_bvgdataitem> sal_bvgdataitems {
            get {
                return GetCollection<sal_bvgdataitem>("sal_bvgdataitems");
            }
        }
    }
}
