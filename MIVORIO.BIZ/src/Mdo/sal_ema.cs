/*
 * Maps one sal_ema row through XPO for an XPO Session. It holds the int in FK_mitarbeiter, a date,
 * several flags and type codes, entry and leave cantons with their dates, salary and workload, an
 * address and the usual insert and modify audit fields. Members without a Persistent attribute map
 * to columns named like the property. All setters go through SetPropertyValue for change tracking,
 * and Id forwards to the generated key so BaseMDO<int> code can use it generically.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Commons.API.DAL;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_ema : BaseMDO<int>
    {

        int fKeySalEma;
        [Key(true)]
        [Persistent("key_sal_ema")]
        public int KeySalEma
        {
            get { return fKeySalEma; }
            set { SetPropertyValue<int>("KeySalEma", ref fKeySalEma, value); }
        }

        /// <summary>
        /// Plain int, not an XPO association; the value is stored as given and not resolved here.
        /// </summary>
        int fFkMitarbeiter;
        [Persistent("FK_mitarbeiter")]
        public int FkMitarbeiter
        {
            get { return fFkMitarbeiter; }
            set { SetPropertyValue<int>("FkMitarbeiter", ref fFkMitarbeiter, value); }
        }

        /// <summary>
        /// No Persistent attribute, so the column is named Date; being non-nullable it holds
        /// DateTime's default when never assigned.
        /// </summary>
        DateTime fDate;
        public DateTime Date
        {
            get { return fDate; }
            set { SetPropertyValue<DateTime>("Date", ref fDate, value); }
        }

        bool fErsatzmeldung;
        public bool Ersatzmeldung
        {
            get { return fErsatzmeldung; }
            set { SetPropertyValue<bool>("Ersatzmeldung", ref fErsatzmeldung, value); }
        }

        bool fTestdata;
        [Persistent("TestData")]
        public bool Testdata
        {
            get { return fTestdata; }
            set { SetPropertyValue<bool>("Testdata", ref fTestdata, value); }
        }

        /// <summary>
        /// Type is a required int with default 0, while Subtype is nullable, so a row can carry a
        /// type without a subtype.
        /// </summary>
        int fType;
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue<int>("Type", ref fType, value); }
        }

        int? fSubtype;
        public int? Subtype
        {
            get { return fSubtype; }
            set { SetPropertyValue<int?>("Subtype", ref fSubtype, value); }
        }

        /// <summary>
        /// Gemeldet, like Ersatzmeldung and Testdata, is a non-nullable bool, so a new row starts
        /// with false in each.
        /// </summary>
        bool fGemeldet;
        public bool Gemeldet
        {
            get { return fGemeldet; }
            set { SetPropertyValue<bool>("Gemeldet", ref fGemeldet, value); }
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

        /// <summary>
        /// Non-nullable int, stored as 0 when not set.
        /// </summary>
        int fInsurancetype;
        [Persistent("InsuranceType")]
        public int Insurancetype
        {
            get { return fInsurancetype; }
            set { SetPropertyValue<int>("Insurancetype", ref fInsurancetype, value); }
        }

        /// <summary>
        /// Nullable, so rows without this link keep null rather than 0.
        /// </summary>
        int? fFkEmploymentId;
        public int? FkEmploymentId
        {
            get { return fFkEmploymentId; }
            set { SetPropertyValue<int?>("FkEmploymentId", ref fFkEmploymentId, value); }
        }
        /// <summary>
        /// Size(2) fixes the column at two characters; longer values are not trimmed by this class.
        /// </summary>
        string fEntryCanton;
        [Size(2)]
        public string EntryCanton
        {
            get { return fEntryCanton; }
            set { SetPropertyValue<string>("EntryCanton", ref fEntryCanton, value); }
        }

        string fLeaveCanton;
        [Size(2)]
        public string LeaveCanton
        {
            get { return fLeaveCanton; }
            set { SetPropertyValue<string>("LeaveCanton", ref fLeaveCanton, value); }
        }

        /// <summary>
        /// Each entry and leave date is nullable, so a row may describe an entry only, a leave
        /// only, or neither.
        /// </summary>
        DateTime? fEntryValidAsOf;
        public DateTime? EntryValidAsOf
        {
            get { return fEntryValidAsOf; }
            set { SetPropertyValue<DateTime?>("EntryValidAsOf", ref fEntryValidAsOf, value); }
        }

        DateTime? fLeaveValidAsOf;
        public DateTime? LeaveValidAsOf
        {
            get { return fLeaveValidAsOf; }
            set { SetPropertyValue<DateTime?>("LeaveValidAsOf", ref fLeaveValidAsOf, value); }
        }
        /// <summary>
        /// EntryFrom and LeaveFrom are kept apart from the ValidAsOf dates; no code here ties the
        /// two pairs together or orders them.
        /// </summary>
        DateTime? fEntryFrom;
        public DateTime? EntryFrom
        {
            get { return fEntryFrom; }
            set { SetPropertyValue<DateTime?>("EntryFrom", ref fEntryFrom, value); }
        }

        DateTime? fLeaveFrom;
        public DateTime? LeaveFrom
        {
            get { return fLeaveFrom; }
            set { SetPropertyValue<DateTime?>("LeaveFrom", ref fLeaveFrom, value); }
        }
        /// <summary>
        /// Salary and Workload are nullable doubles, so a missing value is null rather than 0.
        /// </summary>
        double? fSalary;
        public double? Salary
        {
            get { return fSalary; }
            set { SetPropertyValue<double?>("Salary", ref fSalary, value); }
        }

        double? fWorkload;
        public double? Workload
        {
            get { return fWorkload; }
            set { SetPropertyValue<double?>("Workload", ref fWorkload, value); }
        }

        /// <summary>
        /// Capped at ten characters in the generated column.
        /// </summary>
        string fLppcode;
        [Persistent("LppCode")]
        [Size(10)]
        public string Lppcode
        {
            get { return fLppcode; }
            set { SetPropertyValue<string>("Lppcode", ref fLppcode, value); }
        }

        /// <summary>
        /// Address is limited to 40 characters, and the place is kept separately as the int in
        /// FK_plzort.
        /// </summary>
        string fAddress;
        [Size(40)]
        public string Address
        {
            get { return fAddress; }
            set { SetPropertyValue<string>("Address", ref fAddress, value); }
        }

        int? fFkPlzort;
        [Persistent("FK_plzort")]
        public int? FkPlzort
        {
            get { return fFkPlzort; }
            set { SetPropertyValue<int?>("FkPlzort", ref fFkPlzort, value); }
        }

        /// <summary>
        /// Nullable date for the whole row, separate from the entry and leave validity dates.
        /// </summary>
        DateTime? fValidAsOf;
        public DateTime? ValidAsOf
        {
            get { return fValidAsOf; }
            set { SetPropertyValue<DateTime?>("ValidAsOf", ref fValidAsOf, value); }
        }

        public sal_ema(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Binds Id to KeySalEma in both directions, so setting Id raises the key's change
        /// notification.
        /// </summary>
        public override int Id { get { return KeySalEma; } set { KeySalEma = value; } }
    }
}
