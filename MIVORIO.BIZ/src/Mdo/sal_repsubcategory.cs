using DevExpress.Xpo;
using Commons.API.i18n;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo
{

    public class sal_repsubcategory : BaseMDO<int>, I18nBezeichnung
    {
        /// <summary>
        /// XPO uses this constructor to load existing rows and to create new ones within the given
        /// session.
        /// </summary>
        public sal_repsubcategory(Session session) : base(session) { }
        /// <summary>
        /// Runs only for newly created objects and adds no defaults.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards to SalRepsubcategoryId, so there is one key column and one change notification.
        /// </summary>
        public override int Id
        {
             get { return SalRepsubcategoryId; }
             set { SalRepsubcategoryId = value; }
        }

        private int fSalRepsubcategoryId;
        /// <summary>
        /// Key(true) has the key generated on commit; a new object holds 0 before that.
        /// </summary>
        [Key(true)]
        [Persistent(@"sal_repsubcategory_id")]
        public int SalRepsubcategoryId
        {
            get { return fSalRepsubcategoryId; }
            set { SetPropertyValue<int>(nameof(SalRepsubcategoryId), ref fSalRepsubcategoryId, value); }
        }
        private string fBezeichnung0;
        /// <summary>
        /// The four slots map to the explicit columns bezeichnung0 to bezeichnung3 with unbounded
        /// length.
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
        /// A plain int with no range check here.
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
