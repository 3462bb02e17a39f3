namespace MIVORIO.BIZ
{
    using Commons;
    using DevExpress.Xpo;

    /// <summary>
    /// Built on XPLiteObject, the lighter XPO base without the optimistic-locking field and
    /// deferred deletion.
    /// </summary>
    public class sal_swissdecdef : XPLiteObject
    {
        /// <summary>
        /// Backing fields for the key, the type and the five text columns; XPO reaches them only
        /// through the property accessors.
        /// </summary>
        private int fKey_swissdecdef;
        private int fTyp;
        private string fFeld1;
        private string fFeld2;
        private string fFeld3;
        private string fFeld4;
        private string fFeld5;

        /// <summary>
        /// XPO assigns this key on the first save, so a new unsaved row reads 0.
        /// </summary>
        [Key(AutoGenerate = true)]
        public int Key_swissdecdef
        {
            get
            {
                return fKey_swissdecdef;
            }
            set
            {
                SetPropertyValue("Key_swissdecdef", ref fKey_swissdecdef, value);
            }

        }
        //--------------------------------------------------------------------
        [DbType("int NOT")]
        public int Typ
        {
            get
            {
                return fTyp;
            }
            set
            {
                // Stored through SetPropertyValue with no check on the value; which numbers are
                // valid is decided where the rows are read.
                SetPropertyValue("Typ", ref fTyp, value);
            }

        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Feld1
        {
            get
            {
                // Returned through SecureTrim; Feld2 to Feld5 follow the same pattern, and the raw
                // value stays in the field.
                return fFeld1.SecureTrim();
            }
            set
            {
                SetPropertyValue("Feld1", ref fFeld1, value);
            }

        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Feld2
        {
            get
            {
                return fFeld2.SecureTrim();
            }
            set
            {
                SetPropertyValue("Feld2", ref fFeld2, value);
            }

        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Feld3
        {
            get
            {
                return fFeld3.SecureTrim();
            }
            set
            {
                SetPropertyValue("Feld3", ref fFeld3, value);
            }

        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Feld4
        {
            get
            {
                return fFeld4.SecureTrim();
            }
            set
            {
                SetPropertyValue("Feld4", ref fFeld4, value);
            }

        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Feld5
        {
            get
            {
                return fFeld5.SecureTrim();
            }
            set
            {
                SetPropertyValue("Feld5", ref fFeld5, value);
            }

        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public sal_swissdecdef(Session session) : base(session)
        {
        }
        /// <summary>
        /// Binds to XPO's Session.DefaultSession; use the Session overload to place the row in
        /// another session.
        /// </summary>
        public sal_swissdecdef() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// XPO calls this only for newly created objects, not loaded rows, so defaults for new
        /// definitions would go after the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
