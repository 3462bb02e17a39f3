/*
 * Maps one wage-type class row through XPO: an integer key, a reference to the owning sal_firma, a
 * class number, the integer bounds vonloa and bisloa, four numbered designation strings and a free
 * comment. Scalar setters go through SetPropertyValue so XPO tracks changes, and the firm
 * reference raises OnChanged itself.
 */
using Commons;
using Commons.API.i18n;
using DevExpress.Xpo;
using PayrollAdminBIZ;

namespace MIVORIO.BIZ {
    public class sal_lohnartenklassen : XPLiteObject, I18nBezeichnungLowerCase {

		int fkey_loaklasse;
        /// <summary>
        /// A plain [Key] does not auto-generate, so key_loaklasse must be assigned before the
        /// object is saved.
        /// </summary>
        [Key]
        public int key_loaklasse 
        {
            get { return fkey_loaklasse; }
            set { SetPropertyValue("key_loaklasse", ref fkey_loaklasse, value); }
        }
        sal_firma ffk_firma;
        public sal_firma fk_firma 
        {
            get { return ffk_firma; }
            set
            {
                // Assigning the instance already held returns early, so no change notification
                // fires and the object is not marked modified.
                sal_firma oldValue = ffk_firma;
                if (ReferenceEquals(oldValue, value)) return;
                ffk_firma = value;
                OnChanged("fk_firma", oldValue, value);
            }
        }

		int fklassennr;
        public int klassennr 
        {
            get { return fklassennr; }
            set { SetPropertyValue("klassennr", ref fklassennr, value); }
        }

		int fvonloa;
        public int vonloa 
        {
            get { return fvonloa; }
            set { SetPropertyValue("vonloa", ref fvonloa, value); }
        }

		int fbisloa;
        public int bisloa 
        {
            get { return fbisloa; }
            set { SetPropertyValue("bisloa", ref fbisloa, value); }
        }

		string fbezeichnung0;
        public string bezeichnung0 {
            get { return fbezeichnung0; }
            set { SetPropertyValue("bezeichnung0", ref fbezeichnung0, value); }
        }

		string fbezeichnung1;
        public string bezeichnung1 {
            get { return fbezeichnung1; }
            set { SetPropertyValue("bezeichnung1", ref fbezeichnung1, value); }
        }

		string fbezeichnung2;
        public string bezeichnung2 {
            get { return fbezeichnung2; }
            set { SetPropertyValue("bezeichnung2", ref fbezeichnung2, value); }
        }

		string fbezeichnung3;
        public string bezeichnung3 {
            get { return fbezeichnung3; }
            set { SetPropertyValue("bezeichnung3", ref fbezeichnung3, value); }
        }

			string fkommentar;
        public string kommentar 
        {
            get { return fkommentar; }
            set { SetPropertyValue("kommentar", ref fkommentar, value); }
        }

        /// <summary>
        /// Objects built with a given session persist through it, and the parameterless constructor
        /// binds to XPO's default session.
        /// </summary>
        public sal_lohnartenklassen(Session session) : base (session) { }
        public sal_lohnartenklassen() : base(DevExpress.Xpo.Session.DefaultSession) { }
        /// <summary>
        /// Adds nothing to the base initialisation; new objects start with every field at its type
        /// default.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
