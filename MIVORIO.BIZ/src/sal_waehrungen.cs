/*
 * Maps one persisted currency row to XPO as an XPLiteObject that implements
 * I18nBezeichnungLowerCase. Descriptions, kuerzel and isocode are read back through SecureTrim,
 * and all writes go through SetPropertyValue. AfterConstruction gives new objects a rate and unit
 * of 1 and a default flag of false, while loaded rows keep their stored values.
 */
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_waehrungen : XPLiteObject, Commons.API.i18n.I18nBezeichnungLowerCase
    {
        private int fkey_waehrung;
        private bool _deleted;
        private string fbezeichnung0;
        private string fbezeichnung1;
        private string fbezeichnung2;
        private string fbezeichnung3;
        private string fkuerzel;
        private double? fKurs;
        private double? fEinheit;
        private bool? fVorgabe;
        private string fisoCode;

        /// <summary>
        /// The key is not generated, so callers assign a unique key_waehrung before a new row is
        /// saved.
        /// </summary>
        [Key()]
        public int key_waehrung
        {
            get { return fkey_waehrung; }
            set { SetPropertyValue<int>(nameof(key_waehrung), ref fkey_waehrung, value); }
        }

        /// <summary>
        /// Setting deleted changes only the stored flag; the row remains.
        /// </summary>
        public bool deleted
        {
            get { return this._deleted; }
            set { SetPropertyValue<bool>(nameof(deleted), ref this._deleted, value); }
        }

        public string bezeichnung0
        {
            // Unlike sal_ausbildung, there is no IsNullOrEmpty check first, so what a null or
            // empty field reads as is left to SecureTrim; the same holds for kuerzel and isocode.
            get { return fbezeichnung0.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(bezeichnung0), ref this.fbezeichnung0, value); }
        }

        public string bezeichnung1
        {
            get { return fbezeichnung1.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(bezeichnung1), ref this.fbezeichnung1, value); }
        }

        public string bezeichnung2
        {
            get { return fbezeichnung2.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(bezeichnung2), ref this.fbezeichnung2, value); }
        }

        public string bezeichnung3
        {
            get { return fbezeichnung3.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(bezeichnung3), ref this.fbezeichnung3, value); }
        }

        public string kuerzel
        {
            get { return fkuerzel.SecureTrim(); }
            set { SetPropertyValue<string>(nameof(kuerzel), ref fkuerzel, value); }
        }

        /// <summary>
        /// Kurs and Einheit are nullable even though new objects get 1, so null can still come from
        /// a loaded row or from an explicit assignment.
        /// </summary>
        public double? Kurs
        {
            get { return fKurs; }
            set { SetPropertyValue<double?>(nameof(Kurs), ref fKurs, value); }
        }

        public double? Einheit
        {
            get { return fEinheit; }
            set { SetPropertyValue<double?>(nameof(Einheit), ref fEinheit, value); }
        }

        /// <summary>
        /// Vorgabe is a nullable bool; new objects start at false, not null.
        /// </summary>
        public bool? Vorgabe
        {
            get { return fVorgabe; }
            set { SetPropertyValue<bool?>(nameof(Vorgabe), ref fVorgabe, value); }
        }

        public string isocode
        {
            get { return fisoCode.SecureTrim(); }
            // The change is reported under the property's own name, so listeners that filter
            // by property name see the same string.
            set { SetPropertyValue<string>(nameof(isocode), ref fisoCode, value); }
        }

        public sal_waehrungen(Session session) : base(session)
        {
        }

        public sal_waehrungen() : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // XPO calls AfterConstruction only for new objects, so a new currency starts with
            // Einheit 1, Kurs 1 and Vorgabe false, while rows loaded from the database keep their
            // stored values. Assigning through the properties raises the usual change
            // notifications, which marks the new object as changed.
            Einheit = 1d;
            Kurs = 1d;
            Vorgabe = false;
        }

    }
}
