/*
 * Maps one row of a wage-band contribution table to the database through XPO. Each row belongs to
 * an insurance history record through fk_versichhist and gives a wage range (Lohn_ab to Lohn_bis)
 * with employee (AN) and employer (AG) values split by _m and _w. Descriptions and remarks are
 * stored in four language slots; the non-persistent Bezeichnung, Bemerkung and Notation properties
 * expose them, and Zeile, under other names. Edits end in DoEndEditAction, which saves the row at
 * once only while the class-wide AutoCommit flag and XPO's global AutoSaveOnEndEdit are both on.
 */
namespace MIVORIO.BIZ
{
    using Commons;
    using Commons.API.i18n;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    using MIVORIO.BIZ.Model;

    public class sal_dynahv : BaseMDO<int>, IDynVersicherung, IAutoCommittable, I18nBezeichnung, I18nBemerkung
    {
        /// <summary>
        /// Static, so it is one switch for every sal_dynahv instance in the process; turning it off
        /// on one row stops auto-saving for all rows of this class until it is turned back on.
        /// </summary>
        public static bool AutoCommit { get; set; } = true;

        private int fKey_dynahv;
        private int fZeile;
        private string fCode;
        private double fLohn_ab;
        private double fLohn_bis;
        private double fAN_m;
        private double fAN_w;
        private double fAG_m;
        private double fAG_w;
        private bool _archived;
        private int? _persLohn;
        /// <summary>
        /// The four Bezeichnung and four Bemerkung fields are numbered language slots, 0 to 3; each
        /// has its own varchar(MAX) column.
        /// </summary>
        private string _bezeichnung0 = null;
        private string _bezeichnung1 = null;
        private string _bezeichnung2 = null;
        private string _bezeichnung3 = null;
        private string _bemerkung0 = null;
        private string _bemerkung1 = null;
        private string _bemerkung2 = null;
        private string _bemerkung3 = null;



        /// <summary>
        /// Id exposes the table's own key under the generic name BaseMDO expects, so writing Id
        /// goes through the Key_dynahv setter and its change notification.
        /// </summary>
        public override int Id
        {
            get => Key_dynahv;
            set => Key_dynahv = value;
        }

        /// <summary>
        /// Runs when an edit ends. The row is saved immediately only when all three checks pass; if
        /// any one is off, the change stays pending in the session until the caller saves it.
        /// </summary>
        protected override void DoEndEditAction()
        {
            if (!XPBaseObject.AutoSaveOnEndEdit) return;
            // Non-persistent class infos have no table to write to, so calling Save would have no
            // target.
            if (!ClassInfo.IsPersistent) return;
            if (!IsAutoCommit()) return;
            Save();
        }
        public bool IsAutoCommit()
        {
            return AutoCommit;
        }
        /// <summary>
        /// Writes the static flag, so the effect is class-wide, not limited to this instance.
        /// </summary>
        public void SetAutoCommit(bool autocommit)
        {
            AutoCommit = autocommit;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public sal_dynahv(Session session) : base(session)
        {
        }
        /// <summary>
        /// Uses XPO's Session.DefaultSession; rows meant to be committed together in one unit of
        /// work need the Session overload instead.
        /// </summary>
        public sal_dynahv() : base(Session.DefaultSession)
        {
        }

        //--------------------------------------------------------------------
        [Key(AutoGenerate = true)]
        public int Key_dynahv
        {
            get
            {
                return fKey_dynahv;
            }
            set
            {
                // With AutoGenerate on, XPO assigns this key on the first save; a new row reads 0
                // until then.
                SetPropertyValue("Key_dynahv", ref fKey_dynahv, value);
            }
        }
        //--------------------------------------------------------------------
        [Association("sal_versicherungenHist-sal_dynahv")]
        public sal_versicherungenHist fk_versichhist { get; set; }
        //--------------------------------------------------------------------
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
        /// <summary>
        /// Row number under the name the payroll calculation uses; reads and writes Zeile.
        /// </summary>
        [NonPersistent]
        public int Notation
        {
            // Not mapped to a column; reading or writing it goes straight through Zeile, including
            // Zeile's change notification.
            get => Zeile;
            set => Zeile = value;
        }
        //--------------------------------------------------------------------
        [DbType("varchar(100)")]
        public string Code
        {
            get
            {
                // Returned through SecureTrim, so the Code column is compared and displayed in its
                // trimmed form even though the field keeps the raw set value.
                return fCode.SecureTrim();
            }
            set
            {
                SetPropertyValue("Code", ref fCode, value);
            }

        }

        //--------------------------------------------------------------------
        public double Lohn_ab
        {
            get
            {
                // Lower wage bound of the row; no setter here checks it against Lohn_bis, so the
                // order of the two bounds is up to whoever fills the table.
                return fLohn_ab;
            }
            set
            {
                SetPropertyValue("Lohn_ab", ref fLohn_ab, value);
            }

        }
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public double Lohn_bis
        {
            get
            {
                return fLohn_bis;
            }
            set
            {
                SetPropertyValue("Lohn_bis", ref fLohn_bis, value);
            }

        }
        //--------------------------------------------------------------------
        public double AN_m
        {
            get
            {
                // Employee value for _m rows; AN_w, AG_m and AG_w follow the same pattern, and all
                // four are stored as doubles with no range check.
                return fAN_m;
            }
            set
            {
                SetPropertyValue("AN_m", ref fAN_m, value);
            }

        }
        //--------------------------------------------------------------------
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
        public bool Archived
        {
            get => _archived;
            set => SetPropertyValue(nameof(Archived), ref _archived, value);
        }
        //--------------------------------------------------------------------
        /// <summary>1 marks a row for personal wages, 0 or unset one for all others.</summary>
        public int? persLohn
        {
            get => _persLohn;
            set => SetPropertyValue(nameof(persLohn), ref _persLohn, value);
        }
        //--------------------------------------------------------------------
        [DbType("varchar(MAX)")]
        public string Bezeichnung0
        {
            // Each language slot is read through SecureTrim and written through SetPropertyValue,
            // so changing one slot marks the row modified without touching the others.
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
        /// <summary>
        /// Description in the current language, under the name the insurance-table code uses.
        /// </summary>
        [NonPersistent]
        public string Bezeichnung
        {
            // Delegates to the GetBezeichnung and SetBezeichnung extension methods that come with
            // I18nBezeichnung, which pick among Bezeichnung0 to Bezeichnung3.
            get => this.GetBezeichnung();
            set => this.SetBezeichnung(value);
        }
        /// <summary>
        /// Remark under the name the insurance-table code uses: reads the current language, writes
        /// all four language slots (the code writes it only to clear the remark of a copied row).
        /// </summary>
        [NonPersistent]
        public string Bemerkung
        {
            get => I18nUtils.GetBemerkung(this);
            // The chained assignment passes the same value to all four setters, from Bemerkung3
            // back to Bemerkung0, and each one raises its own change notification.
            set => Bemerkung0 = Bemerkung1 = Bemerkung2 = Bemerkung3 = value;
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
            // Builds a debug label from the key, Code and the first description slot; for example
            // Id 5, Code "A1" and Bezeichnung0 "Basis" give "sal_dynahv[id:5, A1-Basis]".
            return $"sal_dynahv[id:{Id}, {Code.SecureTrim()}-{Bezeichnung0.SecureTrim()}]";
        }
    }
}
