/*
 * Maps a row of sal_bvgdataitem, one detail line under a sal_bvgdata parent. It holds an
 * FK_lohnart_id value, an integer Type, nullable monthly and yearly amounts, a factor, a day
 * count, a free-text Periods value and audit values. The FkBvgdataId reference is the other side
 * of the parent's sal_bvgdataitems collection, so XPO keeps the reference and the collection in
 * step.
 */
namespace MIVORIO.BIZ.Mdo {
    using System;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    
    public class sal_bvgdataitem : BaseMDO<int> {
        private int fSalBvgdataitemId;
        /// <summary>
        /// Holds the parent object rather than an id; XPO writes the parent's key to FK_bvgdata_id.
        /// </summary>
        private sal_bvgdata fFkBvgdataId;
        private int fFkLohnartId;
        private int fType;
        private System.Nullable<double> fMonthlyamount;
        private System.Nullable<double> fYearlyamount;
        private System.Nullable<double> fBvgfactor;
        private System.Nullable<int> fNrdays;
        private string fPeriods;
        private System.DateTime fInsertdate;
        private int fInsertuser;
        private System.Nullable<System.DateTime> fUpdatedate;
        private System.Nullable<int> fUpdateuser;
        public sal_bvgdataitem(Session session) : 
                base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        public override int Id {
            get {
                return SalBvgdataitemId;
            }
            set {
                SalBvgdataitemId = value;
            }
        }
        
        [Key(true)]
        [Persistent("sal_bvgdataitem_id")]
        public int SalBvgdataitemId {
            get {
                return this.fSalBvgdataitemId;
            }
            set {
                SetPropertyValue<int>("SalBvgdataitemId", ref this.fSalBvgdataitemId, value);
            }
        }
        
        /// <summary>
        /// Setting this reference moves the item into the new parent's sal_bvgdataitems collection
        /// and out of the old one; null leaves the column NULL.
        /// </summary>
        [Persistent("FK_bvgdata_id")]
        [Association("sal_bvgdataitemReferencessal_bvgdata")]
        public sal_bvgdata FkBvgdataId {
            get {
                return this.fFkBvgdataId;
            }
            set {
                SetPropertyValue<sal_bvgdata>("FkBvgdataId", ref this.fFkBvgdataId, value);
            }
        }
        
        /// <summary>
        /// A plain int column, so XPO does not check that the id exists.
        /// </summary>
        [Persistent("FK_lohnart_id")]
        public int FkLohnartId {
            get {
                return this.fFkLohnartId;
            }
            set {
                SetPropertyValue<int>("FkLohnartId", ref this.fFkLohnartId, value);
            }
        }
        
        /// <summary>
        /// With no Persistent attribute, this maps to a column named Type; this class gives its
        /// values no meaning.
        /// </summary>
        public int Type {
            get {
                return this.fType;
            }
            set {
                SetPropertyValue<int>("Type", ref this.fType, value);
            }
        }
        
        /// <summary>
        /// Monthlyamount and Yearlyamount are independent nullable columns; nothing here derives
        /// one from the other.
        /// </summary>
        [Persistent("MonthlyAmount")]
        public System.Nullable<double> Monthlyamount {
            get {
                return this.fMonthlyamount;
            }
            set {
                SetPropertyValue<System.Nullable<double>>("Monthlyamount", ref this.fMonthlyamount, value);
            }
        }
        
        [Persistent("YearlyAmount")]
        public System.Nullable<double> Yearlyamount {
            get {
                return this.fYearlyamount;
            }
            set {
                SetPropertyValue<System.Nullable<double>>("Yearlyamount", ref this.fYearlyamount, value);
            }
        }
        
        /// <summary>
        /// Nullable, so a missing factor is NULL rather than 0; reading .Value while it is empty
        /// throws InvalidOperationException.
        /// </summary>
        [Persistent("BvgFactor")]
        public System.Nullable<double> Bvgfactor {
            get {
                return this.fBvgfactor;
            }
            set {
                SetPropertyValue<System.Nullable<double>>("Bvgfactor", ref this.fBvgfactor, value);
            }
        }
        
        /// <summary>
        /// HasValue tells an unset day count (NULL) apart from a stored 0.
        /// </summary>
        [Persistent("NrDays")]
        public System.Nullable<int> Nrdays {
            get {
                return this.fNrdays;
            }
            set {
                SetPropertyValue<System.Nullable<int>>("Nrdays", ref this.fNrdays, value);
            }
        }
        
        /// <summary>
        /// Size(-1) gives an unlimited text column, named Periods after the property; this class
        /// does not parse its contents.
        /// </summary>
        [Size(-1)]
        public string Periods {
            get {
                return this.fPeriods;
            }
            set {
                SetPropertyValue<string>("Periods", ref this.fPeriods, value);
            }
        }
        
        /// <summary>
        /// The audit values follow the parent's pattern: the insert pair is non-nullable and the
        /// update pair is nullable.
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
    }
}
