/*
 * Maps a company account row to an XPO persistent object whose identity is the composite
 * FirmakontoKey, made of an account id plus the owning sal_firma. Each property writes through
 * SetPropertyValue so the session sees the change, and bank and currency are object references
 * that XPO resolves. Because the key is not generated, a caller must fill key before the object is
 * saved.
 */
using System;
using DevExpress.Xpo;
using Commons;

using Payroll.DataAccess;
namespace MIVORIO.BIZ
{
    public struct FirmakontoKey
    {
        [Persistent("kontoid")]
        public int kontoid;
        [Persistent("fk_firma")]
        public sal_firma fk_firma;

        public FirmakontoKey(int key, sal_firma firma)
        {
            kontoid = key;
            this.fk_firma = firma;
        }
    }

    public class sal_firmakonto : XPLiteObject
    {
        /// <summary>
        /// Key(false) turns off automatic key generation, so a new object left with a default key
        /// would carry kontoid 0 and a null company.
        /// </summary>
        [Key(false), Persistent]
        public FirmakontoKey key;

        int fauszahlungstyp;
        public int auszahlungstyp
        {
            get { return fauszahlungstyp; }
            set
            {
                // SetPropertyValue assigns the field and raises the change notification XPO uses
                // to mark the object modified; writing the field directly would bypass that.
                SetPropertyValue<int>("auszahlungstyp", ref fauszahlungstyp, value);
            }
        }  // int, Not Null
        [Size(50)]
        string fkontonr;
        public string kontonr
        {
            get { return fkontonr; }
            set { SetPropertyValue<string>("kontonr", ref fkontonr, value); }
        }  // varchar(50), Null
        int? ffk_fibu;
        public int? fk_fibu
        {
            get { return ffk_fibu; }
            set { SetPropertyValue<int?>("fk_fibu", ref ffk_fibu, value); }
        }  // int Null
        
        sal_bankenstamm ffk_clearing;
        public sal_bankenstamm fk_clearing
        {
            get { return ffk_clearing; }
            set { SetPropertyValue<sal_bankenstamm>("fk_clearing", ref ffk_clearing, value); }
        }  // int
        sal_waehrungen ffk_waehrung;
        public sal_waehrungen fk_waehrung
        {
            get { return ffk_waehrung; }
            set { SetPropertyValue<sal_waehrungen>("fk_waehrung", ref ffk_waehrung, value); }
        }  // int
        int fsortorder;
        public int sortorder
        {
            get { return fsortorder; }
            set
            {
                SetPropertyValue<int>("sortorder", ref fsortorder, value);
            }
        }  // int, Not Null
        public override string ToString()
        {
            // When fk_clearing is null the ?. chain yields null, which string.Format prints as
            // empty; for kontoid 7 with no bank this reads sal_firmakonto[key: 7, swift:,
            // kontoNr:...].
            return string.Format("sal_firmakonto[key: {0}, swift:{1}, kontoNr:{2}]", key.kontoid, fk_clearing?.Swift.SecureTrim(), (kontonr).SecureTrim());
        }
        /// <summary>
        /// Nothing in this class compares fromdate with todate or requires either of them.
        /// </summary>
        Nullable<DateTime> ffromdate;
        public Nullable<DateTime> fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue<Nullable<DateTime>>("fromdate", ref ffromdate, value); }
        }  // datetime, Null
        Nullable<DateTime> ftodate;
        public Nullable<DateTime> todate
        {
            get { return ftodate; }
            set { SetPropertyValue<Nullable<DateTime>>("todate", ref ftodate, value); }
        }  // datetime, Null
        /// <summary>
        /// The audit fields start null and this class never fills them, so whoever creates the row
        /// must set them.
        /// </summary>
        Nullable<DateTime> finsertdate;
        public Nullable<DateTime> insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue<Nullable<DateTime>>("insertdate", ref finsertdate, value); }
        }  // datetime, Null
        string finsertuser;
        public string insertuser
        {
            get { return finsertuser; }
            set { SetPropertyValue<string>("insertuser", ref finsertuser, value); }
        }  // varchar, Null
        string finsertmachine;
        public string insertmachine
        {
            get { return finsertmachine; }
            set { SetPropertyValue<string>("insertmachine", ref finsertmachine, value); }
        }  // varchar, Null
        public sal_firmakonto(Session session) : base(session) { }
        public sal_firmakonto() : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
