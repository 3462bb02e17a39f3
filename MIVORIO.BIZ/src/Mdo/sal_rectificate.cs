using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo{
    
    /// <summary>
    /// Tabelle sal_rectificate
    /// </summary>
    public class sal_rectificate:BaseMDO<int>{
        #region persisted fields
        /// <summary>
        /// Database-generated key of the certificate row.
        /// </summary>
        int fKeySalRectificate;

        /// <summary>
        /// Employee and year together identify whose certificate for which year this row holds.
        /// </summary>
        int fFkMitarbeiter;

        int fYear;

        /// <summary>
        /// Non-nullable timestamp; set it before saving or DateTime.MinValue is written.
        /// </summary>
        DateTime fInserted;

        /// <summary>
        /// Guid that links this row to its stored document; an unset value is Guid.Empty.
        /// </summary>
        Guid fDocid;
        #endregion

        /// <summary>
        /// sal_rectificate Constructor.
        /// Inserted in Schema sm10_telsarix_net.
        /// </summary>
        public sal_rectificate(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Class Sal_rectificate instance initializer.
        /// Override AfterConstruction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Routes the shared Id to KeySalRectificate through the property so changes are tracked.
        /// </summary>
        public override int Id{
			get{ return fKeySalRectificate;}
			set{ KeySalRectificate= value;}
		}

        /// <summary>
        /// Property KeySalRectificate gets/sets persisted field fKeySalRectificate
        /// </summary>
        [Key(true), Persistent("key_sal_rectificate")]
        public int KeySalRectificate {
            get {
                return fKeySalRectificate;
            }
            set {
                SetPropertyValue<int>("KeySalRectificate", ref fKeySalRectificate, value);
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
                SetPropertyValue<int>("FkMitarbeiter", ref fFkMitarbeiter, value);
            }
        }

        /// <summary>
        /// Property Year gets/sets persisted field fYear
        /// </summary>
        [Persistent("year")]
        public int Year {
            get {
                return fYear;
            }
            set {
                SetPropertyValue<int>("Year", ref fYear, value);
            }
        }

        /// <summary>
        /// Property Inserted gets/sets persisted field fInserted
        /// </summary>
        [Persistent("inserted")]
        public DateTime Inserted {
            get {
                return fInserted;
            }
            set {
                SetPropertyValue<DateTime>("Inserted", ref fInserted, value);
            }
        }

        /// <summary>
        /// Property Docid gets/sets persisted field fDocid
        /// </summary>
        [Persistent("DocId")]
        public Guid Docid {
            get {
                return fDocid;
            }
            set {
                SetPropertyValue<Guid>("Docid", ref fDocid, value);
            }
        }

    }

}
