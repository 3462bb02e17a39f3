/*
 * Maps one row of an allowance rate table to the database through XPO. Each row hangs off an
 * insurance history record and a family-allowance record through two associations. Each row holds
 * an allowance type, lower and upper bounds for age and number of children together with their
 * operator codes, and monthly, hourly and daily rates. As in the other dyn tables, edits are saved
 * when they end only while the class-wide AutoCommit flag and XPO's AutoSaveOnEndEdit are both on.
 */
namespace MIVORIO.BIZ
{
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;

    public class sal_dynfak : BaseMDO<int>, IAutoCommittable
    {
        /// <summary>
        /// Static: one flag shared by every sal_dynfak instance, separate from the flags of the
        /// other dyn classes.
        /// </summary>
        public static bool AutoCommit { get; set; } = true;

        /// <summary>
        /// Backing fields; the setters store them through SetPropertyValue without any validation,
        /// so bounds and rates are kept exactly as written.
        /// </summary>
        private int fKey_dynfak;
        private int fZeile;
        private int fZulagenart;
        private int foperatorvon;
        private int foperatorbis;
        private int fvonalter;
        private int fbisalter;
        private int fvonkinder;
        private int fbiskinder;
        private double fmonatsansatz;
        private double fstundenansatz;
        private double ftagesansatz;

        
        public override int Id
        {
            get => Key_dynfak;
            set => Key_dynfak = value;
        }

        /// <summary>
        /// Saves immediately only if auto-save on end edit is enabled globally, the class is
        /// persistent and AutoCommit is on; otherwise the edit waits for an explicit save.
        /// </summary>
        protected override void DoEndEditAction()
        {
            if (!XPBaseObject.AutoSaveOnEndEdit) return;
            if (!ClassInfo.IsPersistent) return;
            if (!IsAutoCommit()) return;
            Save();
        }
        public bool IsAutoCommit()
        {
            return AutoCommit;
        }
        /// <summary>
        /// Changes the static flag, so it affects all sal_dynfak rows, not just this one.
        /// </summary>
        public void SetAutoCommit(bool autocommit)
        {
            AutoCommit = autocommit;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public sal_dynfak(Session session) : base(session)
        {
        }
        /// <summary>
        /// Binds to XPO's Session.DefaultSession; use the Session constructor to create the row
        /// inside a particular unit of work.
        /// </summary>
        public sal_dynfak() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// XPO fills this key on the first save, so new unsaved rows read 0.
        /// </summary>
        [Key(AutoGenerate = true)]
        public int Key_dynfak
        {
            get
            {
                return fKey_dynfak;
            }
            set
            {
                SetPropertyValue("Key_dynfak", ref fKey_dynfak, value);
            }
        }
        //--------------------------------------------------------------------
        [Association("sal_versicherungenHist-sal_dynfak")]
        public sal_versicherungenHist fk_versichhist { get; set; }
        //--------------------------------------------------------------------
        [Association("sal_familienak-sal_dynfak")]
        public sal_familienak fk_familienak { get; set; }
        //--------------------------------------------------------------------
        public int Zeile
        {
            // Row position within its table; the property holds a plain int with no uniqueness
            // check here.
            get
            {
                return fZeile;
            }
            set
            {
                SetPropertyValue("Zeile", ref fZeile, value);
            }
        }
        //--------------------------------------------------------------------
        [DbType("int NOT")]
        public int Zulagenart
        {
            // Allowance type stored as an int; the meaning of each value is defined where the
            // table is read, not here.
            get
            {
                return fZulagenart;
            }
            set
            {
                SetPropertyValue("Zulagenart", ref fZulagenart, value);
            }
        }
        //--------------------------------------------------------------------
        public int operatorvon//DB
        {
            get
            {
                return foperatorvon;
            }
            set
            {
                SetPropertyValue("operatorvon", ref foperatorvon, value);
            }
        }
        //--------------------------------------------------------------------
        public int operatorbis//DB
        {
            get
            {
                return foperatorbis;
            }
            set
            {
                SetPropertyValue("operatorbis", ref foperatorbis, value);
            }
        }
        //--------------------------------------------------------------------
        public int vonalter
        {
            // Lower age bound; bisalter is the upper one, and vonkinder and biskinder bound the
            // child count the same way. No setter enforces that the lower value stays at or below
            // the upper.
            get
            {
                return fvonalter;
            }
            set
            {
                SetPropertyValue("vonalter", ref fvonalter, value);
            }
        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public int bisalter
        {
            get
            {
                return fbisalter;
            }
            set
            {
                SetPropertyValue("bisalter", ref fbisalter, value);
            }
        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public int vonkinder
        {
            get
            {
                return fvonkinder;
            }
            set
            {
                SetPropertyValue("vonkinder", ref fvonkinder, value);
            }
        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public int biskinder
        {
            get
            {
                return fbiskinder;
            }
            set
            {
                SetPropertyValue("biskinder", ref fbiskinder, value);
            }
        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public double monatsansatz//DB
        {
            get
            {
                return fmonatsansatz;
            }
            set
            {
                // Rates are stored as doubles and are independent of one another; setting the
                // monthly rate does not derive the hourly or daily one.
                SetPropertyValue("monatsansatz", ref fmonatsansatz, value);
            }
        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public double stundenansatz//DB
        {
            get
            {
                return fstundenansatz;
            }
            set
            {
                SetPropertyValue("stundenansatz", ref fstundenansatz, value);
            }
        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public double tagesansatz//DB
        {
            get
            {
                return ftagesansatz;
            }
            set
            {
                SetPropertyValue("tagesansatz", ref ftagesansatz, value);
            }
        }
        //--------------------------------------------------------------------
    }
}
