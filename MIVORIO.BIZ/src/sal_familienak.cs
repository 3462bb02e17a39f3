/*
 * Maps a row of sal_familienak onto an XPLiteObject and links it to many sal_dynfak objects
 * through a named XPO association. The other columns are integer flags stored as plain int, an
 * optional sal_versicherungen reference, a from/to validity range and insert audit values. Unlike
 * the neighbouring classes, its string getters return the raw fields with no trimming, so stored
 * padding reaches callers unchanged.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;

namespace MIVORIO.BIZ
{
    public class sal_familienak : XPLiteObject
    {
        int fkey_familienak;
        /// <summary>
        /// [Key] without AutoGenerate: XPO inserts the integer as assigned and never generates one.
        /// </summary>
        [Key]
        public int key_familienak
        {
            get { return fkey_familienak; }
            set { SetPropertyValue<int>("key_familienak", ref fkey_familienak, value); }
        }

        /// <summary>
        /// XPO pairs this collection with a sal_familienak reference on sal_dynfak that carries the
        /// same association name. GetCollection builds the collection on first access. Adding or
        /// removing items updates that reference on the child objects.
        /// </summary>
        [Association("sal_familienak-sal_dynfak")]
        public XPCollection<sal_dynfak> sal_dynfak
        {
            get { return GetCollection<sal_dynfak>("sal_dynfak"); }
        }

        string fbezeichnung;
        public string bezeichnung
        {
            get { return fbezeichnung; }
            set { SetPropertyValue<string>("bezeichnung", ref fbezeichnung, value); }
        }

        /// <summary>
        /// This flag and the qst_ ones below are plain int columns; the class assigns no meaning to
        /// particular numbers and does not restrict them to 0 or 1.
        /// </summary>
        int ftabellenorientiert;
        public int tabellenorientiert
        {
            get { return ftabellenorientiert; }
            set { SetPropertyValue<int>("tabellenorientiert", ref ftabellenorientiert, value); }
        }

        int fprivate_tabelle;
        public int private_tabelle
        {
            get { return fprivate_tabelle; }
            set { SetPropertyValue<int>("private_tabelle", ref fprivate_tabelle, value); }
        }

        int fqst_prozenttabellen;
        public int qst_prozenttabellen
        {
            get { return fqst_prozenttabellen; }
            set { SetPropertyValue<int>("qst_prozenttabellen", ref fqst_prozenttabellen, value); }
        }

        int fqst_frankentabellen;
        public int qst_frankentabellen
        {
            get { return fqst_frankentabellen; }
            set { SetPropertyValue<int>("qst_frankentabellen", ref fqst_frankentabellen, value); }
        }

        int fqst_keinekirchsteuer;
        public int qst_keinekirchsteuer
        {
            get { return fqst_keinekirchsteuer; }
            set { SetPropertyValue<int>("qst_keinekirchsteuer", ref fqst_keinekirchsteuer, value); }
        }

        int fqst_nurkirchsteuer;
        public int qst_nurkirchsteuer
        {
            get { return fqst_nurkirchsteuer; }
            set { SetPropertyValue<int>("qst_nurkirchsteuer", ref fqst_nurkirchsteuer, value); }
        }

        int fqst_berechnungstur;
        public int qst_berechnungstur
        {
            get { return fqst_berechnungstur; }
            set { SetPropertyValue<int>("qst_berechnungstur", ref fqst_berechnungstur, value); }
        }

        /// <summary>
        /// A plain reference that may stay null; XPO stores it as the key of the referenced
        /// sal_versicherungen row.
        /// </summary>
        sal_versicherungen ffk_versicherung;
        public sal_versicherungen fk_versicherung
        {
            get { return ffk_versicherung; }
            set { SetPropertyValue<sal_versicherungen>("fk_versicherung", ref ffk_versicherung, value); }
        }

        /// <summary>
        /// Non-nullable dates, so an unset range reads as DateTime.MinValue rather than null.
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

        /// <summary>
        /// Returned without SecureTrim, unlike the same audit fields in sal_Stellen and
        /// sal_funktionen.
        /// </summary>
        string finsertuser;
        public string insertuser
        {
            get { return finsertuser; }
            set { SetPropertyValue<string>("insertuser", ref finsertuser, value); }
        }

        string finsertmachine;
        public string insertmachine
        {
            get { return finsertmachine; }
            set { SetPropertyValue<string>("insertmachine", ref finsertmachine, value); }
        }

        /// <summary>
        /// The Session overload uses the caller's session; the parameterless one binds to
        /// Session.DefaultSession.
        /// </summary>
        public sal_familienak(Session session) : base(session) { }
        public sal_familienak()
            : base(Session.DefaultSession) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

    }

}
