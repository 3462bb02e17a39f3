/*
 * Persists a place record with plz, gemeinde, ort, kt and land texts, a from/to date range,
 * deleted and manual flags, a change timestamp and insert audit fields. It derives from
 * XPLiteObject, so deleting removes the row and no locking column is added. Every text getter
 * passes the stored value through SecureTrim. Every setter uses SetPropertyValue, so XPO records
 * the change.
 */
using System;
using Commons;
namespace MIVORIO.BIZ
{
    public class sal_ortschaften : DevExpress.Xpo.XPLiteObject
    {
        private int fkey_plzortnr;
        private string fplz;
        private System.Nullable<System.Int32> _zusatzZiffer;
        private string fgemeinde;
        private string fort;
        private System.DateTime ffromdate;
        private System.DateTime ftodate;
        private string fkt;
        private string fland;
        private System.Nullable<System.Boolean> _deleted;
        private System.Nullable<System.Boolean> _manuell;
        private System.DateTime _update;
        private System.DateTime finsertdate;
        private string finsertuser;
        private string finsertmachine;
        private int fGDENr;
        private System.Nullable<System.Int32> ffk_kanton;

        /// <summary>
        /// The key is not generated: callers assign it before saving (PLZOrt.GetUniqueKey, the
        /// highest key plus one).
        /// </summary>
        [DevExpress.Xpo.Key()]
        public int key_plzortnr
        {
            get { return fkey_plzortnr; }
            set { SetPropertyValue("key_plzortnr", ref fkey_plzortnr, value); }
        }

        
        /// <summary>
        /// Nullable, so a missing value is stored as null, which stays distinct from 0.
        /// </summary>
        public System.Nullable<System.Int32> zusatzZiffer
        {
            get { return _zusatzZiffer; }
            set { SetPropertyValue("zusatzZiffer", ref _zusatzZiffer, value); }
        }
        
        public string plz
        {
            get { return fplz.SecureTrim(); }
            set { SetPropertyValue("plz", ref fplz, value); }
        }
        
        public string gemeinde
        {
            get { return fgemeinde.SecureTrim(); }
            set { SetPropertyValue("gemeinde", ref fgemeinde, value); }
        }
        
        public string ort
        {
            get { return fort.SecureTrim(); }
            set { SetPropertyValue("ort", ref fort, value); }
        }
        
        /// <summary>
        /// fromdate and todate are non-nullable DateTime values. A new object therefore holds
        /// DateTime.MinValue in both until they are assigned, never null.
        /// </summary>
        public System.DateTime fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue("fromdate", ref ffromdate, value); }
        }
        
        public System.DateTime todate
        {
            get { return ftodate; }
            set { SetPropertyValue("todate", ref ftodate, value); }
        }

        public string kt
        {
            get { return fkt.SecureTrim(); }
            set { SetPropertyValue("kt", ref fkt, value); }
        }

        public string land
        {
            get { return fland.SecureTrim(); }
            set { SetPropertyValue("land", ref fland, value); }
        }
        
        /// <summary>
        /// A nullable bool, unlike the plain bool deleted on sal_bvgtabellen. Null, false and true
        /// are three separate stored states.
        /// </summary>
        public System.Nullable<System.Boolean> deleted
        {
            get { return _deleted; }
            set { SetPropertyValue("deleted", ref _deleted, value); }
        }
        
        public System.Nullable<System.Boolean> Manuell
        {
            get { return _manuell; }
            set { SetPropertyValue("Manuell", ref _manuell, value); }
        }
        
        /// <summary>
        /// update, like insertdate, is a non-nullable DateTime and starts at DateTime.MinValue on a
        /// new object. Nothing in this class fills either value on save.
        /// </summary>
        public System.DateTime update
        {
            get { return _update; }
            set { SetPropertyValue("update", ref _update, value); }
        }
        
        public System.DateTime insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue("insertdate", ref finsertdate, value); }
        }
        
        public string insertuser
        {
            get { return finsertuser.SecureTrim(); }
            set { SetPropertyValue("insertuser", ref finsertuser, value); }
        }
        
        public string insertmachine
        {
            get { return finsertmachine.SecureTrim(); }
            set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
        }
        
        /// <summary>
        /// GDENr is a plain int and reads 0 when never set, while fk_kanton is nullable and reads
        /// null. The text kt is stored separately, and no code here keeps it in step with
        /// fk_kanton.
        /// </summary>
        public int GDENr
        {
            get { return fGDENr; }
            set { SetPropertyValue("GDENr", ref fGDENr, value); }
        }
        
        public System.Nullable<System.Int32> fk_kanton
        {
            get { return ffk_kanton; }
            set { SetPropertyValue("fk_kanton", ref ffk_kanton, value); }
        }



        public sal_ortschaften(DevExpress.Xpo.Session session) : base(session) { }

        public sal_ortschaften() : base(DevExpress.Xpo.Session.DefaultSession) { }

        /// <summary>
        /// Runs only for newly created objects, not loaded ones, and for now just calls the base.
        /// Defaults for new rows would be set here.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
