/*
 * Maps one row of Stellen data onto an XPO XPLiteObject. Each property reads a private field and
 * writes through SetPropertyValue, which stores the value and raises a change notice for the
 * object's Session only when the value differs. A row belongs to a firm through the FK_Firma
 * reference. It carries four designation texts, a short code, a from/to validity range and insert
 * audit values. The class neither validates nor fills any value, so callers must set the key,
 * dates and audit fields before saving.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
	public class sal_Stellen : XPLiteObject, I18nBezeichnung
    {
        int fKey_Stelle;
        /// <summary>
        /// [Key] without AutoGenerate means XPO writes whatever integer was assigned, so a new
        /// object left at the default 0 is inserted with key 0.
        /// </summary>
        [Key]
        public int Key_Stelle
        {
            get { return fKey_Stelle; }
            set { SetPropertyValue<int>("Key_Stelle", ref fKey_Stelle, value); }
        }

        /// <summary>
        /// Stored as an ordinary column that nothing in this class reads; XPLiteObject has no
        /// deferred deletion, so deleting the object through its Session removes the row whatever
        /// this flag holds.
        /// </summary>
        bool _deleted;
        public bool deleted
        {
            get { return _deleted; }
            set { SetPropertyValue<bool>("deleted", ref _deleted, value); }
        }

        sal_firma fFK_Firma;
        public sal_firma FK_Firma
        {
            get { return fFK_Firma; }
            set { SetPropertyValue<sal_firma>("FK_Firma", ref fFK_Firma, value); }
        }

        string fBezeichnung0;
        /// <summary>
        /// Size(-1) asks XPO for an unlimited-length text column, and Persistent maps the property
        /// to the lower-case column bezeichnung0; Bezeichnung1 to Bezeichnung3 repeat the same
        /// mapping.
        /// </summary>
        [Size(-1), Persistent("bezeichnung0")]
        public string Bezeichnung0
        {
            get { return fBezeichnung0; }
            set { SetPropertyValue<string>("Bezeichnung0", ref fBezeichnung0, value); }
        }

        string fBezeichnung1;
        [Size(-1), Persistent("bezeichnung1")]
        public string Bezeichnung1
        {
            get { return fBezeichnung1; }
            set { SetPropertyValue<string>("Bezeichnung1", ref fBezeichnung1, value); }
        }

        string fBezeichnung2;
        [Size(-1), Persistent("bezeichnung2")]
        public string Bezeichnung2
        {
            get { return fBezeichnung2; }
            set { SetPropertyValue<string>("Bezeichnung2", ref fBezeichnung2, value); }
        }

        string fBezeichnung3;
        [Size(-1), Persistent("bezeichnung3")]
        public string Bezeichnung3
        {
            get { return fBezeichnung3; }
            set { SetPropertyValue<string>("Bezeichnung3", ref fBezeichnung3, value); }
        }

        string fkuerzel;
        public string kuerzel
        {
            // The getter passes the field through SecureTrim while the setter stores the raw
            // value, so SetPropertyValue compares against the untrimmed field; assigning the same
            // text with different padding still counts as a change.
            get { return fkuerzel.SecureTrim(); }
            set { SetPropertyValue<string>("kuerzel", ref fkuerzel, value); }
        }

        /// <summary>
        /// DateTime is not nullable here, so an unassigned date is DateTime.MinValue in memory
        /// rather than null.
        /// </summary>
        DateTime ffromdate;
        public DateTime fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue<DateTime>("fromdate", ref ffromdate, value); }
        }

        DateTime ftodate;
        public DateTime todate
        {
            get { return ftodate; }
            set { SetPropertyValue<DateTime>("todate", ref ftodate, value); }
        }

        DateTime finsertdate;
        public DateTime insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue<DateTime>("insertdate", ref finsertdate, value); }
        }

        string finsertuser;
        public string insertuser
        {
            get { return finsertuser.SecureTrim(); }
            set { SetPropertyValue<string>("insertuser", ref finsertuser, value); }
        }

        string finsertmachine;
        public string insertmachine
        {
            get { return finsertmachine.SecureTrim(); }
            set { SetPropertyValue<string>("insertmachine", ref finsertmachine, value); }
        }

        /// <summary>
        /// The Session overload ties the object to the caller's session; the parameterless one
        /// falls back to XPO's shared Session.DefaultSession, so objects made that way are loaded
        /// and saved through that global session.
        /// </summary>
        public sal_Stellen(Session session) : base(session) { }
        public sal_Stellen()
            : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
     
}
