/*
 * Maps one row of a pension-fund contribution table to the database through XPO. Each row belongs
 * to an insurance history record and to a BVG table, gives start ages for _m and _f, and gives
 * employee (AN) and employer (AG) rates for _m and _w. The row stores only a single remark column.
 * Code is read from the linked table's bezeichnung, and Bezeichnung0 to Bezeichnung3 are read-only
 * copies of that remark. This gives the row the same Code and description shape that sal_dynahv
 * and sal_dynsuva store as columns.
 */
namespace MIVORIO.BIZ
{
    using Commons;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    using MIVORIO.BIZ.Model;

    public class sal_dynpk : BaseMDO<int>, IDynVersicherung, IAutoCommittable
    {
        /// <summary>
        /// Static, so it switches auto-saving for every sal_dynpk row at once.
        /// </summary>
        public static bool AutoCommit { get; set; } = true;

        private int fKey_dynpk;
        private int fZeile;
        private double fAlter_von_m;
        private double fAlter_von_f;
        private double fAN_m;
        private double fAN_w;
        private double fAG_m;
        private double fAG_w;
        /// <summary>
        /// The only stored text column; all four Bezeichnung views below read from it.
        /// </summary>
        private string fBemerkung;
        private bool _archived;


        /// <summary>
        /// Creates the row inside the given XPO session; the parameterless overload uses
        /// Session.DefaultSession.
        /// </summary>
        public sal_dynpk(Session session) : base(session)
        {
        }
        public sal_dynpk() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// Generic BaseMDO key name for Key_dynpk; writes go through the key setter.
        /// </summary>
        public override int Id
        {
            get => Key_dynpk;
            set => Key_dynpk = value;
        }

        /// <summary>
        /// Saves right away only while AutoSaveOnEndEdit, class persistence and AutoCommit all
        /// allow it; otherwise changes stay pending in the session.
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
        public void SetAutoCommit(bool autocommit)
        {
            AutoCommit = autocommit;
        }


        //--------------------------------------------------------------------
        [Key(AutoGenerate = true)]
        public int Key_dynpk
        {
            get
            {
                return fKey_dynpk;
            }
            set
            {
                SetPropertyValue("Key_dynpk", ref fKey_dynpk, value);
            }
        }
        //--------------------------------------------------------------------
        [Association("sal_versicherungenHist-sal_dynpk")]
        public sal_versicherungenHist fk_versichhist { get; set; }
        //--------------------------------------------------------------------
        [Association("sal_bvgtabellen-sal_dynpk")]
        public sal_bvgtabellen fk_bvgtabellen { get; set; }
        //--------------------------------------------------------------------
        [NonPersistent]
        public string Code
        {
            // The null-conditional operator short-circuits the whole chain, so with no linked
            // table the result is null and SecureTrim is never reached.
            get => fk_bvgtabellen?.bezeichnung.SecureTrim();
        }
        //--------------------------------------------------------------------
        [NonPersistent]
        public string Bezeichnung0
        {
            // All four language slots return the same trimmed remark, so a pension row shows one
            // text whatever the language; none of them can be set.
            get => Bemerkung.SecureTrim();
        }
        //--------------------------------------------------------------------
        [NonPersistent]
        public string Bezeichnung1
        {
            get => Bemerkung.SecureTrim();
        }
        //--------------------------------------------------------------------
        [NonPersistent]
        public string Bezeichnung2
        {
            get => Bemerkung.SecureTrim();
        }
        //--------------------------------------------------------------------
        [NonPersistent]
        public string Bezeichnung3
        {
            get => Bemerkung.SecureTrim();
        }
        //--------------------------------------------------------------------
        public int Zeile
        {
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
        public double Alter_von_m
        {
            get
            {
                return fAlter_von_m;
            }
            set
            {
                SetPropertyValue("Alter_von_m", ref fAlter_von_m, value);
            }

        }
        //--------------------------------------------------------------------
        public double Alter_von_f
        {
            get
            {
                return fAlter_von_f;
            }
            set
            {
                SetPropertyValue("Alter_von_f", ref fAlter_von_f, value);
            }

        }
        //--------------------------------------------------------------------
        public double AN_m
        {
            get
            {
                return fAN_m;
            }
            set
            {
                SetPropertyValue("AN_m", ref fAN_m, value);
            }

        }
        //--------------------------------------------------------------------
        public double AN_w
        {
            get
            {
                return fAN_w;
            }
            set
            {
                SetPropertyValue("AN_w", ref fAN_w, value);
            }

        }
        //--------------------------------------------------------------------
        public double AG_m
        {
            get
            {
                return fAG_m;
            }
            set
            {
                SetPropertyValue("AG_m", ref fAG_m, value);
            }

        }
        //--------------------------------------------------------------------
        public double AG_w
        {
            get
            {
                return fAG_w;
            }
            set
            {
                SetPropertyValue("AG_w", ref fAG_w, value);
            }

        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bemerkung
        {
            // Trimmed on read, raw in the field; this trimmed value is what the Bezeichnung
            // getters pass through SecureTrim a second time.
            get => fBemerkung.SecureTrim();
            set => SetPropertyValue(nameof(Bemerkung), ref fBemerkung, value);
        }
        //--------------------------------------------------------------------
        public bool Archived
        {
            // Archived is a plain persistent flag; nothing in this class filters or blocks
            // archived rows.
            get => _archived;
            set => SetPropertyValue(nameof(Archived), ref _archived, value);
        }
    }
}
