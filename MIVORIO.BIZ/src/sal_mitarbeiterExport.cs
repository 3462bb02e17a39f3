/*
 * Defines the flat row that the personnel export writes, one per employee. It holds text already
 * resolved from lookups instead of foreign keys, so the table can be listed or filtered directly.
 * Each setter passes its own property name to SetPropertyValue so XPO tracks the change for
 * saving. Most string getters return the value passed through SecureTrim, while the field keeps
 * what was assigned. makey_org links a row back to its employee, and Check carries the tick that
 * the selection for the old-age insurance report reads.
 */
using System;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using Commons;

namespace MIVORIO.BIZ
{
    public class sal_mitarbeiterExport : XPLiteObject
    {
        private Guid fkey_mitarbeiter;
        /// <summary>
        /// KeyAttribute(true) lets XPO generate a new Guid for every saved row. That is why each
        /// export run starts by deleting the old rows rather than updating them.
        /// </summary>
        [KeyAttribute(true)]
        public Guid key_mitarbeiter
        {
            get { return fkey_mitarbeiter; }
            set { SetPropertyValue("key_mitarbeiter", ref fkey_mitarbeiter, value); }
        }

        private String fPersNr;
        /// <summary>
        /// Every text column of the row uses varchar(MAX), so long values are stored without length
        /// checks.
        /// </summary>
        [DbType("varchar(MAX)")]
        public String PersNr
        {
            // Trimmed on read; the stored field keeps the assigned value.
            get { return fPersNr.SecureTrim(); }
            set { SetPropertyValue("PersNr", ref fPersNr, value); }
        }

        private String fAnrede;
        [DbType("varchar(MAX)")]
        public String Anrede
        {
            get { return fAnrede.SecureTrim(); }
            set { SetPropertyValue("Anrede", ref fAnrede, value); }
        }

        private String fTitel;
        [DbType("varchar(MAX)")]
        public String Titel
        {
            get { return fTitel.SecureTrim(); }
            set { SetPropertyValue("Titel", ref fTitel, value); }
        }

        private String fName;
        [DbType("varchar(MAX)")]
        public String Name
        {
            get { return fName.SecureTrim(); }
            set { SetPropertyValue("Name", ref fName, value); }
        }

        private String fVorname;
        [DbType("varchar(MAX)")]
        public String Vorname
        {
            get { return fVorname.SecureTrim(); }
            set { SetPropertyValue("Vorname", ref fVorname, value); }
        }

        private String fKuerzel;
        [DbType("varchar(MAX)")]
        public String Kuerzel
        {
            get { return fKuerzel.SecureTrim(); }
            set { SetPropertyValue("Kuerzel", ref fKuerzel, value); }
        }

        /// <summary>
        /// Not nullable, so the export copy writes today's date when the employee has no birth
        /// date.
        /// </summary>
        private DateTime fGebDatum;
        public DateTime GebDatum
        {
            get { return fGebDatum; }
            set { SetPropertyValue("GebDatum", ref fGebDatum, value); }
        }

        /// <summary>
        /// Filled by the export copy from the same employee value as SVNr.
        /// </summary>
        private String fAHVNr;
        [DbType("varchar(MAX)")]
        public String AHVNr
        {
            get { return fAHVNr.SecureTrim(); }
            set { SetPropertyValue("AHVNr", ref fAHVNr, value); }
        }

        private String fStrasse;
        [DbType("varchar(MAX)")]
        public String Strasse
        {
            get { return fStrasse.SecureTrim(); }
            set { SetPropertyValue("Strasse", ref fStrasse, value); }
        }

        /// <summary>
        /// Returned as stored, without trimming, unlike most text properties here.
        /// </summary>
        private String fZusatz;
        [DbType("varchar(MAX)")]
        public String Zusatz
        {
            get { return fZusatz; }
            set { SetPropertyValue("Zusatz", ref fZusatz, value); }
        }

        private String fHeimatort;
        [DbType("varchar(MAX)")]
        public String Heimatort
        {
            get { return fHeimatort.SecureTrim(); }
            set { SetPropertyValue("Heimatort", ref fHeimatort, value); }
        }

        private String fMobile;
        [DbType("varchar(MAX)")]
        public String Mobile
        {
            get { return fMobile.SecureTrim(); }
            set { SetPropertyValue("Mobile", ref fMobile, value); }
        }

