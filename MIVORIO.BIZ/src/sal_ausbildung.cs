/*
 * Maps one persisted row to XPO through an XPLiteObject subclass, which carries none of XPObject's
 * extra service columns. Every property write goes through SetPropertyValue or OnChanged, so XPO
 * is told of each change. Text properties return null for null or empty stored text and otherwise
 * pass the stored text through SecureTrim; the field itself keeps whatever was assigned. A row
 * references a sal_firma and, through FK_Parent, optionally another row of its own type, so rows
 * can form a hierarchy. Objects bind either to a caller's Session or to Session.DefaultSession.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_ausbildung : XPLiteObject, Commons.API.i18n.I18nBezeichnung
    {
        private int fKey_Ausbildung;
        private sal_firma fFK_Firma;
        private string fAusbildungsNr;
        private string fBezeichnung0;
        private string fBezeichnung1;
        private string fBezeichnung2;
        private string fBezeichnung3;
        private string fZusatzinfo;
        private sal_ausbildung fFK_Parent;
        private int fEndStufe;
        private DateTime ffromdate;
        private DateTime ftodate;
        private DateTime finsertdate;
        private string finsertuser;
        private string finsertmachine;
        private bool _deleted;

        /// <summary>
        /// Schlüssel.
        /// </summary>
        [Key()]
        public int Key_Ausbildung
        {
            get { return fKey_Ausbildung; }
            set { SetPropertyValue<int>(nameof(Key_Ausbildung), ref fKey_Ausbildung, value); }
        }

        public sal_firma FK_Firma
        {
            get { return this.fFK_Firma; }
            // The comparison is by reference, and OnChanged runs only on a real change, so
            // assigning the same sal_firma again does not mark the object modified.
            set
            {
                sal_firma oldValue = this.fFK_Firma;
                if ((oldValue != value))
                {
                    this.fFK_Firma = value;
                    this.OnChanged("FK_Firma", oldValue, value);
                }
            }
        }

        public string AusbildungsNr
        {
            get
            {
                // Null and empty both read back as null: a stored "" is returned as null, not as
                // an empty string, and any other text is returned through SecureTrim.
                if (!String.IsNullOrEmpty(fAusbildungsNr))
                    return fAusbildungsNr.SecureTrim();
                return null;
            }
            // The setter stores the value unchanged; the read rule above applies only when the
            // property is read.
            set { SetPropertyValue<string>(nameof(AusbildungsNr), ref fAusbildungsNr, value); }
        }

        /// <summary>
        /// Bezeichnung0 to Bezeichnung3 and Zusatzinfo repeat the AusbildungsNr read rule, so an
        /// empty text in any of them reads as null.
        /// </summary>
        public string Bezeichnung0
        {
            get
            {
                if (!String.IsNullOrEmpty(fBezeichnung0))
                    return fBezeichnung0.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(Bezeichnung0), ref fBezeichnung0, value); }
        }

        public string Bezeichnung1
        {
            get
            {
                if (!String.IsNullOrEmpty(fBezeichnung1))
                    return fBezeichnung1.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(Bezeichnung1), ref fBezeichnung1, value); }
        }

        public string Bezeichnung2
        {
            get
            {
                if (!String.IsNullOrEmpty(fBezeichnung2))
                    return fBezeichnung2.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(Bezeichnung2), ref fBezeichnung2, value); }
        }

        public string Bezeichnung3
        {
            get
            {
                if (!String.IsNullOrEmpty(fBezeichnung3))
                    return fBezeichnung3.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(Bezeichnung3), ref fBezeichnung3, value); }
        }

        public string Zusatzinfo
        {
            get
            {
                if (!String.IsNullOrEmpty(fZusatzinfo))
                    return fZusatzinfo.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(Zusatzinfo), ref fZusatzinfo, value); }
        }

        /// <summary>
        /// FK_Parent points at another sal_ausbildung, so rows can nest; null means the row has no
        /// parent. As with FK_Firma, reassigning the same object raises no change.
        /// </summary>
        public sal_ausbildung FK_Parent
        {
            get { return this.fFK_Parent; }
            set
            {
                sal_ausbildung oldValue = this.fFK_Parent;
                if ((oldValue != value))
                {
                    this.fFK_Parent = value;
                    this.OnChanged("FK_Parent", oldValue, value);
                }
            }
        }

        public int EndStufe
        {
            get { return fEndStufe; }
            set { SetPropertyValue<int>(nameof(EndStufe), ref fEndStufe, value); }
        }

        /// <summary>
        /// fromdate and todate are non-nullable DateTime values, so an unset date reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime fromdate
        {
            get { return this.ffromdate; }
            set { SetPropertyValue<DateTime>(nameof(fromdate), ref this.ffromdate, value); }
        }

        public System.DateTime todate
        {
            get { return this.ftodate; }
            set { SetPropertyValue<DateTime>(nameof(todate), ref this.ftodate, value); }
        }

        public System.DateTime insertdate
        {
            get { return this.finsertdate; }
            set { SetPropertyValue<DateTime>(nameof(insertdate), ref this.finsertdate, value); }
        }

        /// <summary>
        /// insertuser and insertmachine are returned as stored, with no null mapping or SecureTrim,
        /// unlike the text properties above.
        /// </summary>
        public string insertuser
        {
            get { return this.finsertuser; }
            set { SetPropertyValue<string>(nameof(insertuser), ref this.finsertuser, value); }
        }

        public string insertmachine
        {
            get { return this.finsertmachine; }
            set { SetPropertyValue<string>(nameof(insertmachine), ref this.finsertmachine, value); }
        }

        /// <summary>
        /// Setting deleted changes only this stored flag; the row itself stays in the table.
        /// </summary>
        public bool deleted
        {
            get { return this._deleted; }
            set { SetPropertyValue<bool>(nameof(deleted), ref this._deleted, value); }
        }

        public sal_ausbildung(Session session) : base(session)
        {
        }

        /// <summary>
        /// Objects built this way belong to Session.DefaultSession, not to any session the caller
        /// is working in.
        /// </summary>
        public sal_ausbildung() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, not for rows loaded from the
        /// database; no defaults are set here beyond the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
