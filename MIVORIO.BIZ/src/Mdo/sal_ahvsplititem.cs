/*
 * Maps a row of sal_ahvsplititem: a dated income entry tied to one sal_ahvsplit through the
 * FkAhvsplit reference, plus insert/update audit values. That reference and the parent's
 * sal_ahvsplititems collection form one XPO association, so changing the reference moves the item
 * from one parent's collection to another's.
 */
namespace MIVORIO.BIZ.Mdo {
    using System;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    
    public class sal_ahvsplititem : BaseMDO<int> {
        private int fId;
        private sal_ahvsplit fFkAhvsplit;
        private System.DateTime fDate;
        private double fIncome;
        private System.DateTime fInsertdate;
        private int fInsertuser;
        private System.Nullable<System.DateTime> fUpdatedate;
        private System.Nullable<int> fUpdateuser;
        public sal_ahvsplititem(Session session) : 
                base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards Id to SalAhvSplitItemId so code written against BaseMDO&lt;int&gt; reaches the
        /// key.
        /// </summary>
        public override int Id {
            get {
                return SalAhvSplitItemId;
            }
            set {
                SalAhvSplitItemId = value;
            }
        }
        
        /// <summary>
        /// The column name sal_ahvsplitem_id is spelled differently from the property; it must
        /// match the table as written, so neither side can be renamed on its own.
        /// </summary>
        [Key(true)]
        [Persistent("sal_ahvsplitem_id")]
        public int SalAhvSplitItemId {
            get {
                return this.fId;
            }
            set {
                SetPropertyValue<int>("SalAhvSplitItemId", ref this.fId, value);
            }
        }
        
        /// <summary>
        /// Exposed as the parent object but stored as the parent's key in FK_AhvSplit; the
        /// association name must equal the one on sal_ahvsplit.sal_ahvsplititems, and null leaves
        /// the column NULL and the item outside any parent's collection.
        /// </summary>
        [Persistent("FK_AhvSplit")]
        [Association("sal_ahvsplititemReferencessal_ahvsplit")]
        public sal_ahvsplit FkAhvsplit {
            get {
                return this.fFkAhvsplit;
            }
            set {
                SetPropertyValue<sal_ahvsplit>("FkAhvsplit", ref this.fFkAhvsplit, value);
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
        /// A double like the parent's Income; nothing here keeps the item incomes in step with the
        /// parent's value.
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
        
        /// <summary>
        /// updatedate and updateuser are nullable so they can stay NULL until an update is
        /// recorded.
        /// </summary>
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
