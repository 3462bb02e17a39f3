/*
 * Maps a firm-owned row onto an XPLiteObject. The row pairs a field name (feld) with a designation
 * and a formula text, valid between fromdate and todate, plus insert audit values. Every getter
 * returns its field unchanged, with no trimming. The class does not parse or check formel; it only
 * stores the text.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;

namespace MIVORIO.BIZ
{
    public class sal_lohnausweis : XPLiteObject
    {
        int fkey_lohnausweis;
        /// <summary>
        /// [Key] without AutoGenerate, so the key must be assigned before the first save.
        /// </summary>
        [Key]
        public int key_lohnausweis
        {
            get { return fkey_lohnausweis; }
            set { SetPropertyValue<int>("key_lohnausweis", ref fkey_lohnausweis, value); }
        }

        sal_firma ffk_firma;
        public sal_firma fk_firma
        {
            get { return ffk_firma; }
            set { SetPropertyValue<sal_firma>("fk_firma", ref ffk_firma, value); }
        }

        string ffeld;
        public string feld
        {
            get { return ffeld; }
            set { SetPropertyValue<string>("feld", ref ffeld, value); }
        }

        string fbezeichnung;
        public string bezeichnung
        {
            get { return fbezeichnung; }
            set { SetPropertyValue<string>("bezeichnung", ref fbezeichnung, value); }
        }

        /// <summary>
        /// Has no Size attribute, so XPO maps it with its default string size of 100 characters
        /// when it creates the column; longer formulas need a larger size.
        /// </summary>
        string fformel;
        public string formel
        {
            get { return fformel; }
            set { SetPropertyValue<string>("formel", ref fformel, value); }
        }

        /// <summary>
        /// Non-nullable, so an unset validity bound reads as DateTime.MinValue.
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
        public sal_lohnausweis(Session session) : base(session) { }
        public sal_lohnausweis()
            : base(Session.DefaultSession) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

    }

}
