/*
 * Persists one address-type lookup record with four text columns and a short code, keyed by a
 * number that the caller assigns. It implements I18nBezeichnungLowerCase through its lowercase
 * bezeichnung0 to bezeichnung3 properties. Unlike the religion lookup, the getters return stored
 * text unchanged, so any padding from the database reaches the reader.
 */
using System;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;
using StructureMap;
using DevExpress.Data.Filtering;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
    public class sal_adresstypen : XPLiteObject,I18nBezeichnungLowerCase
    {
        private int fkey_adresstyp;
        /// <summary>
        /// Plain [Key] does not generate values, so key_adresstyp must be assigned before a new
        /// record is saved.
        /// </summary>
        [Key]
        public int key_adresstyp
        {
            get { return fkey_adresstyp; }
            set { SetPropertyValue("key_adresstyp", ref fkey_adresstyp, value); }
        }

        private String fbezeichnung0;
        /// <summary>
        /// Returned as stored, without trimming.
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

        private String fkuerzel;
        public String kuerzel
        {
            get { return fkuerzel; }
            set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
        }

        /// <summary>
        /// Both constructors tie the object to a session; the parameterless one uses
        /// Session.DefaultSession.
        /// </summary>
        public sal_adresstypen(Session session) : base(session) { }
        public sal_adresstypen() : base(Session.DefaultSession) { }
        /// <summary>
        /// Only calls the base, so no defaults are set on creation.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