        /// <summary>
        /// Holds the resolved address-type name, not its key.
        /// </summary>
        private String fAdresstyp;
        [DbType("varchar(MAX)")]
        public String Adresstyp
        {
            get { return fAdresstyp.SecureTrim(); }
            set { SetPropertyValue("Adresstyp", ref fAdresstyp, value); }
        }

        /// <summary>
        /// Nullable and copied as is, so a missing date stays null.
        /// </summary>
        private DateTime? fZivilStandGueltigAb;
        public DateTime? ZivilStandGueltigAb
        {
            get { return fZivilStandGueltigAb; }
            set { SetPropertyValue("ZivilStandGueltigAb", ref fZivilStandGueltigAb, value); }
        }

        private bool fAlleinerziehend;
        public bool Alleinerziehend
        {
            get { return fAlleinerziehend; }
            set { SetPropertyValue("Alleinerziehend", ref fAlleinerziehend, value); }
        }

        private String fKonfession;
        [DbType("varchar(MAX)")]
        public String Konfession
        {
            get { return fKonfession.SecureTrim(); }
            set { SetPropertyValue("Konfession", ref fKonfession, value); }
        }

        /// <summary>
        /// Holds the payslip-address flag of the address the row was filled from. It stays false
        /// when no payslip address was found.
        /// </summary>
        private bool fLohnblattadresse;
        public bool Lohnblattadresse
        {
            get { return fLohnblattadresse; }
            set { SetPropertyValue("Lohnblattadresse", ref fLohnblattadresse, value); }
        }

        /// <summary>
        /// Holds "Ja", "Nein" or "Unbekannt", as set by the export copy.
        /// </summary>
        private String fKonkubinat;
        [DbType("varchar(MAX)")]
        public String Konkubinat
        {
            get { return fKonkubinat.SecureTrim(); }
            set { SetPropertyValue("Konkubinat", ref fKonkubinat, value); }
        }

        /// <summary>
        /// Holds the description text of the credit-advice setting. It stays empty when the payment
        /// entry has none.
        /// </summary>
        private String fDTASalaerZahlung;
        [DbType("varchar(MAX)")]
        public String DTASalaerZahlung
        {
            get { return fDTASalaerZahlung.SecureTrim(); }
            set { SetPropertyValue("DTASalaerZahlung", ref fDTASalaerZahlung, value); }
        }

        private int? fKeyPlzOrt;
        public int? KeyPlzOrt
        {
            get { return fKeyPlzOrt; }
            set { SetPropertyValue("KeyPlzOrt", ref fKeyPlzOrt, value); }
        }

        /// <summary>
        /// Holds postcode and place joined as "postcode, place", for example "3000, Bern".
        /// </summary>
        private String fPLZOrt;
        [DbType("varchar(MAX)")]
        public String PLZOrt
        {
            get { return fPLZOrt.SecureTrim(); }
            set { SetPropertyValue("PLZOrt", ref fPLZOrt, value); }
        }

        private String fTelefon;
        [DbType("varchar(MAX)")]
        public String Telefon
        {
            get { return fTelefon.SecureTrim(); }
            set { SetPropertyValue("Telefon", ref fTelefon, value); }
        }

        private String fFax;
        [DbType("varchar(MAX)")]
        public String Fax
        {
            get { return fFax.SecureTrim(); }
            set { SetPropertyValue("Fax", ref fFax, value); }
        }

        private String fNationalitaet;
        [DbType("varchar(MAX)")]
        public String Nationalitaet
        {
            // Like the other lookup texts, the export copy fills this with "N/A" when no record is
            // linked.
            get { return fNationalitaet.SecureTrim(); }
            set { SetPropertyValue("Nationalitaet", ref fNationalitaet, value); }
        }

        private String fZivilstand;
        [DbType("varchar(MAX)")]
        public String Zivilstand
        {
            get { return fZivilstand.SecureTrim(); }
            set { SetPropertyValue("Zivilstand", ref fZivilstand, value); }
        }

        private String fKorrespondenzsprache;
        [DbType("varchar(MAX)")]
        public String Korrespondenzsprache
        {
            get { return fKorrespondenzsprache.SecureTrim(); }
            set { SetPropertyValue("Korrespondenzsprache", ref fKorrespondenzsprache, value); }
        }

        private String fMuttersprache;
        [DbType("varchar(MAX)")]
        public String Muttersprache
        {
            get { return fMuttersprache.SecureTrim(); }
            set { SetPropertyValue("Muttersprache", ref fMuttersprache, value); }
        }

