using System;
using DevExpress.Xpo;
using Commons.API.DAL;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo{
    
    /// <summary>
    /// Tabelle sal_mitarbeitersalaer_h
    /// </summary>
    public class sal_mitarbeitersalaer_h : BaseMDO<int>
        , IHistorizeable
    {

        #region persisted fields
        /// <summary>
        /// Database-generated key of the salary snapshot row.
        /// </summary>
        private int fKeySalMitarbeitersalaerH;

        private int fFkLohnlauf;

        /// <summary>
        /// Maps to column FK_MaStelle; a plain int, so the referenced row is not loaded or checked
        /// by XPO.
        /// </summary>
        private int fFkMastelle;

        /// <summary>
        /// Column SortKey; with run and FK_MaStelle it identifies which salary value this row
        /// holds.
        /// </summary>
        private int fSortkey;

        /// <summary>
        /// No Persistent attribute, so the column name is taken from the property name Wert; null
        /// means no value.
        /// </summary>
        private Nullable<double> fWert;

        private Nullable<DateTime> fFromdate;

        private Nullable<DateTime> fTodate;

        private Nullable<DateTime> fInsertdate;

        private string fInsertuser;

        private string fInsertmachine;

        #endregion

        /// <summary>
        /// sal_mitarbeitersalaer_h Constructor.
        /// Insertiert im Schema sm10_telsarix_net.
        /// </summary>
        public sal_mitarbeitersalaer_h(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Class Sal_mitarbeitersalaer_h instance initializer.
        /// Override AfterConstruction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        
        /// <summary>
        /// Exposes the table key through the shared BaseMDO Id, writing via the property so change
        /// tracking applies.
        /// </summary>
        public override int Id{
			get{ return fKeySalMitarbeitersalaerH;}
			set{ KeySalMitarbeitersalaerH = value;}
		}
		
        /// <summary>
        /// Property KeySalMitarbeitersalaerH gets/sets persisted field fKeySalMitarbeitersalaerH
        /// </summary>
        [Key(AutoGenerate=true), Persistent("key_sal_mitarbeitersalaer_h")]
        public int KeySalMitarbeitersalaerH{
            get{
                return fKeySalMitarbeitersalaerH;
            }
            set{
                SetPropertyValue<int>("KeySalMitarbeitersalaerH", ref fKeySalMitarbeitersalaerH, value);
            }
        }

        /// <summary>
        /// Property FkLohnlauf gets/sets persisted field fFkLohnlauf
        /// </summary>
        [Persistent("fk_lohnlauf")]
        public int FkLohnlauf {
            get{
                return fFkLohnlauf;
            }
            set{
                SetPropertyValue<int>("FkLohnlauf", ref fFkLohnlauf, value);
            }
        }

        /// <summary>
        /// Property FkMastelle gets/sets persisted field fFkMastelle
        /// </summary>
        [Persistent("FK_MaStelle")]
        public int FkMastelle{
            get{
                return fFkMastelle;
            }
            set{
                SetPropertyValue<int>("FkMastelle", ref fFkMastelle, value);
            }
        }

        /// <summary>
        /// Property Sortkey gets/sets persisted field fSortkey
        /// </summary>
        [Persistent("SortKey")]
        public int Sortkey{
            get{
                return fSortkey;
            }
            set{
                SetPropertyValue<int>("Sortkey", ref fSortkey, value);
            }
        }

        /// <summary>
        /// Property Wert gets/sets persisted field fWert
        /// </summary>
        public Nullable<double> Wert{
            get{
                return fWert;
            }
            set{
                SetPropertyValue<Nullable<double>>("Wert", ref fWert, value);
            }
        }

        /// <summary>
        /// Property Fromdate gets/sets persisted field fFromdate
        /// </summary>
        [Persistent("fromdate")]
        public Nullable<DateTime> Fromdate{
            get{
                return fFromdate;
            }
            set{
                SetPropertyValue<Nullable<DateTime>>("Fromdate", ref fFromdate, value);
            }
        }

        /// <summary>
        /// Property Todate gets/sets persisted field fTodate
        /// </summary>
        [Persistent("todate")]
        public Nullable<DateTime> Todate{
            get{
                return fTodate;
            }
            set{
                SetPropertyValue<Nullable<DateTime>>("Todate", ref fTodate, value);
            }
        }

        /// <summary>
        /// Property Insertdate gets/sets persisted field fInsertdate
        /// </summary>
        [Persistent("insertdate")]
        public Nullable<DateTime> Insertdate{
            get{
                return fInsertdate;
            }
            set{
                SetPropertyValue<Nullable<DateTime>>("Insertdate", ref fInsertdate, value);
            }
        }

        /// <summary>
        /// Property Insertuser gets/sets persisted field fInsertuser
        /// </summary>
        [Persistent("insertuser"), Size(-1)]
        public string  Insertuser{
            get{
                return fInsertuser;
            }
            set{
                SetPropertyValue<string>("Insertuser", ref fInsertuser, value);
            }
        }

        /// <summary>
        /// Property Insertmachine gets/sets persisted field fInsertmachine
        /// </summary>
        [Persistent("insertmachine"), Size(-1)]
        public string  Insertmachine{
            get{
                return fInsertmachine;
            }
            set{
                SetPropertyValue<string>("Insertmachine", ref fInsertmachine, value);
            }
        }
    }
}
