/*
 * Maps a firm-owned row onto an XPLiteObject with a key, four designation columns, a short code, a
 * from/to validity range, insert audit values and an inaktiv flag. It follows the same layout as
 * sal_Stellen, but carries inaktiv where sal_Stellen has deleted. Reads go straight to the fields;
 * only kuerzel and the insert user and machine pass through SecureTrim.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
    public class sal_funktionen : XPLiteObject, I18nBezeichnung
    {
        int fKey_Funktion;
        /// <summary>
        /// [Key] without AutoGenerate: XPO inserts whatever integer was assigned.
        /// </summary>
        [Key]
        public int Key_Funktion
        {
            get { return fKey_Funktion; }
            set { SetPropertyValue<int>("Key_Funktion", ref fKey_Funktion, value); }
        }

        /// <summary>
        /// A plain reference rather than an association, so sal_firma gets no collection of these
        /// rows from this side.
        /// </summary>
        sal_firma fFK_Firma;
        public sal_firma FK_Firma
        {
            get { return fFK_Firma; }
            set { SetPropertyValue<sal_firma>("FK_Firma", ref fFK_Firma, value); }
        }

        string fBezeichnung0;
        /// <summary>
        /// Size(-1) requests unlimited text length, and Persistent maps the property to column
        /// bezeichnung0; the next three properties repeat the pattern. Their getters return the
        /// fields untrimmed.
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
            // Trimmed on read only; the setter keeps the raw text, so the stored value may still
            // carry padding.
            get { return fkuerzel.SecureTrim(); }
            set { SetPropertyValue<string>("kuerzel", ref fkuerzel, value); }
        }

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
        /// A stored flag with no logic in this class; it is false for a new object until a caller
        /// sets it.
        /// </summary>
        bool finaktiv;
        public bool inaktiv
        {
            get { return finaktiv; }
            set { SetPropertyValue<bool>("inaktiv", ref finaktiv, value); }
        }

        /// <summary>
        /// The Session overload uses the caller's session; the parameterless one binds to
        /// Session.DefaultSession.
        /// </summary>
        public sal_funktionen(Session session) : base(session) { }
        public sal_funktionen()
            : base(Session.DefaultSession) { }
        /// <summary>
        /// XPO calls AfterConstruction only for objects created in code, not for rows loaded from
        /// the database; here it runs the base logic.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            if (IsLoading) return;
        }
    }
}
