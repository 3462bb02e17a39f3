/*
 * Maps one sal_fakverband_details row through XPO: a cantonal number and sub-number kept as text,
 * a required two-character canton, and insert and modify audit fields. All setters go through
 * SetPropertyValue so the Session records changes for commit. Id forwards to the generated key, so
 * code written for BaseMDO<int> can read and set the row's identity without this class's column
 * name.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Commons.API.DAL;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_fakverband_details : BaseMDO<int>
    {

        int fKeyFakverbandDetails;
        [Key(true)]
        [Persistent("key_fakverband_details")]
        public int KeyFakverbandDetails
        {
            get { return fKeyFakverbandDetails; }
            set { SetPropertyValue<int>("KeyFakverbandDetails", ref fKeyFakverbandDetails, value); }
        }

        /// <summary>
        /// Kept as strings, so the text is stored exactly as entered; without a Size attribute XPO
        /// uses its default string length.
        /// </summary>
        string fCantonalNr;
        [Persistent("cantonal_nr")]
        public string CantonalNr
        {
            get { return fCantonalNr; }
            set { SetPropertyValue<string>("CantonalNr", ref fCantonalNr, value); }
        }

        string fCantonalSubnr;
        [Persistent("cantonal_subnr")]
        public string CantonalSubnr
        {
            get { return fCantonalSubnr; }
            set { SetPropertyValue<string>("CantonalSubnr", ref fCantonalSubnr, value); }
        }

        string fCanton;
        /// <summary>
        /// NOT NULL and two characters wide in the generated schema; the setter does not check
        /// either rule, so a violation surfaces only when the database rejects the save.
        /// </summary>
        [Persistent("canton"), Nullable(false), Size(2)]
        public string Canton
        {
            get { return fCanton; }
            set { SetPropertyValue<string>("Canton", ref fCanton, value); }
        }

        /// <summary>
        /// Non-nullable, so an unset value is DateTime's default rather than null.
        /// </summary>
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

        public sal_fakverband_details(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Reads and writes KeyFakverbandDetails; 0 until the first commit assigns the key.
        /// </summary>
        public override int Id
        {
            get
            {
                return KeyFakverbandDetails;
            }
            set
            {
                KeyFakverbandDetails = value;
            }
        }
    }
}