        /// <summary>
        /// Holds "IBAN" or "KONTONR" and is returned without trimming.
        /// </summary>
        private String fZahlungsart;
        [DbType("varchar(MAX)")]
        public String Zahlungsart
        {
            get { return fZahlungsart; }
            set { SetPropertyValue("Zahlungsart", ref fZahlungsart, value); }
        }

        /// <summary>
        /// Holds the trimmed clearing number, or "N/A" when the payment entry links none.
        /// </summary>
        private String fClearing_Nr;
        [DbType("varchar(MAX)")]
        public String Clearing_Nr
        {
            get { return fClearing_Nr.SecureTrim(); }
            set { SetPropertyValue("Clearing_Nr", ref fClearing_Nr, value); }
        }

        /// <summary>
        /// Holds a KontoArt member name, or "N/A" when the type is null or has no member.
        /// </summary>
        private String fKonto_Art;
        [DbType("varchar(MAX)")]
        public String Konto_Art
        {
            get { return fKonto_Art.SecureTrim(); }
            set { SetPropertyValue("Konto_Art", ref fKonto_Art, value); }
        }

        private String fKonto_Nr;
        [DbType("varchar(MAX)")]
        public String Konto_Nr
        {
            get { return fKonto_Nr.SecureTrim(); }
            set { SetPropertyValue("Konto_Nr", ref fKonto_Nr, value); }
        }

        /// <summary>
        /// Holds "827", "830" or "836" when the payment entry's DTA type is 1, 2 or 3. Otherwise it
        /// stays null.
        /// </summary>
        private String fDTA_Art;
        [DbType("varchar(MAX)")]
        public String DTA_Art
        {
            get { return fDTA_Art.SecureTrim(); }
            set { SetPropertyValue("DTA_Art", ref fDTA_Art, value); }
        }

        /// <summary>
        /// The export copy never writes Check, so it starts false on every new row. Rows with Check
        /// set to true are the ones GetSelectedMitarbeiterForEAMeldung returns.
        /// </summary>
        private Boolean fCheck;		
		public Boolean Check
		{
			get { return fCheck; }
			// Uses the generic SetPropertyValue overload; the property name still has to match for
			// change tracking.
			set { SetPropertyValue<Boolean>("Check", ref fCheck, value); }
		}

        private String fSVNr;
        [DbType("varchar(MAX)")]
        public String SVNr
        {
            get { return fSVNr.SecureTrim(); }
            set { SetPropertyValue("SVNr", ref fSVNr, value); }
        }

        /// <summary>
        /// Holds the integer key of the source employee. It is the only link back from a row to its
        /// personal record, since key_mitarbeiter is a new Guid.
        /// </summary>
        private int fmakey_org;
        public int makey_org
        {
            get { return fmakey_org; }
            set { SetPropertyValue("makey_org", ref fmakey_org, value); }
        }

        private DateTime? fEintritt;
        /// <summary>
        /// Entry and exit dates come from the current job entry and stay null when there is none.
        /// </summary>
        public DateTime? Eintritt
        {
            get { return fEintritt; }
            set { SetPropertyValue("Eintritt", ref fEintritt, value); }
        }

        private DateTime? fAustritt;
        public DateTime? Austritt
        {
            get { return fAustritt; }
            set { SetPropertyValue("Austritt", ref fAustritt, value); }
        }

        private DateTime? fGueltig_ab;
        public DateTime? Gueltig_ab
        {
            get { return fGueltig_ab; }
            set { SetPropertyValue("Gueltig_ab", ref fGueltig_ab, value); }
        }

        private String fFAK_Kanton;
        [DbType("varchar(MAX)")]
        public String FAK_Kanton
        {
            get { return fFAK_Kanton.SecureTrim(); }
            set { SetPropertyValue("FAK_Kanton", ref fFAK_Kanton, value); }
        }

        private int? fKonkubinatsCustody;
        /// <summary>
        /// Nullable integer copied straight from the employee record, without a lookup.
        /// </summary>
        public int? KonkubinatsCustody
        {
            get { return fKonkubinatsCustody; }
            set { SetPropertyValue("KonkubinatsCustody", ref fKonkubinatsCustody, value); }
        }

        public sal_mitarbeiterExport(Session session) : base(session) { }
        /// <summary>
        /// The export copy creates rows with this constructor, which binds them to
        /// Session.DefaultSession.
        /// </summary>
        public sal_mitarbeiterExport() : base(Session.DefaultSession) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Only calls the base, so saving adds no checks or derived values.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
        }
    }
}
