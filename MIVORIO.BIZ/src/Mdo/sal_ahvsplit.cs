/*
 * Maps one row of the sal_ahvsplit table to an XPO persistent object. The row holds two integer
 * foreign-key columns (FK_Mitarbeiter and FK_stelle), a date, an optional second date, an income
 * amount, four remark strings and insert/update audit values. Every setter goes through
 * SetPropertyValue, so the owning Session sees the change and writes it on the next commit. The
 * object also exposes a collection of sal_ahvsplititem rows through a named association whose
 * other side is sal_ahvsplititem.FkAhvsplit, and XPO keeps both sides in step.
 */
namespace MIVORIO.BIZ.Mdo {
    using System;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    
    public class sal_ahvsplit : BaseMDO<int> {
        /// <summary>
        /// Backing fields are written only through SetPropertyValue in the setters below; assigning
        /// them directly would skip XPO's change notification, so the session may not treat the
        /// object as modified.
        /// </summary>
        private int fId;
        private string fBemerkung0;
        private string fBemerkung1;
        private string fBemerkung2;
        private string fBemerkung3;
        private int fFkMitarbeiter;
        private int fFkStelle;
        private System.DateTime fDate;
        private System.Nullable<System.DateTime> fAdditionaldeliverydate;
        private double fIncome;
        private System.DateTime fInsertdate;
        private int fInsertuser;
        private System.Nullable<System.DateTime> fUpdatedate;
        private System.Nullable<int> fUpdateuser;
        /// <summary>
        /// XPO needs this Session constructor to create and load instances; the object belongs to
        /// that session and is saved or deleted through it.
        /// </summary>
        public sal_ahvsplit(Session session) : 
                base(session) { }
        /// <summary>
        /// AfterConstruction runs only for newly created objects, not for rows loaded from the
        /// database, so defaults for new rows belong here; it currently only calls the base.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards the generic Id of BaseMDO&lt;int&gt; to the mapped key, so reading or setting
        /// Id reads or sets SalAhvSplitId.
        /// </summary>
        public override int Id {
            get {
                return SalAhvSplitId;
            }
            set {
                SalAhvSplitId = value;
            }
        }
        
        /// <summary>
        /// Key(true) lets the database generate this value, which is filled in when the object is
        /// first saved.
        /// </summary>
        [Key(true)]
        [Persistent("sal_ahvsplit_id")]
        public int SalAhvSplitId {
            get {
                return this.fId;
            }
            set {
                SetPropertyValue<int>("SalAhvSplitId", ref this.fId, value);
            }
        }
        
        /// <summary>
        /// Size(-1) gives an unlimited-length column instead of XPO's default string size; the same
        /// applies to Bemerkung1 to Bemerkung3, whose columns take the property names because they
        /// have no Persistent attribute.
        /// </summary>
        [Size(-1)]
        public string Bemerkung0 {
            get {
                return this.fBemerkung0;
            }
            set {
                SetPropertyValue<string>("Bemerkung0", ref this.fBemerkung0, value);
            }
        }
        
        [Size(-1)]
        public string Bemerkung1 {
            get {
                return this.fBemerkung1;
            }
            set {
                SetPropertyValue<string>("Bemerkung1", ref this.fBemerkung1, value);
            }
        }
        
        [Size(-1)]
        public string Bemerkung2 {
            get {
                return this.fBemerkung2;
            }
            set {
                SetPropertyValue<string>("Bemerkung2", ref this.fBemerkung2, value);
            }
        }
        
        [Size(-1)]
        public string Bemerkung3 {
            get {
                return this.fBemerkung3;
            }
            set {
                SetPropertyValue<string>("Bemerkung3", ref this.fBemerkung3, value);
            }
        }
        
        /// <summary>
        /// FkMitarbeiter and FkStelle are plain int columns, not XPO references, so XPO neither
        /// loads the referenced rows nor checks that the ids exist; a new object holds 0 until they
        /// are set.
        /// </summary>
        [Persistent("FK_Mitarbeiter")]
        public int FkMitarbeiter {
            get {
                return this.fFkMitarbeiter;
            }
            set {
                SetPropertyValue<int>("FkMitarbeiter", ref this.fFkMitarbeiter, value);
            }
        }
        
        [Persistent("FK_stelle")]
        public int FkStelle {
            get {
                return this.fFkStelle;
            }
            set {
                SetPropertyValue<int>("FkStelle", ref this.fFkStelle, value);
            }
        }
        
        [Persistent("date")]
        public System.DateTime Date {
            get {
                return this.fDate;
            }
            set {
                SetPropertyValue<System.DateTime>("Date", ref this.fDate, value);
            }
        }
        
        /// <summary>
        /// Nullable, so the column can stay NULL; Date above is a non-nullable DateTime and always
        /// holds a value (DateTime.MinValue if never set).
        /// </summary>
        [Persistent("AdditionalDeliveryDate")]
        public System.Nullable<System.DateTime> Additionaldeliverydate {
            get {
                return this.fAdditionaldeliverydate;
            }
            set {
                SetPropertyValue<System.Nullable<System.DateTime>>("Additionaldeliverydate", ref this.fAdditionaldeliverydate, value);
            }
        }
        
        /// <summary>
        /// Stored as a double, so amounts are binary floating point and sums can show small
        /// rounding differences, e.g. 0.1 + 0.2 gives 0.30000000000000004.
        /// </summary>
        [Persistent("income")]
        public double Income {
            get {
                return this.fIncome;
            }
            set {
                SetPropertyValue<double>("Income", ref this.fIncome, value);
            }
        }
        
        /// <summary>
        /// The insert pair is non-nullable while the update pair below is nullable, so a row that
        /// was never updated keeps NULL in updatedate and updateuser; nothing in this class fills
        /// these values.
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
        /// The association name must match the one on sal_ahvsplititem.FkAhvsplit exactly;
        /// GetCollection then holds the items whose FK_AhvSplit points at this object, and setting
        /// an item's FkAhvsplit adds it here.
        /// </summary>
        [Association("sal_ahvsplititemReferencessal_ahvsplit")]
        public XPCollection<sal_ahvsplititem> sal_ahvsplititems {
            get {
                return GetCollection<sal_ahvsplititem>("sal_ahvsplititems");
            }
        }
    }
}
