/*
 * Maps one configuration row to a database table through DevExpress XPO. The row holds a key, a
 * type, a request ID, an active flag and four audit fields (insert date, edit date, editing user,
 * editing machine). Every setter routes through SetPropertyValue, so XPO sees each change. The two
 * string getters pass their stored values through SecureTrim. The class sets none of these fields
 * itself; callers fill them before saving.
 */
namespace MIVORIO.BIZ
{
    using System;
    using Commons;
    using DevExpress.Xpo;

    /// <summary>
    /// XPLiteObject is the lighter XPO base class, without the optimistic-locking field and
    /// deferred deletion that XPObject adds, so the table needs only the columns mapped here.
    /// </summary>
    public class sal_ELMConfig : XPLiteObject
    {

        /// <summary>
        /// Backing fields for the persistent properties below; XPO maps each public property to its
        /// column and reads or writes these fields only through the accessors.
        /// </summary>
        private int fKey_elmconfig;
        private int fTyp;
        private int fReqID;
        private bool fAktiv;
        private System.DateTime finsertdate;
        private System.DateTime feditdate;
        private string fedittuser;
        private string feditmachine;

        /// <summary>
        /// XPO generates the integer key when a new object is first saved, so a fresh instance
        /// reads 0 here until then.
        /// </summary>
        [Key(AutoGenerate = true)]
        public int Key_elmconfig
        {
            get
            {
                return fKey_elmconfig;
            }
            set
            {
                // SetPropertyValue stores the value and raises XPO's change notification, which is
                // what marks the object as modified for the next save.
                SetPropertyValue("Key_elmconfig", ref fKey_elmconfig, value);
            }

        }
        //--------------------------------------------------------------------
        public int Typ
        {
            get
            {
                return fTyp;
            }
            set
            {
                SetPropertyValue("Typ", ref fTyp, value);
            }

        }
        //--------------------------------------------------------------------
        public int ReqID
        {
            get
            {
                return fReqID;
            }
            set
            {
                SetPropertyValue("ReqID", ref fReqID, value);
            }

        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public bool Aktiv
        {
            get
            {
                return fAktiv;
            }
            set
            {
                SetPropertyValue("Aktiv", ref fAktiv, value);
            }

        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public System.DateTime insertdate
        {
            get
            {
                return finsertdate;
            }
            set
            {
                SetPropertyValue("insertdate", ref finsertdate, value);
            }

        }
        //--------------------------------------------------------------------
        public System.DateTime editdate
        {
            get
            {
                return feditdate;
            }
            set
            {
                SetPropertyValue("editdate", ref feditdate, value);
            }

        }
        //--------------------------------------------------------------------
        public string edittuser
        {
            get
            {
                // The stored value is returned through SecureTrim rather than raw, so callers see
                // the trimmed form while the field keeps whatever was set.
                return fedittuser.SecureTrim();
            }
            set
            {
                SetPropertyValue("edittuser", ref fedittuser, value);
            }

        }
        //--------------------------------------------------------------------
        public string editmachine
        {
            get
            {
                return feditmachine.SecureTrim();
            }
            set
            {
                SetPropertyValue("editmachine", ref feditmachine, value);
            }

        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public sal_ELMConfig(Session session) : base(session)
        {
        }
        /// <summary>
        /// Binds the object to XPO's static Session.DefaultSession; use the Session overload when
        /// the row must belong to a specific unit of work.
        /// </summary>
        public sal_ELMConfig() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, not for rows loaded from the
        /// database, so default values for new rows would go after the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
