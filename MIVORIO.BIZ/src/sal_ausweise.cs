/*
 * Persists one ID-permit lookup record with four text columns, a short code and two integer
 * columns, keyed by a number that the caller assigns. It implements I18nBezeichnungLowerCase
 * through its lowercase bezeichnung0 to bezeichnung3 properties. All getters return the stored
 * values unchanged, without trimming. Every setter passes its own property name to
 * SetPropertyValue so XPO records the change.
 */
using System;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;
using StructureMap;
using DevExpress.Data.Filtering;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
    public class sal_ausweise : XPLiteObject,I18nBezeichnungLowerCase
    {
        private int fkey_ausweis;
        /// <summary>
        /// Plain [Key] does not generate values, so key_ausweis must be assigned before a new
        /// record is saved.
        /// </summary>
        [Key]
        public int key_ausweis
        {
            get { return fkey_ausweis; }
            set { SetPropertyValue("key_ausweis", ref fkey_ausweis, value); }
        }

        private String fbezeichnung0;
        /// <summary>
        /// bezeichnung0 through bezeichnung3 are parallel text columns of the same record, returned
        /// as stored.
        /// </summary>
        public String bezeichnung0
        {
            get { return fbezeichnung0; }
            set { SetPropertyValue("bezeichnung0", ref fbezeichnung0, value); }
        }

        private String fbezeichnung1;
        public String bezeichnung1
        {
            get { return fbezeichnung1; }
            set { SetPropertyValue("bezeichnung1", ref fbezeichnung1, value); }
        }

        private String fbezeichnung2;
        public String bezeichnung2
        {
            get { return fbezeichnung2; }
            set { SetPropertyValue("bezeichnung2", ref fbezeichnung2, value); }
        }

        private String fbezeichnung3;
        public String bezeichnung3
        {
            get { return fbezeichnung3; }
            set { SetPropertyValue("bezeichnung3", ref fbezeichnung3, value); }
        }

        private Int32 fisqstpflichtig;
        /// <summary>
        /// Stored as an integer column, not a bool, so any number the database holds is passed
        /// through unchanged.
        /// </summary>
        public Int32 isqstpflichtig
        {
            get { return fisqstpflichtig; }
            set { SetPropertyValue("isqstpflichtig", ref fisqstpflichtig, value); }
        }

        private String fkuerzel;
        public String kuerzel
        {
            get { return fkuerzel; }
            set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
        }

        private Int32 floeschbar;
        /// <summary>
        /// Also an integer column, returned as stored.
        /// </summary>
        public Int32 loeschbar
        {
            get { return floeschbar; }
            set { SetPropertyValue("loeschbar", ref floeschbar, value); }
        }

        /// <summary>
        /// Both constructors tie the object to a session; the parameterless one uses
        /// Session.DefaultSession.
        /// </summary>
        public sal_ausweise(Session session) : base(session) { }
        public sal_ausweise() : base(Session.DefaultSession) { }
        /// <summary>
        /// Only calls the base, so no defaults are set on creation.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
