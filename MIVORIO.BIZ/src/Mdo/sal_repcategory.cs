using Commons.API.i18n;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Mdo
{

    public class sal_repcategory : BaseMDO<int>, I18nBezeichnung
    {
        public sal_repcategory(Session session) : base(session) { }
        /// <summary>
        /// Runs only for new objects and sets no defaults, so Type starts at 0 and all Bezeichnung
        /// slots start null.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards to SalRepcategoryId, so base-class code and direct callers share one key.
        /// </summary>
        public override int Id
        {
             get { return SalRepcategoryId; }
             set { SalRepcategoryId = value; }
        }

        private int fSalRepcategoryId;
        [Key(true)]
        [Persistent(@"sal_repcategory_id")]
        public int SalRepcategoryId
        {
            get { return fSalRepcategoryId; }
            set { SetPropertyValue<int>(nameof(SalRepcategoryId), ref fSalRepcategoryId, value); }
        }
        private string fBezeichnung0;
        /// <summary>
        /// Explicit lowercase column names (bezeichnung0 to bezeichnung3) fix the mapping
        /// regardless of property casing.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"bezeichnung0")]
        public string Bezeichnung0
        {
            get { return fBezeichnung0; }
            set { SetPropertyValue<string>(nameof(Bezeichnung0), ref fBezeichnung0, value); }
        }
        private string fBezeichnung1;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"bezeichnung1")]
        public string Bezeichnung1
        {
            get { return fBezeichnung1; }
            set { SetPropertyValue<string>(nameof(Bezeichnung1), ref fBezeichnung1, value); }
        }
        private string fBezeichnung2;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"bezeichnung2")]
        public string Bezeichnung2
        {
            get { return fBezeichnung2; }
            set { SetPropertyValue<string>(nameof(Bezeichnung2), ref fBezeichnung2, value); }
        }
        private string fBezeichnung3;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"bezeichnung3")]
        public string Bezeichnung3
        {
            get { return fBezeichnung3; }
            set { SetPropertyValue<string>(nameof(Bezeichnung3), ref fBezeichnung3, value); }
        }
        /// <summary>
        /// A plain int with no range check in this class; any integer can be stored.
        /// </summary>
        private int fType;
        [Persistent(@"type")]
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue<int>(nameof(Type), ref fType, value); }
        }
    }

}
