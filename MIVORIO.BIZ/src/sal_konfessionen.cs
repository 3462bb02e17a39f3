/*
 * Persists one religion lookup record with four text columns, a short code and two integer
 * columns, keyed by a number that the caller assigns. Every text getter returns the stored value
 * passed through SecureTrim, so readers get the trimmed form while the field keeps what was
 * assigned. The export copy reads bezeichnung0 of the linked record for an employee's Konfession.
 */
using System;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;
using StructureMap;
using DevExpress.Data.Filtering;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_konfessionen : XPLiteObject
    {
        private int fkey_konfession;
        /// <summary>
        /// Plain [Key] does not generate values, so a new record needs key_konfession set before
        /// saving.
        /// </summary>
        [Key]
        public int key_konfession
        {
            get { return fkey_konfession; }
            // The name passed to SetPropertyValue must match the property name, or XPO change
            // notifications and saving miss the change.
            set { SetPropertyValue("key_konfession", ref fkey_konfession, value); }
        }

        private String fbezeichnung0;
        /// <summary>
        /// bezeichnung0 through bezeichnung3 are parallel text columns of the same record, each
        /// trimmed on read.
        /// </summary>
        public String bezeichnung0
        {
            get { return fbezeichnung0.SecureTrim(); }
            set { SetPropertyValue("bezeichnung0", ref fbezeichnung0, value); }
        }

        private String fbezeichnung1;
        public String bezeichnung1
        {
            get { return fbezeichnung1.SecureTrim(); }
            set { SetPropertyValue("bezeichnung1", ref fbezeichnung1, value); }
        }

        private String fbezeichnung2;
        public String bezeichnung2
        {
            get { return fbezeichnung2.SecureTrim(); }
            set { SetPropertyValue("bezeichnung2", ref fbezeichnung2, value); }
        }

        private String fbezeichnung3;
        public String bezeichnung3
        {
            get { return fbezeichnung3.SecureTrim(); }
            set { SetPropertyValue("bezeichnung3", ref fbezeichnung3, value); }
        }

        private Int32 fstaatsreligion;
        public Int32 staatsreligion
        {
            get { return fstaatsreligion; }
            set { SetPropertyValue("staatsreligion", ref fstaatsreligion, value); }
        }

        private String fkuerzel;
        public String kuerzel
        {
            get { return fkuerzel.SecureTrim(); }
            set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
        }

        private Int32 floeschbar;
        public Int32 loeschbar
        {
            get { return floeschbar; }
            set { SetPropertyValue("loeschbar", ref floeschbar, value); }
        }

        /// <summary>
        /// Both constructors tie the object to a session; the parameterless one uses
        /// Session.DefaultSession.
        /// </summary>
        public sal_konfessionen(Session session) : base(session) { }
        public sal_konfessionen() : base(Session.DefaultSession) { }
        /// <summary>
        /// Only calls the base, so no defaults are set when a new record is created.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
