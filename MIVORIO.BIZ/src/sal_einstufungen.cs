/*
 * Maps one persisted row to XPO as an XPLiteObject, with a company reference, a short code, four
 * numbered descriptions, a yearly amount, an end level and validity and insert data. String
 * getters turn null or empty stored text into null and otherwise return it through SecureTrim,
 * while setters store what is assigned. Through fk_parent a row can point at another row of the
 * same type, so rows can form a tree. Reference setters compare references and call OnChanged
 * themselves, and the other setters use SetPropertyValue, so XPO learns of every change.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_einstufungen : XPLiteObject
    {
        private int fkey_einstufung;
        private sal_firma ffk_firma;
        private string fkuerzel;
        private string fbezeichnung0;
        private string fbezeichnung1;
        private string fbezeichnung2;
        private string fbezeichnung3;
        private sal_einstufungen ffk_parent;
        private double fjahreslohn;
        private int fendstufe;
        private DateTime ffromdate;
        private DateTime ftodate;
        private DateTime finsertdate;
        private string finsertuser;
        private string finsertmachine;

        /// <summary>
        /// The key is not generated, so a new row needs a unique key_einstufung assigned before it
        /// is saved.
        /// </summary>
        [Key()]
        public int key_einstufung
        {
            get { return fkey_einstufung; }
            set { SetPropertyValue<int>(nameof(key_einstufung), ref fkey_einstufung, value); }
        }

        public sal_firma fk_firma
        {
            get { return this.ffk_firma; }
            set
            {
                // The comparison is by reference, and OnChanged fires only when a different
                // sal_firma object, or null, is assigned.
                sal_firma oldValue = this.ffk_firma;
                if ((oldValue != value))
                {
                    this.ffk_firma = value;
                    this.OnChanged("fk_firma", oldValue, value);
                }
            }
        }

        public string kuerzel
        {
            get
            {
                // An empty stored kuerzel reads as null, and other text is returned through
                // SecureTrim; the stored field is left untouched.
                if (!string.IsNullOrEmpty(fkuerzel))
                    return fkuerzel.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(kuerzel), ref fkuerzel, value); }
        }

        /// <summary>
        /// bezeichnung0 to bezeichnung3 use the same read rule as kuerzel, so empty text in any
        /// slot reads as null.
        /// </summary>
        public string bezeichnung0
        {
            get
            {
                if (!string.IsNullOrEmpty(fbezeichnung0))
                    return fbezeichnung0.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(bezeichnung0), ref fbezeichnung0, value); }
        }

        public string bezeichnung1
        {
            get
            {
                if (!string.IsNullOrEmpty(fbezeichnung1))
                    return fbezeichnung1.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(bezeichnung1), ref fbezeichnung1, value); }
        }

        public string bezeichnung2
        {
            get
            {
                if (!string.IsNullOrEmpty(fbezeichnung2))
                    return fbezeichnung2.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(bezeichnung2), ref fbezeichnung2, value); }
        }

        public string bezeichnung3
        {
            get
            {
                if (!string.IsNullOrEmpty(fbezeichnung3))
                    return fbezeichnung3.SecureTrim();
                return null;
            }
            set { SetPropertyValue<string>(nameof(bezeichnung3), ref fbezeichnung3, value); }
        }

        /// <summary>
        /// fk_parent links to another sal_einstufungen; null marks a row without a parent.
        /// </summary>
        public sal_einstufungen fk_parent
        {
            get { return this.ffk_parent; }
            set
            {
                sal_einstufungen oldValue = this.ffk_parent;
                if ((oldValue != value))
                {
                    this.ffk_parent = value;
                    this.OnChanged("fk_parent", oldValue, value);
                }
            }
        }

        /// <summary>
        /// jahreslohn is a plain double, and the class applies no rounding or range check to it.
        /// </summary>
        public double jahreslohn
        {
            get { return fjahreslohn; }
            set { SetPropertyValue<double>(nameof(jahreslohn), ref fjahreslohn, value); }
        }

        public int endstufe
        {
            get { return fendstufe; }
            set { SetPropertyValue<int>(nameof(endstufe), ref fendstufe, value); }
        }

        /// <summary>
        /// Both dates are non-nullable, so an unset value reads as DateTime.MinValue.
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
        /// insertuser and insertmachine skip the null mapping and SecureTrim that the text
        /// properties above use.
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

        public sal_einstufungen(Session session) : base(session)
        {
        }

        /// <summary>
        /// Falls back to Session.DefaultSession when no session is passed.
        /// </summary>
        public sal_einstufungen() : base(Session.DefaultSession)
        {
        }

        /// <summary>
        /// Runs only for new objects; no defaults are assigned beyond the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

    }
}
