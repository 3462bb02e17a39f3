/*
 * Maps one row of table sal_repsubcategory to an XPO object with the same column layout as
 * sal_repcategory: a generated int key, four unlimited texts and an int type. The setters use
 * SetPropertyValue, so changes are tracked and saved.
 */
using System;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.AppDbVersion
{
    public class sal_repsubcategory : BaseMDO<int>
    {
        private int fSalRepsubcategoryId;
        /// <summary>
        /// XPO fills this generated key when the object is first saved, so a new object carries 0
        /// before that.
        /// </summary>
        [Key(true)]
        [Persistent("sal_repsubcategory_id")]
        public int SalRepsubcategoryId
        {
            get { return fSalRepsubcategoryId; }
            set { SetPropertyValue(nameof(SalRepsubcategoryId), ref fSalRepsubcategoryId, value); }
        }
        private string fBezeichnung0;
        [Size(-1)]
        [Persistent("bezeichnung0")]
        public string Bezeichnung0
        {
            get { return fBezeichnung0; }
            set { SetPropertyValue(nameof(Bezeichnung0), ref fBezeichnung0, value); }
        }
        private string fBezeichnung1;
        [Size(-1)]
        [Persistent("bezeichnung1")]
        public string Bezeichnung1
        {
            get { return fBezeichnung1; }
            set { SetPropertyValue(nameof(Bezeichnung1), ref fBezeichnung1, value); }
        }
        private string fBezeichnung2;
        [Size(-1)]
        [Persistent("bezeichnung2")]
        public string Bezeichnung2
        {
            get { return fBezeichnung2; }
            set { SetPropertyValue(nameof(Bezeichnung2), ref fBezeichnung2, value); }
        }
        private string fBezeichnung3;
        [Size(-1)]
        [Persistent("bezeichnung3")]
        public string Bezeichnung3
        {
            get { return fBezeichnung3; }
            set { SetPropertyValue(nameof(Bezeichnung3), ref fBezeichnung3, value); }
        }
        /// <summary>
        /// Type is a plain int with no range check here, and any value is stored as given.
        /// </summary>
        private int fType;
        [Persistent("type")]
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue(nameof(Type), ref fType, value); }
        }
        public sal_repsubcategory(Session session) : base(session) { }
        /// <summary>
        /// XPO calls this only when an object is created in code, never when one is loaded, and it
        /// does nothing beyond the base.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Exposes SalRepsubcategoryId as the base class's generic Id, in both directions.
        /// </summary>
        public override int Id
        {
            get
            {
                return SalRepsubcategoryId;
            }

            set
            {
                SalRepsubcategoryId = value;
            }
        }
    }

}
