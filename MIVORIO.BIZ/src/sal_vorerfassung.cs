/*
 * Maps an entry row onto an XPLiteObject. Each row is tied to a sal_xxmitarbeiterstelle, a firm
 * and a sal_firmaLohnlaeufe, and carries an fk_lohnart number, einheit and ansatz amounts, a
 * validity range, single-character status values and optional extra text. The int? columns
 * einheitnull and ansatznull are also exposed as bool through non-persistent wrappers. OnSaving
 * stamps bearbeitetamEff with the current time on any save where it is still null.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;
using System.Data;
using System.Windows.Forms;

namespace MIVORIO.BIZ
{
    public class sal_vorerfassung : XPLiteObject
    {
        #region Felder
        int fkey_vorerfassung;
        [Key]
        public int key_vorerfassung
        {
            get { return fkey_vorerfassung; }
            set { SetPropertyValue<int>("key_vorerfassung", ref fkey_vorerfassung, value); }
        }

        string ffibuFreeText;
        public string FibuFreeText
        {
            get { return ffibuFreeText; }
            set { SetPropertyValue<string>("FibuFreeText", ref ffibuFreeText, value); }
        }

        sal_xxmitarbeiterstelle ffk_mastelle;
        public sal_xxmitarbeiterstelle fk_mastelle
        {
            get { return ffk_mastelle; }
            set { SetPropertyValue<sal_xxmitarbeiterstelle>("fk_mastelle", ref ffk_mastelle, value); }
        }

        /// <summary>
        /// Stored as a bare int rather than an object reference, so XPO neither loads nor checks a
        /// matching record.
        /// </summary>
        int ffk_lohnart;
        public int fk_lohnart
        {
            get { return ffk_lohnart; }
            set { SetPropertyValue<int>("fk_lohnart", ref ffk_lohnart, value); }
        }

        string fkuerzel;
        public string kuerzel
        {
            get { return fkuerzel; }
            set { SetPropertyValue<string>("kuerzel", ref fkuerzel, value); }
        }

        sal_firma fFK_Firma;
        public sal_firma FK_Firma
        {
            get { return fFK_Firma; }
            set { SetPropertyValue<sal_firma>("FK_Firma", ref fFK_Firma, value); }
        }

        sal_firmaLohnlaeufe fFK_LohnLauf;
        public sal_firmaLohnlaeufe FK_LohnLauf
        {
            get { return fFK_LohnLauf; }
            set { SetPropertyValue<sal_firmaLohnlaeufe>("FK_LohnLauf", ref fFK_LohnLauf, value); }
        }

        /// <summary>
        /// Nullable amounts; setting einheit or ansatz does not change einheitnull or ansatznull,
        /// and the reverse is also true.
        /// </summary>
        double? feinheit;
        public double? einheit
        {
            get { return feinheit; }
            set { SetPropertyValue<double?>("einheit", ref feinheit, value); }
        }

        double? fansatz;
        public double? ansatz
        {
            get { return fansatz; }
            set { SetPropertyValue<double?>("ansatz", ref fansatz, value); }
        }

        DateTime? fgueltig_von;
        public DateTime? gueltig_von
        {
            get { return fgueltig_von; }
            set { SetPropertyValue<DateTime?>("gueltig_von", ref fgueltig_von, value); }
        }

        DateTime? fgueltig_bis;
        public DateTime? gueltig_bis
        {
            get { return fgueltig_bis; }
            set { SetPropertyValue<DateTime?>("gueltig_bis", ref fgueltig_bis, value); }
        }

        /// <summary>
        /// Not a column. Reading returns false when einheitnull is null and otherwise true for any
        /// nonzero number; for example 2 reads as true. Writing stores 1 or 0 through einheitnull,
        /// so the change is tracked on that column.
        /// </summary>
        [NonPersistent]
        public bool IsEinheitNull
        {
            get { if (einheitnull != null) return Convert.ToBoolean(einheitnull); 
                  else return false; }
            set { einheitnull = Convert.ToInt32(value); }
        }

        /// <summary>
        /// The same mapping over ansatznull: null or 0 read as false, any other number as true, and
        /// assigning false writes 0.
        /// </summary>
        [NonPersistent]
        public bool IsAnsatzNull
        {
            get { if (ansatznull != null) return Convert.ToBoolean(ansatznull);
                  else return false; }
            set { ansatznull = Convert.ToInt32(value); }
        }

        int? feinheitnull;
        public int? einheitnull
        {
            get { return feinheitnull; }
            set { SetPropertyValue<int?>("einheitnull", ref feinheitnull, value); }
        }

        int? fansatznull;
        public int? ansatznull
        {
            get { return fansatznull; }
            set { SetPropertyValue<int?>("ansatznull", ref fansatznull, value); }
        }

        string fBezeichnung;
        public string Bezeichnung
        {
            get { return fBezeichnung; }
            set { SetPropertyValue<string>("Bezeichnung", ref fBezeichnung, value); }
        }

        /// <summary>
        /// Nullable single characters; the class does not limit which characters einheit_korr,
        /// ansatz_korr and verarbeitet hold.
        /// </summary>
        char? feinheit_korr;
        public char? einheit_korr
        {
            get { return feinheit_korr; }
            set { SetPropertyValue<Char?>("einheit_korr", ref feinheit_korr, value); }
        }

        char? fansatz_korr;
        public char? ansatz_korr
        {
            get { return fansatz_korr; }
            set { SetPropertyValue<Char?>("ansatz_korr", ref fansatz_korr, value); }
        }

        char? fverarbeitet;
        public char? verarbeitet
        {
            get { return fverarbeitet; }
            set { SetPropertyValue<Char?>("verarbeitet", ref fverarbeitet, value); }
        }

        DateTime? fbearbeitetamEff;
        public DateTime? bearbeitetamEff
        {
            get { return fbearbeitetamEff; }
            // The generic type is inferred from the field here, so this setter works like the
            // others.
            set { SetPropertyValue("bearbeitetamEff", ref fbearbeitetamEff, value); }
        }

        DateTime? fvortragen_bis;
        public DateTime? vortragen_bis
        {
            get { return fvortragen_bis; }
            set { SetPropertyValue<DateTime?>("vortragen_bis", ref fvortragen_bis, value); }
        }

        /// <summary>
        /// A nullable int code; the class defines no values for it.
        /// </summary>
        int? fverteiltyp;
        public int? verteiltyp
        {
            get { return fverteiltyp; }
            set { SetPropertyValue<int?>("verteiltyp", ref fverteiltyp, value); }
        }
        #endregion
        #region Zusatzfelder
        string fZusatzzeile;
        /// <summary>
        /// varchar(MAX) gives this column unlimited length when XPO creates it.
        /// </summary>
        [DbType("varchar(MAX)")]
        public string Zusatzzeile
        {
            get { return fZusatzzeile; }
            set { SetPropertyValue<string>("Zusatzzeile", ref fZusatzzeile, value); }
        }

        /// <summary>
        /// A separate stored bool; nothing in the class ties it to whether Zusatzzeile is null or
        /// empty.
        /// </summary>
        bool fZusatzzeilenull;
        public bool Zusatzzeilenull
        {
            get { return fZusatzzeilenull; }
            set { SetPropertyValue<bool>("Zusatzzeilenull", ref fZusatzzeilenull, value); }
        }



        #endregion

        /// <summary>
        /// The Session overload uses the caller's session; the parameterless one binds to
        /// Session.DefaultSession.
        /// </summary>
        public sal_vorerfassung(Session session) : base(session) { }
        public sal_vorerfassung()
            : base(Session.DefaultSession) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }


        /// <summary>
        /// XPO calls OnSaving before it writes the object, so a value assigned here is stored in
        /// the same write. The base call runs first.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();

            // Fills only an empty timestamp, using local machine time from DateTime.Now. A value
            // that is already set, including one from a caller, is kept on every later save.
            if (this.bearbeitetamEff == null)
                this.bearbeitetamEff = DateTime.Now;
            
        }
    }
}
