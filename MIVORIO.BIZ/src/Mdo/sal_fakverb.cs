/*
 * Maps one sal_fakverb row through XPO: the int in fk_lohnlauf, an active flag and insert and
 * modify audit fields. Setters go through SetPropertyValue so the Session tracks changes until
 * commit, and Id forwards to the generated key for generic BaseMDO<int> code.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Commons.API.DAL;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_fakverb : BaseMDO<int>
    {

        int fKeySalFakverb;
        [Key(true)]
        [Persistent("key_sal_fakverb")]
        public int KeySalFakverb
        {
            get { return fKeySalFakverb; }
            set { SetPropertyValue<int>("KeySalFakverb", ref fKeySalFakverb, value); }
        }

        /// <summary>
        /// Plain int with no XPO association, so no referenced object is loaded here.
        /// </summary>
        int fFkLohnlauf;
        [Persistent("fk_lohnlauf")]
        public int FkLohnlauf
        {
            get { return fFkLohnlauf; }
            set { SetPropertyValue<int>("FkLohnlauf", ref fFkLohnlauf, value); }
        }

        /// <summary>
        /// No Persistent attribute, so the column is named Aktiv; non-nullable, so a new row starts
        /// inactive.
        /// </summary>
        bool fAktiv;
        public bool Aktiv
        {
            get { return fAktiv; }
            set { SetPropertyValue<bool>("Aktiv", ref fAktiv, value); }
        }

        DateTime fInserted;
        [Persistent("inserted")]
        public DateTime Inserted
        {
            get { return fInserted; }
            set { SetPropertyValue<DateTime>("Inserted", ref fInserted, value); }
        }

        int fInsertedBy;
        [Persistent("inserted_by")]
        public int InsertedBy
        {
            get { return fInsertedBy; }
            set { SetPropertyValue<int>("InsertedBy", ref fInsertedBy, value); }
        }

        /// <summary>
        /// Both stay null until an edit is recorded, which marks a row never changed after insert.
        /// </summary>
        DateTime? fModified;
        [Persistent("modified")]
        public DateTime? Modified
        {
            get { return fModified; }
            set { SetPropertyValue<DateTime?>("Modified", ref fModified, value); }
        }

        int? fModifiedFrom;
        [Persistent("modified_from")]
        public int? ModifiedFrom
        {
            get { return fModifiedFrom; }
            set { SetPropertyValue<int?>("ModifiedFrom", ref fModifiedFrom, value); }
        }

        public sal_fakverb(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Reads and writes KeySalFakverb, so a new unsaved object reports 0 until XPO assigns the
        /// key.
        /// </summary>
        public override int Id
        {
            get
            {
                return KeySalFakverb;
            }
            set
            {
                KeySalFakverb = value;
            }
        }
    }
}
