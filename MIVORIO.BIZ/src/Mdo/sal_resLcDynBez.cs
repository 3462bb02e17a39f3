using Commons.API.i18n;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using System;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_resLcDynBez : BaseMDO<int>, I18nBezeichnung
    {
        /// <summary>
        /// XPO creates and loads instances through this Session-taking constructor.
        /// </summary>
        public sal_resLcDynBez(Session session) : base(session) { }
        /// <summary>
        /// Runs only for new objects; Lohncodenr and Code therefore start at 0 and the text and
        /// audit fields start null.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards to KeyResLcDynBez, so generic BaseMDO&lt;int&gt; code uses the same key.
        /// </summary>
        public override int Id
        {
             get { return KeyResLcDynBez; }
             set { KeyResLcDynBez = value; }
        }

        /// <summary>
        /// The field name's casing differs from the property, but nameof(KeyResLcDynBez) keeps the
        /// change notification on the property XPO maps.
        /// </summary>
        private int fKeyReslcdynbez;
        [Key(true)]
        [Persistent(@"key_resLcDynBez")]
        public int KeyResLcDynBez
        {
            get { return fKeyReslcdynbez; }
            set { SetPropertyValue<int>(nameof(KeyResLcDynBez), ref fKeyReslcdynbez, value); }
        }
        private string fBezeichnung0;
        /// <summary>
        /// The Bezeichnung slots have no Persistent attribute, so their columns are named after the
        /// properties. Each is limited to 50 characters, shorter than the unlimited slots of
        /// sal_repcategory.
        /// </summary>
        [Size(50)]
        public string Bezeichnung0
        {
            get { return fBezeichnung0; }
            set { SetPropertyValue<string>(nameof(Bezeichnung0), ref fBezeichnung0, value); }
        }
        private string fBezeichnung1;
        [Size(50)]
        public string Bezeichnung1
        {
            get { return fBezeichnung1; }
            set { SetPropertyValue<string>(nameof(Bezeichnung1), ref fBezeichnung1, value); }
        }
        private string fBezeichnung2;
        [Size(50)]
        public string Bezeichnung2
        {
            get { return fBezeichnung2; }
            set { SetPropertyValue<string>(nameof(Bezeichnung2), ref fBezeichnung2, value); }
        }
        private string fBezeichnung3;
        [Size(50)]
        public string Bezeichnung3
        {
            get { return fBezeichnung3; }
            set { SetPropertyValue<string>(nameof(Bezeichnung3), ref fBezeichnung3, value); }
        }
        private DateTime? fInsertdate;
        [Persistent(@"insertdate")]
        public DateTime? Insertdate
        {
            get { return fInsertdate; }
            set { SetPropertyValue<DateTime?>(nameof(Insertdate), ref fInsertdate, value); }
        }
        /// <summary>
        /// Insertuser and Insertmachine are unbounded text.
        /// </summary>
        private string fInsertuser;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"insertuser")]
        public string Insertuser
        {
            get { return fInsertuser; }
            set { SetPropertyValue<string>(nameof(Insertuser), ref fInsertuser, value); }
        }
        private string fInsertmachine;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"insertmachine")]
        public string Insertmachine
        {
            get { return fInsertmachine; }
            set { SetPropertyValue<string>(nameof(Insertmachine), ref fInsertmachine, value); }
        }
        /// <summary>
        /// Both integers are non-nullable and stored under lowercase column names. There is no
        /// uniqueness rule in this class, so several rows can share the same pair.
        /// </summary>
        private int fLohncodeNr;
        [Persistent(@"lohncodenr")]
        public int Lohncodenr
        {
            get { return fLohncodeNr; }
            set { SetPropertyValue<int>(nameof(Lohncodenr), ref fLohncodeNr, value); }
        }
        private int fCode;
        [Persistent(@"code")]
        public int Code
        {
            get { return fCode; }
            set { SetPropertyValue<int>(nameof(Code), ref fCode, value); }
        }
    }

}
