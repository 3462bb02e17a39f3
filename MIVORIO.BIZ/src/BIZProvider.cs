/*
 * Declares the XPO persistent classes for payroll-run errors, their texts, marital statuses, and
 * imported legacy employees and wage types. The persistent classes are field-backed records;
 * sal_rwerrors references sal_lohnlauferrorsbez for its error type, and every class binds to the
 * default XPO session when built without one.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Commons.Exceptions;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// An XPLiteObject, so XPO keeps no optimistic-locking or deferred-deletion data for these
    /// rows. Each row holds references to sal_xxmitarbeiterstelle, sal_firmaLohnlaeufe,
    /// sal_fibuconfigbasis and sal_lohnlauferrorsbez, together with a count, a standard text, a
    /// time and a user number.
    /// </summary>
    public class sal_rwerrors : DevExpress.Xpo.XPLiteObject
    {
        int fKey_Errors;
        /// <summary>
        /// Key without an argument leaves AutoGenerate false, so Key_Errors must be assigned before
        /// saving.
        /// </summary>
        [DevExpress.Xpo.Key]
        public int Key_Errors
        {
            get
            {
                return fKey_Errors;
            }
            set
            {
                SetPropertyValue("Key_Errors", ref fKey_Errors, value);
            }
        }
        sal_xxmitarbeiterstelle fFK_PersStelle;
        public sal_xxmitarbeiterstelle FK_PersStelle
        {
            get
            {
                return fFK_PersStelle;
            }
            set
            {
                // Reference setters compare by identity and call OnChanged only when the object
                // actually changes, as SetPropertyValue does for the value fields. Assigning the
                // same instance raises no change notification.
                sal_xxmitarbeiterstelle oldFK_PersStelle = fFK_PersStelle;
                if (!ReferenceEquals(oldFK_PersStelle, value))
                {
                    fFK_PersStelle = value;
                    OnChanged("FK_PersStelle", oldFK_PersStelle, value);
                }
            }
        }
        sal_firmaLohnlaeufe fFK_Lohnlauf;
        public sal_firmaLohnlaeufe FK_Lohnlauf
        {
            get
            {
                return fFK_Lohnlauf;
            }
            set
            {
                sal_firmaLohnlaeufe oldFK_Lohnlauf = fFK_Lohnlauf;
                if (!ReferenceEquals(oldFK_Lohnlauf, value))
                {
                    fFK_Lohnlauf = value;
                    OnChanged("FK_Lohnlauf", oldFK_Lohnlauf, value);
                }
            }
        }
        sal_fibuconfigbasis fFK_Config;
        public sal_fibuconfigbasis FK_Config
        {
            get
            {
                return fFK_Config;
            }
            set
            {
                sal_fibuconfigbasis oldFK_Config = fFK_Config;
                if (!ReferenceEquals(oldFK_Config, value))
                {
                    fFK_Config = value;
                    OnChanged("FK_Config", oldFK_Config, value);
                }
            }
        }
        /// <summary>
        /// A plain int rather than a reference, so XPO keeps no association for it.
        /// </summary>
        int fFK_Loa;
        public int FK_Loa
        {
            get
            {
                return fFK_Loa;
            }
            set
            {
                SetPropertyValue("FK_Loa", ref fFK_Loa, value);
            }
        }
        int fAnzahl;
        public int Anzahl
        {
            get
            {
                return fAnzahl;
            }
            set
            {
                SetPropertyValue("Anzahl", ref fAnzahl, value);
            }
        }
        /// <summary>
        /// Links the row to its text entry in sal_lohnlauferrorsbez.
        /// </summary>
        sal_lohnlauferrorsbez fErrorTyp;
        public sal_lohnlauferrorsbez ErrorTyp
        {
            get
            {
                return fErrorTyp;
            }
            set
            {
                sal_lohnlauferrorsbez oldErrorTyp = fErrorTyp;
                if (!ReferenceEquals(oldErrorTyp, value))
                {
                    fErrorTyp = value;
                    OnChanged("ErrorTyp", oldErrorTyp, value);
                }
            }
        }
        string fErrorStandardText;
        public string ErrorStandardText
        {
            get
            {
                return fErrorStandardText;
            }
            set
            {
                SetPropertyValue("ErrorStandardText", ref fErrorStandardText, value);
            }
        }
        /// <summary>
        /// Stored as given; AfterConstruction sets no default, so a new row holds DateTime.MinValue
        /// until it is assigned.
        /// </summary>
        DateTime fZeit;
        public DateTime Zeit
        {
            get
            {
                return fZeit;
            }
            set
            {
                SetPropertyValue("Zeit", ref fZeit, value);
            }
        }
        int ffk_user;
        public int fk_user
        {
            get
            {
                return ffk_user;
            }
            set
            {
                SetPropertyValue("fk_user", ref ffk_user, value);
            }
        }
        /// <summary>
        /// The session passed here owns the object, and the objects it references must belong to
        /// the same session.
        /// </summary>
        public sal_rwerrors(DevExpress.Xpo.Session session) : base(session) { }
        /// <summary>
        /// Binds to Session.DefaultSession; such objects cannot be mixed with objects of another
        /// session in the reference properties.
        /// </summary>
        public sal_rwerrors() : base(DevExpress.Xpo.Session.DefaultSession) { }

        /// <summary>
        /// XPO calls this only for newly created objects, not for objects loaded from the database;
        /// it adds nothing beyond the base.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    /// <summary>
    /// Derives from MIVORIO.BIZ.Dao.BaseMDO&lt;int&gt;, and key_error also serves as its Id.
    /// </summary>
    public class sal_lohnlauferrorsbez : MIVORIO.BIZ.Dao.BaseMDO<int>
    {
        int fkey_error;
        /// <summary>
        /// Key(false) means the key is not generated, so the caller assigns key_error.
        /// </summary>
        [DevExpress.Xpo.Key(false)]
        public int key_error
        {
            get
            {
                return fkey_error;
            }
            set
            {
                SetPropertyValue("key_error", ref fkey_error, value);
            }
        }

        /// <summary>
        /// Id reads and writes key_error, so setting either one changes the persisted key.
        /// </summary>
        public override int Id { get => key_error; set => key_error = value; }

        string fbezeichnung0;
        public string bezeichnung0
        {
            // Reads go through Commons.Helper.SecureTrim while writes store the raw value.
            // SetPropertyValue therefore compares a new value against the stored field, not
            // against what the getter returned.
            get { return Commons.Helper.SecureTrim(fbezeichnung0); }
            set { SetPropertyValue("bezeichnung0", ref fbezeichnung0, value); }
        }

        string fbezeichnung1;
        public string bezeichnung1
        {
            get { return Commons.Helper.SecureTrim(fbezeichnung1); }
            set { SetPropertyValue("bezeichnung1", ref fbezeichnung1, value); }
        }

        string fbezeichnung2;
        public string bezeichnung2
        {
            get { return Commons.Helper.SecureTrim(fbezeichnung2); }
            set { SetPropertyValue("bezeichnung2", ref fbezeichnung2, value); }
        }

        string fbezeichnung3;
        public string bezeichnung3
        {
            get { return Commons.Helper.SecureTrim(fbezeichnung3); }
            set { SetPropertyValue("bezeichnung3", ref fbezeichnung3, value); }
        }

        public sal_lohnlauferrorsbez(DevExpress.Xpo.Session session) : base(session) { }

        public sal_lohnlauferrorsbez() : base(DevExpress.Xpo.Session.DefaultSession) { }

        public override void AfterConstruction() { base.AfterConstruction(); }

    }

    /// <summary>
    /// Marital-status rows keyed by a caller-assigned Key_Zivilstand, each with four descriptions,
    /// kuerzel and the int loeschbar.
    /// </summary>
    public class sal_zivilstaende : DevExpress.Xpo.XPLiteObject
    {
        int fKey_Zivilstand;
        [DevExpress.Xpo.Key()]
        public int Key_Zivilstand
        {
            get => fKey_Zivilstand;
            // nameof keeps the change-notification name in step with the property if the property
            // is renamed.
            set => SetPropertyValue(nameof(Key_Zivilstand), ref fKey_Zivilstand, value);
        }

        string fbezeichnung0;
        public string bezeichnung0
        {
            // Unlike in sal_lohnlauferrorsbez, the text values are returned exactly as stored.
            get => fbezeichnung0;
            set => SetPropertyValue(nameof(bezeichnung0), ref fbezeichnung0, value);
        }

        string fbezeichnung1;
        public string bezeichnung1
        {
            get => fbezeichnung1;
            set => SetPropertyValue(nameof(bezeichnung1), ref fbezeichnung1, value);
        }

        string fbezeichnung2;
        public string bezeichnung2
        {
            get => fbezeichnung2;
            set => SetPropertyValue(nameof(bezeichnung2), ref fbezeichnung2, value);
        }

        string fbezeichnung3;
        public string bezeichnung3
        {
            get => fbezeichnung3;
            set => SetPropertyValue(nameof(bezeichnung3), ref fbezeichnung3, value);
        }

        string fkuerzel;
        public string kuerzel
        {
            get => fkuerzel;
            set => SetPropertyValue(nameof(kuerzel), ref fkuerzel, value);
        }

        int floeschbar;
        public int loeschbar
        {
            get => floeschbar;
            set => SetPropertyValue(nameof(loeschbar), ref floeschbar, value);
        }

        public sal_zivilstaende(DevExpress.Xpo.Session session): base(session) { }

        public sal_zivilstaende() : base(DevExpress.Xpo.Session.DefaultSession) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }

    /// <summary>
    /// Imported legacy employee record. Key(true) on a Guid lets XPO generate a new Guid for the
    /// key when a new object is saved.
    /// </summary>
    public class WinlohnPers : DevExpress.Xpo.XPLiteObject
    {
        Guid fPers_ID;
        [DevExpress.Xpo.Key(true)]
        public Guid Pers_ID
        {
            get
            {
                return fPers_ID;
            }
            set
            {
                SetPropertyValue("Pers_ID", ref fPers_ID, value);
            }
        }
        bool fCheck;
        public bool Check
        {
            get
            {
                return fCheck;
            }
            set
            {
                SetPropertyValue("Check", ref fCheck, value);
            }
        }
        string fPersNr;
        /// <summary>
        /// Size sets the column length XPO uses when it creates the schema, here 12 characters.
        /// </summary>
        [DevExpress.Xpo.Size(12)]
        public string PersNr
        {
            get
            {
                return fPersNr;
            }
            set
            {
                SetPropertyValue("PersNr", ref fPersNr, value);
            }
        }
        string fMitarbeiterName;
        [DevExpress.Xpo.Size(40)]
        public string MitarbeiterName
        {
            get
            {
                return fMitarbeiterName;
            }
            set
            {
                SetPropertyValue("MitarbeiterName", ref fMitarbeiterName, value);
            }
        }
        string fMitarbeiterVorname;
        [DevExpress.Xpo.Size(40)]
        public string MitarbeiterVorname
        {
            get
            {
                return fMitarbeiterVorname;
            }
            set
            {
                SetPropertyValue("MitarbeiterVorname", ref fMitarbeiterVorname, value);
            }
        }
        string fMitarbeiterStrasse;
        [DevExpress.Xpo.Size(40)]
        public string MitarbeiterStrasse
        {
            get
            {
                return fMitarbeiterStrasse;
            }
            set
            {
                SetPropertyValue("MitarbeiterStrasse", ref fMitarbeiterStrasse, value);
            }
        }
        string fMitarbeiterPlz;
        [DevExpress.Xpo.Size(10)]
        public string MitarbeiterPlz
        {
            get
            {
                return fMitarbeiterPlz;
            }
            set
            {
                SetPropertyValue("MitarbeiterPlz", ref fMitarbeiterPlz, value);
            }
        }
        string fMitarbeiterOrt;
        [DevExpress.Xpo.Size(50)]
        public string MitarbeiterOrt
        {
            get
            {
                return fMitarbeiterOrt;
            }
            set
            {
                SetPropertyValue("MitarbeiterOrt", ref fMitarbeiterOrt, value);
            }
        }

        public WinlohnPers(DevExpress.Xpo.Session session) : base(session) { }
        public WinlohnPers() : base(DevExpress.Xpo.Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    /// <summary>
    /// Same shape as WinlohnPers but a separate class, so XPO maps it to its own table and the rows
    /// of the two classes are independent.
    /// </summary>
    public class WinlohnPersJahr : DevExpress.Xpo.XPLiteObject
    {
        Guid fPers_ID;
        [DevExpress.Xpo.Key(true)]
        public Guid Pers_ID
        {
            get
            {
                return fPers_ID;
            }
            set
            {
                SetPropertyValue("Pers_ID", ref fPers_ID, value);
            }
        }
        bool fCheck;
        public bool Check
        {
            get
            {
                return fCheck;
            }
            set
            {
                SetPropertyValue("Check", ref fCheck, value);
            }
        }
        string fPersNr;
        [DevExpress.Xpo.Size(12)]
        public string PersNr
        {
            get
            {
                return fPersNr;
            }
            set
            {
                SetPropertyValue("PersNr", ref fPersNr, value);
            }
        }
        string fMitarbeiterName;
        [DevExpress.Xpo.Size(40)]
        public string MitarbeiterName
        {
            get
            {
                return fMitarbeiterName;
            }
            set
            {
                SetPropertyValue("MitarbeiterName", ref fMitarbeiterName, value);
            }
        }
        string fMitarbeiterVorname;
        [DevExpress.Xpo.Size(40)]
        public string MitarbeiterVorname
        {
            get
            {
                return fMitarbeiterVorname;
            }
            set
            {
                SetPropertyValue("MitarbeiterVorname", ref fMitarbeiterVorname, value);
            }
        }
        string fMitarbeiterStrasse;
        [DevExpress.Xpo.Size(40)]
        public string MitarbeiterStrasse
        {
            get
            {
                return fMitarbeiterStrasse;
            }
            set
            {
                SetPropertyValue("MitarbeiterStrasse", ref fMitarbeiterStrasse, value);
            }
        }
        string fMitarbeiterPlz;
        [DevExpress.Xpo.Size(10)]
        public string MitarbeiterPlz
        {
            get
            {
                return fMitarbeiterPlz;
            }
            set
            {
                SetPropertyValue("MitarbeiterPlz", ref fMitarbeiterPlz, value);
            }
        }
        string fMitarbeiterOrt;
        [DevExpress.Xpo.Size(50)]
        public string MitarbeiterOrt
        {
            get
            {
                return fMitarbeiterOrt;
            }
            set
            {
                SetPropertyValue("MitarbeiterOrt", ref fMitarbeiterOrt, value);
            }
        }

        public WinlohnPersJahr(DevExpress.Xpo.Session session) : base(session) { }
        public WinlohnPersJahr() : base(DevExpress.Xpo.Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    /// <summary>
    /// Imported legacy wage type. The generated Guid Lohnart_ID is the key, while Key_Lohnart is an
    /// ordinary int column with no key or index attribute.
    /// </summary>
    public class WinLohnLoa : DevExpress.Xpo.XPLiteObject
    {
        Guid fLohnart_ID;
        [DevExpress.Xpo.Key(true)]
        public Guid Lohnart_ID
        {
            get
            {
                return fLohnart_ID;
            }
            set
            {
                SetPropertyValue("Lohnart_ID", ref fLohnart_ID, value);
            }
        }
        bool fCheck;
        public bool Check
        {
            get
            {
                return fCheck;
            }
            set
            {
                SetPropertyValue("Check", ref fCheck, value);
            }
        }
        int fKey_Lohnart;
        public int Key_Lohnart
        {
            get
            {
                return fKey_Lohnart;
            }
            set
            {
                // The explicit generic argument behaves the same as the inferred form used
                // elsewhere.
                SetPropertyValue<int>("Key_Lohnart", ref fKey_Lohnart, value);
            }
        }
        string fLoa_Nr;
        [DevExpress.Xpo.Size(20)]
        public string Loa_Nr
        {
            get
            {
                return fLoa_Nr;
            }
            set
            {
                SetPropertyValue("Loa_Nr", ref fLoa_Nr, value);
            }
        }
        string fBezeichnung0;
        [DevExpress.Xpo.Size(50)]
        public string Bezeichnung0
        {
            get
            {
                return fBezeichnung0;
            }
            set
            {
                SetPropertyValue("Bezeichnung0", ref fBezeichnung0, value);
            }
        }

        public WinLohnLoa(DevExpress.Xpo.Session session) : base(session) { }
        public WinLohnLoa() : base(DevExpress.Xpo.Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
