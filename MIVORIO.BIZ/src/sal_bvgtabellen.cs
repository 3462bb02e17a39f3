/*
 * Persists a table entry that references a sal_firma and a sal_versicherungen, with an optional
 * from/to range, insert audit fields and a deleted flag. It also owns a collection of sal_dynpk
 * objects. Scalar setters use SetPropertyValue. The two reference setters compare by reference,
 * store the value, then call OnChanged themselves so XPO still sees the change.
 */
using System;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_bvgtabellen : Dao.BaseMDO<int>
    {
        public sal_bvgtabellen(DevExpress.Xpo.Session session) : base(session) { }

        public sal_bvgtabellen() : base(DevExpress.Xpo.Session.DefaultSession) { }

        /// <summary>
        /// Starts as Unassigned.Int rather than zero, so a new object carries that value until a
        /// key is set. Key(false) means XPO never generates the key.
        /// </summary>
        private int fkey_bvg = Unassigned.Int;
        [DevExpress.Xpo.Key(false)]
        public int key_bvg { get { return fkey_bvg; } set { SetPropertyValue("key_bvg", ref fkey_bvg, value); } }

        /// <summary>
        /// The getter reads the field directly, while the setter goes through key_bvg so change
        /// tracking runs.
        /// </summary>
        public override int Id { get { return fkey_bvg; } set { key_bvg = value; } }

        /// <summary>
        /// XPO pairs this collection with the reference on sal_dynpk that uses the same association
        /// name. Both sides must keep the name identical, or the link is lost.
        /// </summary>
        [DevExpress.Xpo.Association(@"sal_bvgtabellen-sal_dynpk")]
        public DevExpress.Xpo.XPCollection<sal_dynpk> sal_dynpk
        {
            get { return GetCollection<sal_dynpk>("sal_dynpk"); }
        }


        private sal_firma ffk_firma;
        public sal_firma fk_firma
        {
            get { return ffk_firma; }
            set
            {
                // Returning early when the same reference is assigned avoids a change
                // notification, and so the object is not marked modified for an update on save.
                sal_firma oldvalue = ffk_firma;
                if (oldvalue == value)
                    return;
                ffk_firma = value;
                OnChanged("fk_firma", oldvalue, value);
            }
        }
        private string fbezeichnung;
        public string bezeichnung
        {
            get { return fbezeichnung.SecureTrim(); }
            set { SetPropertyValue("bezeichnung", ref fbezeichnung, value); }
        }

        private sal_versicherungen ffk_versicherung;
        public sal_versicherungen fk_versicherung
        {
            get { return ffk_versicherung; }
            set
            {
                sal_versicherungen oldvalue = ffk_versicherung;
                if (oldvalue == value)
                    return;
                ffk_versicherung = value;
                OnChanged("fk_versicherung", oldvalue, value);
            }
        }
        /// <summary>
        /// Both bounds are nullable, so an entry may be left open at either end.
        /// </summary>
        private Nullable<DateTime> ffromdate;
        public Nullable<DateTime> fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue("fromdate", ref ffromdate, value); }
        }

        private Nullable<DateTime> ftodate;
        public Nullable<DateTime> todate
        {
            get { return ftodate; }
            set { SetPropertyValue("todate", ref ftodate, value); }
        }

        private DateTime finsertdate;
        public DateTime insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue("insertdate", ref finsertdate, value); }
        }
        private string finsertuser;
        public string insertuser
        {
            get { return finsertuser.SecureTrim(); }
            set { SetPropertyValue("insertuser", ref finsertuser, value); }
        }

        private string finsertmachine;
        public string insertmachine
        {
            get { return finsertmachine.SecureTrim(); }
            set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
        }

        private bool _deleted;
        public bool deleted
        {
            get { return _deleted; }
            set { SetPropertyValue("deleted", ref _deleted, value); }
        }
    }
}
