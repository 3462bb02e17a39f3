/*
 * Maps one row of table sal_repcategory to an XPO object. The Persistent attributes bind each
 * property to its column, and every setter goes through SetPropertyValue, so XPO marks the object
 * as changed and writes the value on save.
 */
using System;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.AppDbVersion
{
    public class sal_repcategory : BaseMDO<int>
    {
        private int fSalRepcategoryId;
        /// <summary>
        /// Key(true) lets XPO generate the key on first save, so a new object reads 0 until then.
        /// </summary>
        [Key(true)]
        [Persistent("sal_repcategory_id")]
        public int SalRepcategoryId
        {
            get { return fSalRepcategoryId; }
            set { SetPropertyValue(nameof(SalRepcategoryId), ref fSalRepcategoryId, value); }
        }
        private string fBezeichnung0;
        /// <summary>
        /// Size(-1) gives an unlimited text column, as for the other three Bezeichnung texts, so
        /// none of them is cut off.
        /// </summary>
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
        private int fType;
        [Persistent("type")]
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue(nameof(Type), ref fType, value); }
        }
        public sal_repcategory(Session session) : base(session) { }
        /// <summary>
        /// XPO calls this only for newly created objects, not for rows loaded from the database,
        /// and it adds nothing to the base.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Forwards to SalRepcategoryId in both directions, so the base class can read and set the
        /// key without knowing its column.
        /// </summary>
        public override int Id
        {
            get
            {
                return SalRepcategoryId;
            }

            set
            {
                SalRepcategoryId = value;
            }
        }
    }

}
