/*
 * Maps one payout instruction row to an XPO persistent object identified by the non-generated
 * composite MitarbeiterauszahlungKey, so the key must be set before saving. It holds a priority,
 * payout settings, target account and bank, fixed and plain amounts, validity dates, recipient
 * name and address, a QR reference and audit fields. Every setter goes through SetPropertyValue
 * for change tracking, while the HouseNr and Strasse getters pass the stored value through
 * SecureTrim on read. The company account is kept as two plain nullable ints rather than a
 * reference, so XPO neither loads nor checks it.
 */
using System;
using DevExpress.Xpo;
using MIVORIO.BIZ;
using Commons;
using Payroll.DataAccess;
namespace MIVORIO.BIZ
{
    public class sal_mitarbeiterauszahlung : XPLiteObject
    {
        [Key(false), Persistent]
        public MitarbeiterauszahlungKey key;
        /// <summary>
        /// prioritaet is a non-nullable int, so a new object starts at 0 until set; this class
        /// gives the number no meaning beyond storing it.
        /// </summary>
        int fprioritaet;
        public int prioritaet
        {
            get { return fprioritaet; }
            set
            {
                SetPropertyValue<int>("prioritaet", ref fprioritaet, value);
            } 
        }// int, Not Null
         /// <summary>
         /// Unlike sal_firmakonto.auszahlungstyp this one is nullable: copying an account's value
         /// here always fits, but copying back needs a rule for null.
         /// </summary>
         Nullable<int> fauszahlungstyp;
        public Nullable<int> auszahlungstyp
        {
            get { return fauszahlungstyp; }
            set { SetPropertyValue<Nullable<int>>("auszahlungstyp", ref  fauszahlungstyp, value); } 
        }  // int, Null
        Nullable<int> fdta_art;
        public Nullable<int> dta_art
        {
            get { return fdta_art; }
            set { SetPropertyValue<Nullable<int>>("dta_art", ref fdta_art, value); }
        }  // int, Null
        [Size(50)]
        string fkontonr;
        public string kontonr
        {
            get { return fkontonr; }
            set { SetPropertyValue<string>("kontonr", ref fkontonr, value); }
        }  // varchar(50), Null
        /// <summary>
        /// References the same sal_bankenstamm type as sal_firmakonto.fk_clearing, under a
        /// different property and column name.
        /// </summary>
        sal_bankenstamm ffk_clearingnr;
        public sal_bankenstamm fk_clearingnr
        {
            get { return ffk_clearingnr; }
            set { SetPropertyValue<sal_bankenstamm>("fk_clearingnr", ref ffk_clearingnr, value); } 
        }  // int, Null
        /// <summary>
        /// Amounts are doubles and no setter rounds them, so a value such as 0.1 + 0.2 is stored as
        /// a binary approximation.
        /// </summary>
        Nullable<double> ffixbetrag;
        public Nullable<double> fixbetrag
        {
            get { return ffixbetrag; }
            set { SetPropertyValue<Nullable<double>>("fixbetrag", ref ffixbetrag, value); }
        }  // float, Null
        /// <summary>
        /// Stored as plain ints, not an object reference, so nothing here ensures the number points
        /// to an existing account, and either int can be set without the other.
        /// </summary>
        Nullable<int> ffk_firmakontonr;
        public Nullable<int> fk_firmakontonr
        {
            get { return ffk_firmakontonr; }
            set { SetPropertyValue<Nullable<int>>("fk_firmakontonr", ref ffk_firmakontonr, value); }
        }  // int, Null
        Nullable<int> ffk_firmakontonrfirma;
        public Nullable<int> fk_firmakontonrfirma
        {
            get { return ffk_firmakontonrfirma; }
            set { SetPropertyValue<Nullable<int>>("fk_firmakontonrfirma", ref ffk_firmakontonrfirma, value); }
        }  // int, Null
        /// <summary>
        /// vondatum and bisdatum form one date range and fromdate and todate another; no code here
        /// relates or validates them.
        /// </summary>
        Nullable<DateTime> fvondatum;
        public Nullable<DateTime> vondatum
        {
            get { return fvondatum; }
            set { SetPropertyValue<Nullable<DateTime>>("vondatum", ref fvondatum, value); }
        }  // datetime, Null
        Nullable<DateTime> fbisdatum;
        public Nullable<DateTime> bisdatum
        {
            get { return fbisdatum; }
            set { SetPropertyValue<Nullable<DateTime>>("bisdatum", ref fbisdatum, value); }
        }  // datetime, Null
        sal_anreden fFK_Anrede;
        public sal_anreden FK_Anrede
        {
            get { return fFK_Anrede; }
            set { SetPropertyValue<sal_anreden>("FK_Anrede", ref fFK_Anrede, value); } 
        }  // int, Null
        [Size(50)]
        string fName;
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }  // varchar(50), Null
        [Size(50)]
        string fZusatz;
        public string Zusatz
        {
            get { return fZusatz; }
            set { SetPropertyValue<string>("Zusatz", ref fZusatz, value); }
        }  // varchar(50), Null
        [Size(10)]
        string _houseNr;
        public string HouseNr
        {
            // The getter returns SecureTrim of the raw field while the setter stores the value
            // unchanged, so reading back after a write can differ from what was written, and
            // SetPropertyValue compares new values against the raw field.
            get { return _houseNr.SecureTrim(); }
            set { SetPropertyValue<string>("HouseNr", ref _houseNr, value); }
        }  // varchar(10), Null
        [Size(50)]
        string fStrasse;
        public string Strasse
        {
            // Same read-time SecureTrim as HouseNr; the stored street keeps whatever was set.
            get { return fStrasse.SecureTrim(); }
            set { SetPropertyValue<string>("Strasse", ref fStrasse, value); }
        }   // varchar(50), Null
        [Size(100)]
        string fDTAText;
        public string DTAText
        {
            get { return fDTAText; }
            set { SetPropertyValue<string>("DTAText", ref fDTAText, value); }
        }  // varchar(100), Null
        sal_ortschaften fFK_PlzOrtNr;
        public sal_ortschaften FK_PlzOrtNr
        {
            get { return fFK_PlzOrtNr; }
            set { SetPropertyValue<sal_ortschaften>("FK_PlzOrtNr", ref fFK_PlzOrtNr, value); } 
        }  // int, Null
        Nullable<int> fBeguenstigter;
        public Nullable<int> Beguenstigter
        {
            get { return fBeguenstigter; }
            set { SetPropertyValue<Nullable<int>>("Beguenstigter", ref fBeguenstigter, value); }
        }  // int, Null
        Nullable<int> fauszahlungsart;
        public Nullable<int> auszahlungsart
        {
            get { return fauszahlungsart; }
            set { SetPropertyValue<Nullable<int>>("auszahlungsart", ref fauszahlungsart, value); } 
        }  // int, Null
        Nullable<int> fGutschriftsanzeige;
        public Nullable<int> Gutschriftsanzeige
        {
            get { return fGutschriftsanzeige; }
            set { SetPropertyValue<Nullable<int>>("Gutschriftsanzeige", ref fGutschriftsanzeige, value); } 
        }  // int, Null
        Nullable<double> fbetrag;
        public Nullable<double> betrag
        {
            get { return fbetrag; }
            set { SetPropertyValue<Nullable<double>>("betrag", ref fbetrag, value); } 
        }  // float, Null
        /// <summary>
        /// Iban is held as a nullable int, not as text.
        /// </summary>
        Nullable<int> fIban;
        public Nullable<int> Iban
        {
            get { return fIban; }
            set { SetPropertyValue<Nullable<int>>("Iban", ref fIban, value); } 
        }  // int, Null
        /// <summary>
        /// No Size attribute, so this column uses XPO's default string length rather than an
        /// explicit one.
        /// </summary>
        string fqrreferencenr;
        /// <summary>
        /// The QR reference that payouts to this account carry.
        /// </summary>
        public string qrreferencenr
        {
            get { return fqrreferencenr; }
            set { SetPropertyValue<string>("qrreferencenr", ref fqrreferencenr, value); }
        }
        [Size(10)]
        string fzielnation;
        public string zielnation
        {
            get { return fzielnation; }
            set { SetPropertyValue<string>("zielnation", ref fzielnation, value); } 
        }  // varchar(10), Null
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
        /// The audit fields start null and this class never sets them.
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
        /// <summary>
        /// The session constructor binds the object to the given session; the parameterless one
        /// falls back to Session.DefaultSession.
        /// </summary>
        public sal_mitarbeiterauszahlung(Session session) : base(session) { }
        public sal_mitarbeiterauszahlung() : base(Session.DefaultSession) { }
        /// <summary>
        /// AfterConstruction runs only for newly created objects, not for loaded ones, and here
        /// adds nothing to the base behavior.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction();
        }
    }
}
