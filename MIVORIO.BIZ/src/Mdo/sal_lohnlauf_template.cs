using Commons.API.DAL;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using System;

namespace MIVORIO.BIZ.Mdo
{

    public class sal_lohnlauf_template : BaseMDO<int>, ISoftDeleteable
    {
        /// <summary>
        /// XPO needs this Session-taking constructor both to load existing rows and to create new
        /// ones. The object stays bound to that session for change tracking.
        /// </summary>
        public sal_lohnlauf_template(Session session) : base(session) { }
        /// <summary>
        /// XPO calls this only for newly created objects, not for loaded ones. It sets no defaults
        /// here, so a new template starts with null strings, null dates and Deleted false.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Both accessors forward to KeyLohnlaufTemplate, so assigning Id also raises the key's
        /// change notification; there is no separate Id column.
        /// </summary>
        public override int Id
        {
             get { return KeyLohnlaufTemplate; }
             set { KeyLohnlaufTemplate = value; }
        }

        private int fKeyLohnlaufTemplate;
        [Key(true)]
        [Persistent(@"key_lohnlauf_template")]
        public int KeyLohnlaufTemplate
        {
            get { return fKeyLohnlaufTemplate; }
            set { SetPropertyValue<int>(nameof(KeyLohnlaufTemplate), ref fKeyLohnlaufTemplate, value); }
        }
        private string fName0;
        /// <summary>
        /// Name0 to Name3 have no Persistent attribute, so each maps to a column named after the
        /// property. Size(30) gives each a 30-character column when XPO creates the schema, so
        /// longer text does not fit.
        /// </summary>
        [Size(30)]
        public string Name0
        {
            get { return fName0; }
            set { SetPropertyValue<string>(nameof(Name0), ref fName0, value); }
        }
        private string fName1;
        [Size(30)]
        public string Name1
        {
            get { return fName1; }
            set { SetPropertyValue<string>(nameof(Name1), ref fName1, value); }
        }
        private string fName2;
        [Size(30)]
        public string Name2
        {
            get { return fName2; }
            set { SetPropertyValue<string>(nameof(Name2), ref fName2, value); }
        }
        private string fName3;
        [Size(30)]
        public string Name3
        {
            get { return fName3; }
            set { SetPropertyValue<string>(nameof(Name3), ref fName3, value); }
        }
        private string fBezeichnung0;
        /// <summary>
        /// SizeAttribute.Unlimited maps the four Bezeichnung slots to unbounded text columns,
        /// unlike the 30-character Name slots.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Bezeichnung0
        {
            get { return fBezeichnung0; }
            set { SetPropertyValue<string>(nameof(Bezeichnung0), ref fBezeichnung0, value); }
        }
        private string fBezeichnung1;
        [Size(SizeAttribute.Unlimited)]
        public string Bezeichnung1
        {
            get { return fBezeichnung1; }
            set { SetPropertyValue<string>(nameof(Bezeichnung1), ref fBezeichnung1, value); }
        }
        private string fBezeichnung2;
        [Size(SizeAttribute.Unlimited)]
        public string Bezeichnung2
        {
            get { return fBezeichnung2; }
            set { SetPropertyValue<string>(nameof(Bezeichnung2), ref fBezeichnung2, value); }
        }
        private string fBezeichnung3;
        [Size(SizeAttribute.Unlimited)]
        public string Bezeichnung3
        {
            get { return fBezeichnung3; }
            set { SetPropertyValue<string>(nameof(Bezeichnung3), ref fBezeichnung3, value); }
        }
        /// <summary>
        /// Nullable, so a row that has never been modified can leave it empty; the Persistent name
        /// only changes the column's casing.
        /// </summary>
        private DateTime? fModifiziertam;
        [Persistent(@"ModifiziertAm")]
        public DateTime? Modifiziertam
        {
            get { return fModifiziertam; }
            set { SetPropertyValue<DateTime?>(nameof(Modifiziertam), ref fModifiziertam, value); }
        }
        private string fModifiziertvon;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"ModifiziertVon")]
        public string Modifiziertvon
        {
            get { return fModifiziertvon; }
            set { SetPropertyValue<string>(nameof(Modifiziertvon), ref fModifiziertvon, value); }
        }
        private DateTime? fInsertdate;
        [Persistent(@"insertdate")]
        public DateTime? Insertdate
        {
            get { return fInsertdate; }
            set { SetPropertyValue<DateTime?>(nameof(Insertdate), ref fInsertdate, value); }
        }
        private string fInsertuser;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"insertuser")]
        public string Insertuser
        {
            get { return fInsertuser; }
            set { SetPropertyValue<string>(nameof(Insertuser), ref fInsertuser, value); }
        }
        private bool fDeleted;
        /// <summary>
        /// The database default only applies to rows inserted outside XPO, because XPO writes the
        /// bool value itself on insert.
        /// </summary>
        [Persistent(@"deleted")]
        [ColumnDbDefaultValue("((0))")]
        public bool Deleted
        {
            get { return fDeleted; }
            set { SetPropertyValue<bool>(nameof(Deleted), ref fDeleted, value); }
        }
    }

}
