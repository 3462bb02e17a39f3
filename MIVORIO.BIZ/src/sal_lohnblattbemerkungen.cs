/*
 * Maps one persisted remark row to XPO as an XPLiteObject that implements I18nBemerkung. Four
 * numbered remark texts are stored as varchar(MAX) and read back through SecureTrim, and a fifth,
 * bemerkung, is stored and returned unchanged. Every link to other data is a nullable int written
 * through SetPropertyValue, not an object reference, so null means the link is unset and XPO loads
 * no related rows. The row also holds a nullable display setting and an optional end date.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_lohnblattbemerkungen : XPLiteObject, Commons.API.i18n.I18nBemerkung
    {
        private int fkey_bemerkung;
        private string _bemerkung0;
        private string _bemerkung1;
        private string _bemerkung2;
        private string _bemerkung3;
        private int? ffk_firma;
        private int? ffk_mitarbeiter;
        private int? ffk_mastelle;
        private int? ffk_abteilung;
        private int? ffk_funktion;
        private int? ffk_ffunktion;
        private int? ffk_arbeitsort;
        private int? ffk_lohnlauf;
        private int? fimmeranzeigen;
        private DateTime? fvortragenbis;

        /// <summary>
        /// The key is not generated, so a unique key_bemerkung must be assigned before a new row is
        /// saved.
        /// </summary>
        [Key()]
        public int key_bemerkung
        {
            get { return fkey_bemerkung; }
            set { SetPropertyValue<int>(nameof(key_bemerkung), ref fkey_bemerkung, value); }
        }

        /// <summary>
        /// DbType sets the column to varchar(MAX), so the remark is not bound by XPO's default
        /// string size.
        /// </summary>
        [DbType("varchar(MAX)")]
        public string Bemerkung0
        {
            // Unlike sal_ausbildung, the getter calls SecureTrim with no IsNullOrEmpty check
            // first, so what a null or empty field reads as is left to SecureTrim.
            get { return this._bemerkung0.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(Bemerkung0), ref this._bemerkung0, value); }
        }

        [DbType("varchar(MAX)")]
        public string Bemerkung1
        {
            get { return this._bemerkung1.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(Bemerkung1), ref this._bemerkung1, value); }
        }

        [DbType("varchar(MAX)")]
        public string Bemerkung2
        {
            get { return this._bemerkung2.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(Bemerkung2), ref this._bemerkung2, value); }
        }

        [DbType("varchar(MAX)")]
        public string Bemerkung3
        {
            get { return this._bemerkung3.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(Bemerkung3), ref this._bemerkung3, value); }
        }

        /// <summary>
        /// Each fk_ value is a bare nullable key; assigning one neither loads nor checks the
        /// referenced row.
        /// </summary>
        public int? fk_firma
        {
            get { return this.ffk_firma; }
            set { SetPropertyValue<int?>(nameof(fk_firma), ref ffk_firma, value); }
        }

        public int? fk_mitarbeiter
        {
            get { return ffk_mitarbeiter; }
            set { SetPropertyValue<int?>(nameof(fk_mitarbeiter), ref ffk_mitarbeiter, value); }
        }

        public int? fk_mastelle
        {
            get { return ffk_mastelle; }
            set { SetPropertyValue<int?>(nameof(fk_mastelle), ref ffk_mastelle, value); }
        }

        public int? fk_abteilung
        {
            get { return ffk_abteilung; }
            set { SetPropertyValue<int?>(nameof(fk_abteilung), ref ffk_abteilung, value); }
        }

        public int? fk_funktion
        {
            get { return ffk_funktion; }
            set { SetPropertyValue<int?>(nameof(fk_funktion), ref ffk_funktion, value); }
        }

        public int? fk_ffunktion
        {
            get { return ffk_ffunktion; }
            set { SetPropertyValue<int?>(nameof(fk_ffunktion), ref ffk_ffunktion, value); }
        }

        public int? fk_arbeitsort
        {
            get { return ffk_arbeitsort; }
            set { SetPropertyValue<int?>(nameof(fk_arbeitsort), ref ffk_arbeitsort, value); }
        }

        public int? fk_lohnlauf
        {
            get { return ffk_lohnlauf; }
            set { SetPropertyValue<int?>(nameof(fk_lohnlauf), ref ffk_lohnlauf, value); }
        }

        /// <summary>
        /// immeranzeigen is a nullable int rather than a bool; the class gives its values no
        /// meaning and adds no check.
        /// </summary>
        public int? immeranzeigen
        {
            get { return fimmeranzeigen; }
            set { SetPropertyValue<int?>(nameof(immeranzeigen), ref fimmeranzeigen, value); }
        }

        /// <summary>
        /// Null means no date is set; any value is stored as given, with no comparison to other
        /// dates.
        /// </summary>
        public DateTime? vortragenbis
        {
            get { return fvortragenbis; }
            set { SetPropertyValue<DateTime?>(nameof(vortragenbis), ref fvortragenbis, value); }
        }

        /// <summary>
        /// bemerkung has no DbType or Size attribute, so XPO maps it with its default string size,
        /// and its getter returns the raw value without SecureTrim.
        /// </summary>
        private string fbemerkung;
        /// <summary>The one-language remark beside Bemerkung0-3; carrying a run forward copies it.</summary>
        public string bemerkung
        {
            get { return fbemerkung; }
            set { SetPropertyValue<string>(nameof(bemerkung), ref fbemerkung, value); }
        }

        public sal_lohnblattbemerkungen(Session session) : base(session)
        {
        }

        /// <summary>
        /// Objects created without a session belong to Session.DefaultSession.
        /// </summary>
        public sal_lohnblattbemerkungen() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// XPO calls this only for new objects; no fields are defaulted here.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
