/*
 * Persists one row per sal_mitarbeiter and kindnr pair through the BaseMDO base class. Each row
 * holds name, vorname, gebdatum, several nullable code and date fields, Maennlich and the insert
 * bookkeeping fields. The composite key lives in the public key field, and Id reads and writes
 * that same field. Property setters go through SetPropertyValue so the session tracks changes.
 * Before each save, OnSaving fills a missing qst_von from gebdatum whenever qst_bis is set.
 */
using System;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// The key parts map to the fk_mitarbeiter and kindnr columns, and together they identify one
    /// row.
    /// </summary>
    public struct MitarbeiterkinderKey
    {
        [Persistent("fk_mitarbeiter")]
        public sal_mitarbeiter fk_mitarbeiter;
        [Persistent("kindnr")]
        public Int32 kindnr;

        public MitarbeiterkinderKey(sal_mitarbeiter fk_mitarbeiter, Int32 kindnr)
        {
            this.fk_mitarbeiter = fk_mitarbeiter;
            this.kindnr = kindnr;
        }
    }

    public class sal_mitarbeiterkinder : MIVORIO.BIZ.Dao.BaseMDO<MitarbeiterkinderKey>
    {
        [Persistent, Key(false)]
        public MitarbeiterkinderKey key;

        /// <summary>
        /// Id is a direct view of key: setting it assigns the field without SetPropertyValue, so no
        /// change notification is raised.
        /// </summary>
        public override MitarbeiterkinderKey Id
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// Both differenz amounts start as null and stay null until set, unlike the double fields
        /// in sal_mitarbeiterausbildung, which default to zero.
        /// </summary>
        private Double? _differenzBetragKiZu = null;
        public Double? differenzBetragKiZu
        {
            get => _differenzBetragKiZu;
            set => SetPropertyValue(nameof(differenzBetragKiZu), ref _differenzBetragKiZu, value);
        }

        private Double? _differenzBetragAuZu = null;
        public Double? differenzBetragAuZu
        {
            get => _differenzBetragAuZu;
            set => SetPropertyValue(nameof(differenzBetragAuZu), ref _differenzBetragAuZu, value);
        }

        string fname;
        public string name
        {
            get { return fname; }
            set { SetPropertyValue("name", ref fname, value); }
        }

        string fvorname;
        public string vorname
        {
            get { return fvorname; }
            set { SetPropertyValue("vorname", ref fvorname, value); }
        }

        /// <summary>
        /// Non-nullable, so an unset gebdatum holds DateTime.MinValue, and OnSaving may copy that
        /// value into qst_von.
        /// </summary>
        DateTime fgebdatum;
        public DateTime gebdatum
        {
            get { return fgebdatum; }
            set { SetPropertyValue("gebdatum", ref fgebdatum, value); }
        }

        int? fkz;
        public int? kz
        {
            get { return fkz; }
            set { SetPropertyValue("kz", ref fkz, value); }
        }

        DateTime? fkz_bis;
        public DateTime? kz_bis
        {
            get { return fkz_bis; }
            set { SetPropertyValue("kz_bis", ref fkz_bis, value); }
        }

        DateTime? faz_von;
        public DateTime? az_von
        {
            get { return faz_von; }
            set { SetPropertyValue("az_von", ref faz_von, value); }
        }

        DateTime? faz_bis;
        public DateTime? az_bis
        {
            get { return faz_bis; }
            set { SetPropertyValue("az_bis", ref faz_bis, value); }
        }

        int? faz;
        public int? az
        {
            get { return faz; }
            set { SetPropertyValue("az", ref faz, value); }
        }

        DateTime? fqst_von;
        public DateTime? qst_von
        {
            get { return fqst_von; }
            set { SetPropertyValue("qst_von", ref fqst_von, value); }
        }

        DateTime? fqst_bis;
        public DateTime? qst_bis
        {
            get { return fqst_bis; }
            set { SetPropertyValue("qst_bis", ref fqst_bis, value); }
        }

        int? fqst;
        public int? qst
        {
            get { return fqst; }
            set { SetPropertyValue("qst", ref fqst, value); }
        }

        /// <summary>
        /// Nullable, so besides the two values in the summary it can also hold null when nothing is
        /// recorded.
        /// </summary>
        bool? fMaennlich;
        /// <summary>
        /// Geschlecht 
        /// 1=männlich, 0= weiblich
        /// </summary>
        public bool? Maennlich
        {
            get
            {
                return fMaennlich;
            }
            set
            {
                SetPropertyValue("Maennlich", ref fMaennlich, value);
            }
        }

        #region Default-Felder

        DateTime? ffromdate;
        public DateTime? fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue("fromdate", ref ffromdate, value); }
        }

        DateTime? ftodate;
        public DateTime? todate
        {
            get { return ftodate; }
            set { SetPropertyValue("todate", ref ftodate, value); }
        }

        DateTime? finsertdate;
        public DateTime? insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue("insertdate", ref finsertdate, value); }
        }

        string finsertuser;
        public string insertuser
        {
            get { return finsertuser; }
            set { SetPropertyValue("insertuser", ref finsertuser, value); }
        }

        string finsertmachine;
        public string insertmachine
        {
            get { return finsertmachine; }
            set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
        }

        bool fDeleteFlag;
        /// <summary>
        /// NonPersistent keeps DeleteFlag out of the table: it exists only on the in-memory object,
        /// and a freshly loaded object starts with false.
        /// </summary>
        [NonPersistent]
        public bool DeleteFlag
        {
            get { return fDeleteFlag; }
            set { SetPropertyValue(nameof(DeleteFlag), ref fDeleteFlag, value); }
        }

        private string fSozVersNr = null;

        /// <summary>
        /// DbType overrides the column type with varchar(MAX), so SozVersNr has no Size-based
        /// length limit.
        /// </summary>
        [DbType("varchar(MAX)")]
        public string SozVersNr
        {
            get { return fSozVersNr; }
            set { SetPropertyValue(nameof(SozVersNr), ref fSozVersNr, value); }
        }

        bool fErwerbsunfaehig;
        public bool Erwerbsunfaehig
        {
            get { return fErwerbsunfaehig; }
            set { SetPropertyValue(nameof(Erwerbsunfaehig), ref fErwerbsunfaehig, value); }
        }

        #endregion Default-Felder

        public sal_mitarbeiterkinder(Session session) : base(session) { }

        /// <summary>
        /// Parameterless form binds to Session.DefaultSession instead of a session supplied by the
        /// caller.
        /// </summary>
        public sal_mitarbeiterkinder() : base(DevExpress.Xpo.Session.DefaultSession) { }

        /// <summary>
        /// Runs before the base save logic so that the filled-in qst_von is written with the row.
        /// Example: if qst_bis is set and qst_von is null, qst_von becomes gebdatum. If qst_bis is
        /// null, qst_von is left as it is, even when it is null. An existing qst_von is never
        /// overwritten here.
        /// </summary>
        protected override void OnSaving()
        {
            if (qst_bis.HasValue)
            {
                if (!qst_von.HasValue)
                {
                    qst_von = gebdatum;
                }
            }
            base.OnSaving();
        }
    }
}
