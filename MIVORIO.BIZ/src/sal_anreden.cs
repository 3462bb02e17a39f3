/*
 * Maps a lookup row keyed by key_anrede onto an XPLiteObject with four designation texts, a short
 * code and a geschlecht value. Every string getter returns its field passed through SecureTrim,
 * while the setters store the assigned text as given. What is read back can therefore differ from
 * what was written.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;

namespace MIVORIO.BIZ
{
      public class sal_anreden : XPLiteObject
    {

        int fkey_anrede;
        /// <summary>
        /// [Key] without AutoGenerate, so XPO does not generate the value and the caller must
        /// assign a unique key before the first save.
        /// </summary>
        [Key]
        public int key_anrede
        {
            get { return fkey_anrede; }
            set { SetPropertyValue<int>("key_anrede", ref fkey_anrede, value); }
        }

        string fbezeichnung0;
        public string bezeichnung0
        {
            get { return fbezeichnung0.SecureTrim(); }
            set { SetPropertyValue<string>("bezeichnung0", ref fbezeichnung0, value); }
        }

        string fbezeichnung1;
        public string bezeichnung1
        {
            get { return fbezeichnung1.SecureTrim(); }
            set { SetPropertyValue<string>("bezeichnung1", ref fbezeichnung1, value); }
        }

        string fbezeichnung2;
        public string bezeichnung2
        {
            get { return fbezeichnung2.SecureTrim(); }
            set { SetPropertyValue<string>("bezeichnung2", ref fbezeichnung2, value); }
        }

        string fbezeichnung3;
        public string bezeichnung3
        {
            get { return fbezeichnung3.SecureTrim(); }
            set { SetPropertyValue<string>("bezeichnung3", ref fbezeichnung3, value); }
        }

        string fkuerzel;
        public string kuerzel
        {
            get { return fkuerzel.SecureTrim(); }
            set { SetPropertyValue<string>("kuerzel", ref fkuerzel, value); }
        }

        /// <summary>
        /// Held as free text; the class puts no limit on which values appear here.
        /// </summary>
        string fgeschlecht;
        public string geschlecht
        {
            get { return fgeschlecht.SecureTrim(); }
            set { SetPropertyValue<string>("geschlecht", ref fgeschlecht, value); }
        }

        /// <summary>
        /// With a Session the object uses that session; without one it is bound to
        /// Session.DefaultSession.
        /// </summary>
        public sal_anreden(Session session) : base(session) { }
        public sal_anreden()
            : base(Session.DefaultSession) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
