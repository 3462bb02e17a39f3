/*
 * Maps one row of an accident-insurance rate table to the database through XPO. Each row belongs
 * to an insurance history record, carries a code (also exposed as codeGruppe), and gives employer
 * rates for occupational accidents (BUAG) and employee and employer rates for non-occupational
 * accidents (NBUAN, NBUAG), each split into _m and _w. Descriptions and remarks are kept in four
 * language slots each. Edits are saved automatically when they end, only while the class-wide
 * AutoCommit flag and XPO's AutoSaveOnEndEdit are both on.
 */
namespace MIVORIO.BIZ
{
    using Commons;
    using Commons.API.i18n;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    using MIVORIO.BIZ.Model;

    public class sal_dynsuva : BaseMDO<int>, IDynVersicherung, IAutoCommittable, I18nBezeichnung
    {
        /// <summary>
        /// Static: one flag for every sal_dynsuva instance, independent of the flags on the other
        /// dyn classes.
        /// </summary>
        public static bool AutoCommit { get; set; } = true;

        /// <summary>
        /// Backing fields; all setters go through SetPropertyValue with no validation, so rates are
        /// stored as given.
        /// </summary>
        private int fKey_dynsuva;
        private int fZeile;
        private string fCode;
        private double fBUAG_m;
        private double fBUAG_w;
        private double fNBUAN_m;
        private double fNBUAN_w;
        private double fNBUAG_m;
        private double fNBUAG_w;
        private bool _archived;
        private string _bezeichnung0 = null;
        private string _bezeichnung1 = null;
        private string _bezeichnung2 = null;
        private string _bezeichnung3 = null;
        /// <summary>
        /// Remark slots 0 to 3 are stored like the description slots, but this class implements
        /// only I18nBezeichnung, so no combined Bemerkung property is offered here.
        /// </summary>
        private string _bemerkung0 = null;
        private string _bemerkung1 = null;
        private string _bemerkung2 = null;
        private string _bemerkung3 = null;


        /// <summary>
        /// Exposes Key_dynsuva under BaseMDO's generic Id name; both names read and write the same
        /// field.
        /// </summary>
        public override int Id
        {
            get => Key_dynsuva;
            set => Key_dynsuva = value;
        }

        /// <summary>
        /// Saves immediately only when the global auto-save flag, class persistence and AutoCommit
        /// all allow it; otherwise the change waits for an explicit save.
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
        /// Writes the static flag, so it affects all rows of this class.
        /// </summary>
        public void SetAutoCommit(bool autocommit)
        {
            AutoCommit = autocommit;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public sal_dynsuva(Session session) : base(session)
        {
        }
        /// <summary>
        /// Binds to XPO's Session.DefaultSession; rows that must be saved together need the Session
        /// overload.
        /// </summary>
        public sal_dynsuva() : base(Session.DefaultSession)
        {
        }

        //--------------------------------------------------------------------
        [Key(AutoGenerate = true)]
        public int Key_dynsuva
        {
            get
            {
                return fKey_dynsuva;
            }
            set
            {
                SetPropertyValue("Key_dynsuva", ref fKey_dynsuva, value);
            }
        }
        //--------------------------------------------------------------------
        [Association("sal_versicherungenHist-sal_dynsuva")]
        public sal_versicherungenHist fk_versichhist { get; set; }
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
        [DbType("varchar(100)")]
        public string Code
        {
            get
            {
                // Read through SecureTrim; codeGruppe returns this same trimmed value.
                return fCode.SecureTrim();
            }
            set
            {
                SetPropertyValue("Code", ref fCode, value);
            }

        }
        /// <summary>
        /// Code group (the first character of an NBU code such as "A1") under the name the payroll
        /// calculation uses; reads and writes Code.
        /// </summary>
        [NonPersistent]
        public string codeGruppe
        {
            // Not mapped; it has no column of its own, so writing it changes Code and raises
            // Code's change notification.
            get => Code;
            set => Code = value;
        }

        //--------------------------------------------------------------------
        public double BUAG_m
        {
            // Employer rate for occupational accidents; there is no employee BU counterpart among
            // these columns, unlike the NBU pairs below.
            get
            {
                return fBUAG_m;
            }
            set
            {
                SetPropertyValue("BUAG_m", ref fBUAG_m, value);
            }

        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public double BUAG_w
        {
            get
            {
                return fBUAG_w;
            }
            set
            {
                SetPropertyValue("BUAG_w", ref fBUAG_w, value);
            }

        }
        //--------------------------------------------------------------------
        public double NBUAN_m
        {
            get
            {
                return fNBUAN_m;
            }
            set
            {
                SetPropertyValue("NBUAN_m", ref fNBUAN_m, value);
            }

        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public double NBUAN_w
        {
            get
            {
                return fNBUAN_w;
            }
            set
            {
                SetPropertyValue("NBUAN_w", ref fNBUAN_w, value);
            }

        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public double NBUAG_m
        {
            get
            {
                return fNBUAG_m;
            }
            set
            {
                SetPropertyValue("NBUAG_m", ref fNBUAG_m, value);
            }

        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public double NBUAG_w
        {
            get
            {
                return fNBUAG_w;
            }
            set
            {
                SetPropertyValue("NBUAG_w", ref fNBUAG_w, value);
            }

        }
        //--------------------------------------------------------------------
        public bool Archived
        {
            // Plain persistent flag; this class does not filter on it.
            get => _archived;
            set => SetPropertyValue(nameof(Archived), ref _archived, value);
        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bezeichnung0
        {
            // Language slots 0 to 3 are read trimmed and written one at a time; ToString uses only
            // slot 0.
            get => _bezeichnung0.SecureTrim();
            set => SetPropertyValue(nameof(Bezeichnung0), ref _bezeichnung0, value);
        }

        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bezeichnung1
        {
            get => _bezeichnung1.SecureTrim();
            set => SetPropertyValue(nameof(Bezeichnung1), ref _bezeichnung1, value);
        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bezeichnung2
        {
            get => _bezeichnung2.SecureTrim();
            set => SetPropertyValue(nameof(Bezeichnung2), ref _bezeichnung2, value);
        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bezeichnung3
        {
            get => _bezeichnung3.SecureTrim();
            set => SetPropertyValue(nameof(Bezeichnung3), ref _bezeichnung3, value);
        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bemerkung0
        {
            get => _bemerkung0.SecureTrim();
            set => SetPropertyValue(nameof(Bemerkung0), ref _bemerkung0, value);
        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bemerkung1
        {
            get => _bemerkung1.SecureTrim();
            set => SetPropertyValue(nameof(Bemerkung1), ref _bemerkung1, value);
        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bemerkung2
        {
            get => _bemerkung2.SecureTrim();
            set => SetPropertyValue(nameof(Bemerkung2), ref _bemerkung2, value);
        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bemerkung3
        {
            get => _bemerkung3.SecureTrim();
            set => SetPropertyValue(nameof(Bemerkung3), ref _bemerkung3, value);
        }
        public override string ToString()
        {
            // For example Id 7, Code "A1" and Bezeichnung0 "Bau" give "sal_dynsuva[id:7, A1-Bau]".
            return $"sal_dynsuva[id:{Id}, {Code.SecureTrim()}-{Bezeichnung0.SecureTrim()}]";
        }
        //--------------------------------------------------------------------

    }
}
