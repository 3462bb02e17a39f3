/*
 * Maps a language record to a persistent XPO object with an integer key, a deleted flag, four
 * description texts, a short code and an optional default flag. Every setter goes through
 * SetPropertyValue, so XPO tracks the change. Every text getter returns the stored value passed
 * through SecureTrim, so what is read back can differ from what was written.
 */
using System;
using Commons;
namespace MIVORIO.BIZ
{
    public class sal_Sprachen : Dao.BaseMDO<int>, Commons.API.i18n.I18nBezeichnung
    {
        private Int32 fKey_Sprache;
        private bool _deleted;
        private string fBezeichnung0;
        private string fBezeichnung1;
        private string fBezeichnung2;
        private string fBezeichnung3;
        private string fkuerzel;
        private Nullable<bool> fVorgabe;

        /// <summary>
        /// Id from the base class is mapped both ways onto Key_Sprache. Setting Id goes through the
        /// key property, so the change is tracked like any other key change.
        /// </summary>
        public override int Id
        {
            get { return Key_Sprache; }
            set{ Key_Sprache = value; }
        }


        [DevExpress.Xpo.Key()]
        public Int32 Key_Sprache
        {
            get { return fKey_Sprache; }
            set { SetPropertyValue("Key_Sprache", ref fKey_Sprache, value); }
        }

        public bool deleted
        {
            get { return _deleted; }
            set { SetPropertyValue("deleted", ref _deleted, value); }
        }

        public string Bezeichnung0
        {
            get { return fBezeichnung0.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung0", ref fBezeichnung0, value); }
        }

        public string Bezeichnung1
        {
            get { return fBezeichnung1.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung1", ref fBezeichnung1, value); }
        }

        public string Bezeichnung2
        {
            get { return fBezeichnung2.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung2", ref fBezeichnung2, value); }
        }

        public string Bezeichnung3
        {
            get { return fBezeichnung3.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung3", ref fBezeichnung3, value); }
        }

        public string kuerzel
        {
            get { return fkuerzel.SecureTrim(); }
            set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
        }
        
        /// <summary>
        /// Nullable, so three states are stored: true, false and null for never set. Readers must
        /// decide how to treat null rather than assume it means false.
        /// </summary>
        public System.Nullable<System.Boolean> Vorgabe
        {
            get { return fVorgabe; }
            set { SetPropertyValue("Vorgabe", ref fVorgabe, value); }
        }



        public sal_Sprachen(DevExpress.Xpo.Session session) : base(session) { }

        /// <summary>
        /// The parameterless constructor binds the object to XPO's default session, so it is loaded
        /// and saved through that session instead of one passed in.
        /// </summary>
        public sal_Sprachen() : base(DevExpress.Xpo.Session.DefaultSession) { }
        
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
