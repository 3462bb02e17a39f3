/*
 * Maps one row of a person record, with its personal, partner, emergency-contact, withholding-tax,
 * insurance-slot and audit columns, onto a DevExpress XPO persistent object bound to a Session.
 * Scalar values are written through SetPropertyValue, which stores the field and raises change
 * notification, so the session and any bound UI see the edit. Reference properties to lookup
 * tables write the field themselves and call OnChanged. Most string getters pass the stored value
 * through SecureTrim before returning it. The history child rows come from an association
 * collection, and OnSaving stamps the modification time just before each save.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.ComponentModel;
using Commons;
using Payroll.DataAccess;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Derives from XPLiteObject, so it carries none of the optimistic-locking or deferred-deletion
    /// service columns of XPObject; a delete removes the row, and concurrent edits are not detected
    /// by a lock field.
    /// </summary>
    public class sal_mitarbeiter : XPLiteObject
    {
        /// <summary>
        /// Backing field for the primary key; as an int it starts at 0 until a value is assigned or
        /// loaded.
        /// </summary>
        private int fkey_mitarbeiter;
        /// <summary>
        /// The Key attribute has no AutoGenerate flag, so XPO does not issue this value; callers
        /// must assign a unique key before the first save, or the insert collides with an existing
        /// row.
        /// </summary>
        [Key]
        public int key_mitarbeiter
        {
            get { return fkey_mitarbeiter; }
            set { SetPropertyValue("key_mitarbeiter", ref fkey_mitarbeiter, value); }
        }
        
        
        /// <summary>
        /// Plain persisted flag; nothing in this class reads it, so its effect lives entirely in
        /// the code that consumes it.
        /// </summary>
        private bool _xBorder;

        public bool XBorder
        {
            get { return _xBorder; }
            set { SetPropertyValue("XBorder", ref _xBorder, value); }
        }

        /// <summary>
        /// Stored as a non-nullable int, so a record that never had a template assigned reads as 0
        /// rather than null.
        /// </summary>
        private int _template;

        public int template
        {
            get { return _template; }
            set { SetPropertyValue("template", ref _template, value); }
        }


        /// <summary>
        /// Field and property names differ (_freiGrenzeTyp versus AHVFreiGrenzeTyp); the persisted
        /// column follows the property name, which is also the name passed to SetPropertyValue.
        /// </summary>
        private int? _freiGrenzeTyp;

        public int? AHVFreiGrenzeTyp
        {
            get { return _freiGrenzeTyp; }
            set { SetPropertyValue("AHVFreiGrenzeTyp", ref _freiGrenzeTyp, value); }
        }


        /// <summary>
        /// Held and persisted exactly as assigned; the getter returns the raw field without the
        /// SecureTrim call that most other string getters in this class apply.
        /// </summary>
        private string _lohnblatt_pwd;

        public string lohnblatt_pwd
        {
            get { return _lohnblatt_pwd; }
            set { SetPropertyValue("lohnblatt_pwd", ref _lohnblatt_pwd, value); }
        }


        /// <summary>
        /// Nullable, so null can stand for "not entered" as distinct from 0 days.
        /// </summary>
        private int? _chTage;

        public int? CHTage
        {
            get { return _chTage; }
            // The setter body only spans several lines; it behaves like every other
            // SetPropertyValue setter here.
            set {
                SetPropertyValue("CHTage", ref _chTage, value); }
         }

        // -------------- BEZIEHUNGEN ------------------------------------- BEGIN ---
        
        // Beziehung sal_lohncodeHist (UnterTabelle)
        [Association("sal_mitarbeiter-sal_lohncodeHist")]
        public XPCollection<sal_lohncodeHist> sal_lohncodeHist { get { return GetCollection<sal_lohncodeHist>("sal_lohncodeHist"); } }
        
        // Beziehung sal_firma (UEbergeordnet 1:n)
        [DevExpress.Xpo.DisplayName("Firma")]
        private sal_firma fFK_Firma;
        /// <summary>
        /// Lookup reference without an Association attribute, so XPO stores it as a foreign-key
        /// column but builds no collection on sal_firma.
        /// </summary>
        public sal_firma FK_Firma
        {
            get { return fFK_Firma; }
            set 
            {
                // The old value is captured first because OnChanged needs both the old and the new
                // value for its change notification.
                sal_firma old_FK_Firma = fFK_Firma;
                // Comparison is by reference (unless sal_firma overloads ==); assigning the same
                // loaded object is a no-op, so no change event fires and the object is not marked
                // modified.
                if(old_FK_Firma == value)
                    return;
                fFK_Firma = value;
                // OnChanged replaces what SetPropertyValue does for scalars: it tells the session
                // and listeners that FK_Firma changed, from old to new.
                OnChanged("FK_Firma", old_FK_Firma, value);
            }
        }
        
        // Beziehung sal_Titel (UEbergeordnet 1:n)
        private sal_Titel fFK_Titel;
        /// <summary>
        /// Same write-once-on-change pattern as FK_Firma; setting null clears the title link and
        /// raises a change notification only if a title was set before.
        /// </summary>
        public sal_Titel FK_Titel
        {
            get { return fFK_Titel; }
            set 
            {
                sal_Titel old_FK_Titel = fFK_Titel;
                if(old_FK_Titel == value)
                    return;
                fFK_Titel = value;
                OnChanged("FK_Titel", old_FK_Titel, value);
            }
        }
        
        // Beziehung sal_anreden (UEbergeordnet 1:n)
        private sal_anreden fFK_Anrede;
        /// <summary>
        /// FK_Anrede, FK_NotfallAnrede and fk_partneranrede all point to sal_anreden; each is its
        /// own column, so changing one leaves the others untouched.
        /// </summary>
        public sal_anreden FK_Anrede
        {
            get { return fFK_Anrede; }
            set 
            {
                sal_anreden old_FK_Anrede = fFK_Anrede;
                if(old_FK_Anrede == value)
                    return;
                fFK_Anrede = value;
                OnChanged("FK_Anrede", old_FK_Anrede, value);
            }
        }
        
        // Beziehung sal_Sprachen (UEbergeordnet 1:n)
        private sal_Sprachen fFK_Sprache;
        /// <summary>
        /// FK_Sprache and fk_muttersprache both reference sal_Sprachen and are set independently;
        /// nothing here keeps them equal or different.
        /// </summary>
        public sal_Sprachen FK_Sprache
        {
            get { return fFK_Sprache; }
            set 
            {
                sal_Sprachen old_FK_Sprache = fFK_Sprache;
                if(old_FK_Sprache == value)
                    return;
                fFK_Sprache = value;
                OnChanged("FK_Sprache", old_FK_Sprache, value);
            }
        }
        
        // Beziehung sal_familienak (UEbergeordnet 1:n)
        private sal_familienak fFK_FAK;
        /// <summary>
        /// Reference to a sal_familienak row; null means no row is linked.
        /// </summary>
        public sal_familienak FK_FAK
        {
            get { return fFK_FAK; }
            set 
            {
                sal_familienak old_FK_FAK = fFK_FAK;
                if(old_FK_FAK == value)
                    return;
                fFK_FAK = value;
                OnChanged("FK_FAK", old_FK_FAK, value);
            }
        }
        
        // Beziehung sal_ortschaften (UEbergeordnet 1:n)
        private sal_ortschaften fFK_Heimatort;
        /// <summary>
        /// sal_ortschaften backs five separate references here (FK_Heimatort, FK_PartnerHeimatort,
        /// FK_NotfallOrt, fk_qstort, FK_PartnerOrt), each stored in its own foreign-key column.
        /// </summary>
        public sal_ortschaften FK_Heimatort
        {
            get { return fFK_Heimatort; }
            set 
            {
                sal_ortschaften old_FK_Heimatort = fFK_Heimatort;
                if(old_FK_Heimatort == value)
                    return;
                fFK_Heimatort = value;
                OnChanged("FK_Heimatort", old_FK_Heimatort, value);
            }
        }
        
        // Beziehung sal_nationalitaeten (UEbergeordnet 1:n)
        private sal_nationalitaeten fFK_Nationalitaet;
        /// <summary>
        /// FK_Nationalitaet and FK_PartnerNationalitaet share the sal_nationalitaeten type but are
        /// independent columns; assigning one object to both is allowed.
        /// </summary>
        public sal_nationalitaeten FK_Nationalitaet
        {
            get { return fFK_Nationalitaet; }
            set 
            {
                sal_nationalitaeten old_FK_Nationalitaet = fFK_Nationalitaet;
                if(old_FK_Nationalitaet == value)
                    return;
                fFK_Nationalitaet = value;
                OnChanged("FK_Nationalitaet", old_FK_Nationalitaet, value);
            }
        }
        
        // Beziehung sal_nationalitaeten (UEbergeordnet 1:n)
        private sal_nationalitaeten fFK_PartnerNationalitaet;
        public sal_nationalitaeten FK_PartnerNationalitaet
        {
            get { return fFK_PartnerNationalitaet; }
            set 
            {
                sal_nationalitaeten old_FK_PartnerNationalitaet = fFK_PartnerNationalitaet;
                if(old_FK_PartnerNationalitaet == value)
                    return;
                fFK_PartnerNationalitaet = value;
                OnChanged("FK_PartnerNationalitaet", old_FK_PartnerNationalitaet, value);
            }
        }
        
        // Beziehung sal_ortschaften (UEbergeordnet 1:n)
        private sal_ortschaften fFK_PartnerHeimatort;
        /// <summary>
        /// Partner place of origin, kept apart from FK_PartnerOrt below, so the two may name
        /// different places.
        /// </summary>
        public sal_ortschaften FK_PartnerHeimatort
        {
            get { return fFK_PartnerHeimatort; }
            set 
            {
                sal_ortschaften old_FK_PartnerHeimatort = fFK_PartnerHeimatort;
                if(old_FK_PartnerHeimatort == value)
                    return;
                fFK_PartnerHeimatort = value;
                OnChanged("FK_PartnerHeimatort", old_FK_PartnerHeimatort, value);
            }
        }
        
        // Beziehung sal_anreden (UEbergeordnet 1:n)
        private sal_anreden fFK_NotfallAnrede;
        public sal_anreden FK_NotfallAnrede
        {
            get { return fFK_NotfallAnrede; }
            set 
            {
                sal_anreden old_FK_NotfallAnrede = fFK_NotfallAnrede;
                if(old_FK_NotfallAnrede == value)
                    return;
                fFK_NotfallAnrede = value;
                OnChanged("FK_NotfallAnrede", old_FK_NotfallAnrede, value);
            }
        }
        
        // Beziehung sal_ortschaften (UEbergeordnet 1:n)
        private sal_ortschaften fFK_NotfallOrt;
        /// <summary>
        /// Emergency-contact place; set alongside NotfallName, NotfallVorname and the emergency
        /// phone fields, though nothing in this class ties them together.
        /// </summary>
        public sal_ortschaften FK_NotfallOrt
        {
            get { return fFK_NotfallOrt; }
            set 
            {
                sal_ortschaften old_FK_NotfallOrt = fFK_NotfallOrt;
                if(old_FK_NotfallOrt == value)
                    return;
                fFK_NotfallOrt = value;
                OnChanged("FK_NotfallOrt", old_FK_NotfallOrt, value);
            }
        }
        
        // Beziehung sal_verwandtschaftsgrad (UEbergeordnet 1:n)
        private sal_verwandtschaftsgrad ffk_verwandtschaftsgrad;
        /// <summary>
        /// The f-prefixed field naming applies to lower-case property names too, giving
        /// ffk_verwandtschaftsgrad for fk_verwandtschaftsgrad.
        /// </summary>
        public sal_verwandtschaftsgrad fk_verwandtschaftsgrad
        {
            get { return ffk_verwandtschaftsgrad; }
            set 
            {
                sal_verwandtschaftsgrad old_fk_verwandtschaftsgrad = ffk_verwandtschaftsgrad;
                if(old_fk_verwandtschaftsgrad == value)
                    return;
                ffk_verwandtschaftsgrad = value;
                OnChanged("fk_verwandtschaftsgrad", old_fk_verwandtschaftsgrad, value);
            }
        }
        
        // Beziehung sal_Sprachen (UEbergeordnet 1:n)
        private sal_Sprachen ffk_muttersprache;
        public sal_Sprachen fk_muttersprache
        {
            get { return ffk_muttersprache; }
            set 
            {
                sal_Sprachen old_fk_muttersprache = ffk_muttersprache;
                if(old_fk_muttersprache == value)
                    return;
                ffk_muttersprache = value;
                OnChanged("fk_muttersprache", old_fk_muttersprache, value);
            }
        }
        
        // Beziehung sal_anreden (UEbergeordnet 1:n)
        private sal_anreden ffk_partneranrede;
        public sal_anreden fk_partneranrede
        {
            get { return ffk_partneranrede; }
            set 
            {
                sal_anreden old_fk_partneranrede = ffk_partneranrede;
                if(old_fk_partneranrede == value)
                    return;
                ffk_partneranrede = value;
                OnChanged("fk_partneranrede", old_fk_partneranrede, value);
            }
        }
        
        // Beziehung sal_ortschaften (UEbergeordnet 1:n)
        private sal_ortschaften ffk_qstort;
        /// <summary>
        /// Reference to a place row for withholding tax, held next to the integer fk_qstkanton; the
        /// two are stored separately and nothing here keeps them consistent.
        /// </summary>
        public sal_ortschaften fk_qstort
        {
            get { return ffk_qstort; }
            set 
            {
                sal_ortschaften old_fk_qstort = ffk_qstort;
                if(old_fk_qstort == value)
                    return;
                ffk_qstort = value;
                OnChanged("fk_qstort", old_fk_qstort, value);
            }
        }
        
        // Beziehung sal_ortschaften (UEbergeordnet 1:n)
        private sal_ortschaften fFK_PartnerOrt;
        /// <summary>
        /// Partner place reference; the partner street is kept separately in the string columns
        /// partnerstrasse and Partner_Strasse.
        /// </summary>
        public sal_ortschaften FK_PartnerOrt
        {
            get { return fFK_PartnerOrt; }
            set 
            {
                sal_ortschaften old_FK_PartnerOrt = fFK_PartnerOrt;
                if(old_FK_PartnerOrt == value)
                    return;
                fFK_PartnerOrt = value;
                OnChanged("FK_PartnerOrt", old_FK_PartnerOrt, value);
            }
        }
        // -------------- BEZIEHUNGEN -------------------------------------- ENDE ---

        private string fPersNr;
        /// <summary>
        /// Returns the stored number through SecureTrim, so callers see the processed form while
        /// the field keeps exactly what was assigned or loaded.
        /// </summary>
        public string PersNr
        {
            get { return fPersNr.SecureTrim(); }
            // SetPropertyValue stores the untrimmed value; a later read through the getter and a
            // write back can therefore change the stored string.
            set { SetPropertyValue("PersNr", ref fPersNr, value); }
        }
        private string fName;
        public string Name
        {
            get { return fName.SecureTrim(); }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        private string fVorname;
        public string Vorname
        {
            get { return fVorname.SecureTrim(); }
            set { SetPropertyValue("Vorname", ref fVorname, value); }
        }
        private string fKuerzel;
        public string Kuerzel
        {
            get { return fKuerzel.SecureTrim(); }
            set { SetPropertyValue("Kuerzel", ref fKuerzel, value); }
        }
        /// <summary>
        /// Nullable date, so an unknown birth date stays null instead of DateTime.MinValue.
        /// </summary>
        private DateTime? fGebDatum;
        public DateTime? GebDatum
        {
            get { return fGebDatum; }
            set { SetPropertyValue("GebDatum", ref fGebDatum, value); }
        }
        private string fAHVNr;
        public string AHVNr
        {
            get { return fAHVNr.SecureTrim(); }
            set { SetPropertyValue("AHVNr", ref fAHVNr, value); }
        }
        /// <summary>
        /// Unlike the FK_ reference properties above, this is a bare nullable int, so XPO loads no
        /// related object; callers resolve the key themselves.
        /// </summary>
        private int? fFK_Zivilstand;
        public int? FK_Zivilstand
        {
            get { return fFK_Zivilstand; }
            set { SetPropertyValue("FK_Zivilstand", ref fFK_Zivilstand, value); }
        }
        

        private int? fFK_QSTAustrittGrund;
        public int? FK_QSTAustrittGrund
        {
            get { return fFK_QSTAustrittGrund; }
            set { SetPropertyValue("FK_QSTAustrittGrund", ref fFK_QSTAustrittGrund, value); }
        }


        /// <summary>
        /// Nullable date paired with FK_Zivilstand; nothing here requires one to be set when the
        /// other is.
        /// </summary>
        private DateTime? fZivilStandGueltigAb;
        public DateTime? ZivilStandGueltigAb
        {
            get { return fZivilStandGueltigAb; }
            set { SetPropertyValue("ZivilStandGueltigAb", ref fZivilStandGueltigAb, value); }
        }
        /// <summary>
        /// Non-nullable bool, so an unset record reads false; KonkubinatsCustody and KonkubinatsArt
        /// below are nullable ints stored independently of this flag.
        /// </summary>
        private bool fKonkubinat;
        public bool Konkubinat
        {
            get { return fKonkubinat; }
            set { SetPropertyValue("Konkubinat", ref fKonkubinat, value); }
        }
        private int? fKonkubinatsCustody;
        public int? KonkubinatsCustody
        {
            get { return fKonkubinatsCustody; }
            set { SetPropertyValue("KonkubinatsCustody", ref fKonkubinatsCustody, value); }
        }
        
        private int? fKonkubinatsArt;
        public int? KonkubinatsArt
        {
            get { return fKonkubinatsArt; }
            set { SetPropertyValue("KonkubinatsArt", ref fKonkubinatsArt, value); }
        }

        private int? fFK_Konfession;
        public int? FK_Konfession
        {
            get { return fFK_Konfession; }
            set { SetPropertyValue("FK_Konfession", ref fFK_Konfession, value); }
        }
        private string fMilitaereinteilung;
        public string Militaereinteilung
        {
            get { return fMilitaereinteilung.SecureTrim(); }
            set { SetPropertyValue("Militaereinteilung", ref fMilitaereinteilung, value); }
        }
        /// <summary>
        /// Identity-document key as a raw int?, with its validity window in Ausweis_von and
        /// Ausweis_bis; nothing here checks that von is before bis.
        /// </summary>
        private int? fFK_Ausweis;
        public int? FK_Ausweis
        {
            get { return fFK_Ausweis; }
            set { SetPropertyValue("FK_Ausweis", ref fFK_Ausweis, value); }
        }
        private DateTime? fAusweis_von;
        public DateTime? Ausweis_von
        {
            get { return fAusweis_von; }
            set { SetPropertyValue("Ausweis_von", ref fAusweis_von, value); }
        }
        private DateTime? fAusweis_bis;
        public DateTime? Ausweis_bis
        {
            get { return fAusweis_bis; }
            set { SetPropertyValue("Ausweis_bis", ref fAusweis_bis, value); }
        }
        private int? fNebenerwerb;
        public int? Nebenerwerb
        {
            get { return fNebenerwerb; }
            set { SetPropertyValue("Nebenerwerb", ref fNebenerwerb, value); }
        }
        private int? fQSTandere;
        public int? QSTandere
        {
            get { return fQSTandere; }
            set { SetPropertyValue("QSTandere", ref fQSTandere, value); }
        }
        private int? fQSTRente;
        public int? QSTRente
        {
            get { return fQSTRente; }
            set { SetPropertyValue("QSTRente", ref fQSTRente, value); }
        }
        /// <summary>
        /// QSTWohnsitzSchweiz and QSTWohnsitzAusland are two independent bools; this class does not
        /// keep them mutually exclusive, so both or neither may be true.
        /// </summary>
        private bool fQSTWohnsitzSchweiz;
        public bool QSTWohnsitzSchweiz
        {
            get { return fQSTWohnsitzSchweiz; }
            set { SetPropertyValue("QSTWohnsitzSchweiz", ref fQSTWohnsitzSchweiz, value); }
        }
        private bool fQSTWohnsitzAusland;
        public bool QSTWohnsitzAusland
        {
            get { return fQSTWohnsitzAusland; }
            set { SetPropertyValue("QSTWohnsitzAusland", ref fQSTWohnsitzAusland, value); }
        }
        /// <summary>
        /// The canton, country and residence type for withholding tax are nullable int codes rather
        /// than object references.
        /// </summary>
        private int? fQSTWohnsitzKanton;
        public int? QSTWohnsitzKanton
        {
            get { return fQSTWohnsitzKanton; }
            set { SetPropertyValue("QSTWohnsitzKanton", ref fQSTWohnsitzKanton, value); }
        }
        private int? fQSTAufenthaltsTyp;
        public int? QSTAufenthaltsTyp
        {
            get { return fQSTAufenthaltsTyp; }
            set { SetPropertyValue("QSTAufenthaltsTyp", ref fQSTAufenthaltsTyp, value); }
        }
        private int? fQSTLand;
        public int? QSTLand
        {
            get { return fQSTLand; }
            set { SetPropertyValue("QSTLand", ref fQSTLand, value); }
        }
        private int? fQSTSonderfaelle;
        public int? QSTSonderfaelle
        {
            get { return fQSTSonderfaelle; }
            set { SetPropertyValue("QSTSonderfaelle", ref fQSTSonderfaelle, value); }
        }
        /// <summary>
        /// Non-nullable flag, false by default for new records.
        /// </summary>
        private bool fQSTSpezBewillCode;
        public bool QSTSpezBewillCode
        {
            get { return fQSTSpezBewillCode; }
            set { SetPropertyValue("QSTSpezBewillCode", ref fQSTSpezBewillCode, value); }
        }
        private string fPartnerName;
        public string PartnerName
        {
            get { return fPartnerName.SecureTrim(); }
            set { SetPropertyValue("PartnerName", ref fPartnerName, value); }
        }
        private string fPartnerVorname;
        public string PartnerVorname
        {
            get { return fPartnerVorname.SecureTrim(); }
            set { SetPropertyValue("PartnerVorname", ref fPartnerVorname, value); }
        }
        private string fPartnerSozVersNr;
        /// <summary>
        /// The DbType attribute fixes the column type XPO uses when it creates or updates the
        /// schema; values longer than the column may fail on save depending on the database.
        /// </summary>
        [DbType("varchar(100)")]
        public string PartnerSozVersNr
        {
            get { return fPartnerSozVersNr.SecureTrim(); }
            set { SetPropertyValue("PartnerSozVersNr", ref fPartnerSozVersNr, value); }
        }
        private DateTime? fPartnerGebDatum;
        public DateTime? PartnerGebDatum
        {
            get { return fPartnerGebDatum; }
            set { SetPropertyValue("PartnerGebDatum", ref fPartnerGebDatum, value); }
        }
        /// <summary>
        /// A nullable int rather than a bool, so it can hold more states than yes/no plus null; its
        /// codes are defined outside this class.
        /// </summary>
        private int? fPartner_arbeitet;
        public int? Partner_arbeitet
        {
            get { return fPartner_arbeitet; }
            set { SetPropertyValue("Partner_arbeitet", ref fPartner_arbeitet, value); }
        }
        private string fPartner_AG;
        public string Partner_AG
        {
            get { return fPartner_AG.SecureTrim(); }
            set { SetPropertyValue("Partner_AG", ref fPartner_AG, value); }
        }
        private bool fPartner_RentenBezueger;
        public bool Partner_RentenBezueger
        {
            get { return fPartner_RentenBezueger; }
            set { SetPropertyValue("Partner_RentenBezueger", ref fPartner_RentenBezueger, value); }
        }
        private bool fPartner_Hauptbesch;
        public bool Partner_Hauptbesch
        {
            get { return fPartner_Hauptbesch; }
            set { SetPropertyValue("Partner_Hauptbesch", ref fPartner_Hauptbesch, value); }
        }
        /// <summary>
        /// The partner employment and pension periods are four nullable dates; nothing here checks
        /// their order or overlap.
        /// </summary>
        private DateTime? fPartner_BeschVon;
        public DateTime? Partner_BeschVon
        {
            get { return fPartner_BeschVon; }
            set { SetPropertyValue("Partner_BeschVon", ref fPartner_BeschVon, value); }
        }
        private DateTime? fPartner_BeschBis;
        public DateTime? Partner_BeschBis
        {
            get { return fPartner_BeschBis; }
            set { SetPropertyValue("Partner_BeschBis", ref fPartner_BeschBis, value); }
        }
        private DateTime? fPartner_RenteVon;
        public DateTime? Partner_RenteVon
        {
            get { return fPartner_RenteVon; }
            set { SetPropertyValue("Partner_RenteVon", ref fPartner_RenteVon, value); }
        }
        private DateTime? fPartner_RenteBis;
        public DateTime? Partner_RenteBis
        {
            get { return fPartner_RenteBis; }
            set { SetPropertyValue("Partner_RenteBis", ref fPartner_RenteBis, value); }
        }
        private int? fFK_PartnerKonfession;
        public int? FK_PartnerKonfession
        {
            get { return fFK_PartnerKonfession; }
            set { SetPropertyValue("FK_PartnerKonfession", ref fFK_PartnerKonfession, value); }
        }
        private string fNotfallName;
        public string NotfallName
        {
            get { return fNotfallName.SecureTrim(); }
            set { SetPropertyValue("NotfallName", ref fNotfallName, value); }
        }
        private string fNotfallVorname;
        public string NotfallVorname
        {
            get { return fNotfallVorname.SecureTrim(); }
            set { SetPropertyValue("NotfallVorname", ref fNotfallVorname, value); }
        }
        /// <summary>
        /// Non-nullable DateTime; if never assigned it stays DateTime.MinValue, and OnSaving does
        /// not fill it in, unlike ModifiziertAm.
        /// </summary>
        private DateTime fErfasstAm;
        public DateTime ErfasstAm
        {
            get { return fErfasstAm; }
            set { SetPropertyValue("ErfasstAm", ref fErfasstAm, value); }
        }
        private string fErfasstVon;
        public string ErfasstVon
        {
            get { return fErfasstVon.SecureTrim(); }
            set { SetPropertyValue("ErfasstVon", ref fErfasstVon, value); }
        }
        /// <summary>
        /// Overwritten with the current local time by OnSaving on every save, so a value assigned
        /// by callers does not survive the save.
        /// </summary>
        private DateTime fModifiziertAm;
        public DateTime ModifiziertAm
        {
            get { return fModifiziertAm; }
            set { SetPropertyValue("ModifiziertAm", ref fModifiziertAm, value); }
        }
        /// <summary>
        /// Only the time is stamped automatically; ModifiziertVon keeps whatever the caller last
        /// assigned.
        /// </summary>
        private string fModifiziertVon;
        public string ModifiziertVon
        {
            get { return fModifiziertVon.SecureTrim(); }
            set { SetPropertyValue("ModifiziertVon", ref fModifiziertVon, value); }
        }
        private string fBemerkungen;
        public string Bemerkungen
        {
            get { return fBemerkungen.SecureTrim(); }
            set { SetPropertyValue("Bemerkungen", ref fBemerkungen, value); }
        }
        private string fNatel;
        public string Natel
        {
            get { return fNatel.SecureTrim(); }
            set { SetPropertyValue("Natel", ref fNatel, value); }
        }
        private string fpartnertelefon;
        public string partnertelefon
        {
            get { return fpartnertelefon.SecureTrim(); }
            set { SetPropertyValue("partnertelefon", ref fpartnertelefon, value); }
        }
        private string fnotfalltelefon;
        public string notfalltelefon
        {
            get { return fnotfalltelefon.SecureTrim(); }
            set { SetPropertyValue("notfalltelefon", ref fnotfalltelefon, value); }
        }
        /// <summary>
        /// Kept in memory as a System.Drawing.Image.
        /// </summary>
        private System.Drawing.Image fMitarbeiterBild;
        /// <summary>
        /// ImageValueConverter turns the image into a byte array for the database and back on load,
        /// so the column holds binary image data.
        /// </summary>
        [ValueConverter(typeof(DevExpress.Xpo.Metadata.ImageValueConverter))]
        public System.Drawing.Image MitarbeiterBild
        {
            get { return fMitarbeiterBild; }
            set { SetPropertyValue("MitarbeiterBild", ref fMitarbeiterBild, value); }
        }
        
        /// <summary>
        /// The code (row) of each insurance slot as set from the wage code history valid at a date
        /// (MitarbeiterLohncodes.SetAllActualLC).
        /// </summary>
        private int ffk_ahv;
        public int fk_ahv
        {
            get { return ffk_ahv; }
            set { SetPropertyValue("fk_ahv", ref ffk_ahv, value); }
        }

        /// <summary>
        /// Like fk_ahv, this is a non-nullable int, so an insurance slot that was never filled
        /// reads as 0; fk_qst and fk_qstkanton below are nullable and read null instead.
        /// </summary>
        private int ffk_kk;
        public int fk_kk
        {
            get { return ffk_kk; }
            set { SetPropertyValue("fk_kk", ref ffk_kk, value); }
        }

        private int ffk_pk;
        public int fk_pk
        {
            get { return ffk_pk; }
            set { SetPropertyValue("fk_pk", ref ffk_pk, value); }
        }

        private int ffk_nbuv;
        public int fk_nbuv
        {
            get { return ffk_nbuv; }
            set { SetPropertyValue("fk_nbuv", ref ffk_nbuv, value); }
        }

        private int ffk_bvg;
        public int fk_bvg
        {
            get { return ffk_bvg; }
            set { SetPropertyValue("fk_bvg", ref ffk_bvg, value); }
        }

        /// <summary>
        /// The second occupational-pension slot, stored independently of fk_bvg; each may hold a
        /// different code.
        /// </summary>
        private int ffk_bvg2;
        public int fk_bvg2
        {
            get { return ffk_bvg2; }
            set { SetPropertyValue("fk_bvg2", ref ffk_bvg2, value); }
        }

        /// <summary>
        /// fk_uvgz1 and fk_uvgz2 form one pair and fk_ktg and fk_ktg2 another; within each pair the
        /// two slots are set separately.
        /// </summary>
        private int ffk_uvgz1;
        public int fk_uvgz1
        {
            get { return ffk_uvgz1; }
            set { SetPropertyValue("fk_uvgz1", ref ffk_uvgz1, value); }
        }

        private int ffk_uvgz2;
        public int fk_uvgz2
        {
            get { return ffk_uvgz2; }
            set { SetPropertyValue("fk_uvgz2", ref ffk_uvgz2, value); }
        }

        private int ffk_ktg;
        public int fk_ktg
        {
            get { return ffk_ktg; }
            set { SetPropertyValue("fk_ktg", ref ffk_ktg, value); }
        }

        private int ffk_ktg2;
        public int fk_ktg2
        {
            get { return ffk_ktg2; }
            set { SetPropertyValue("fk_ktg2", ref ffk_ktg2, value); }
        }

        /// <summary>
        /// Nullable, unlike the insurance slots above, so a withholding-tax code can be absent
        /// without using 0.
        /// </summary>
        private int? ffk_qst;
        public int? fk_qst
        {
            get { return ffk_qst; }
            set { SetPropertyValue("fk_qst", ref ffk_qst, value); }
        }
        
        private int? ffk_qstkanton;
        public int? fk_qstkanton
        {
            get { return ffk_qstkanton; }
            set { SetPropertyValue("fk_qstkanton", ref ffk_qstkanton, value); }
        }
        
        /// <summary>
        /// Tax code text returned through SecureTrim like the other string fields; it is stored
        /// next to fk_qst, but nothing here derives one from the other.
        /// </summary>
        private string fqstcode;
        public string qstcode
        {
            get { return fqstcode.SecureTrim(); }
            set { SetPropertyValue("qstcode", ref fqstcode, value); }
        }
        
        /// <summary>
        /// Number of children for withholding tax as int?; null and 0 stay distinct.
        /// </summary>
        private int? fqstkinder;
        public int? qstkinder
        {
            get { return fqstkinder; }
            set { SetPropertyValue("qstkinder", ref fqstkinder, value); }
        }
        /// <summary>
        /// Partner street in a lower-case column; Partner_Strasse further down is a separate column
        /// with a different declared type, and the two are not synchronized.
        /// </summary>
        private string fpartnerstrasse;
        public string partnerstrasse
        {
            get { return fpartnerstrasse.SecureTrim(); }
            set { SetPropertyValue("partnerstrasse", ref fpartnerstrasse, value); }
        }
        private string fpartnermobile;
        public string partnermobile
        {
            get { return fpartnermobile.SecureTrim(); }
            set { SetPropertyValue("partnermobile", ref fpartnermobile, value); }
        }
        private string fnotfallmobile;
        public string notfallmobile
        {
            get { return fnotfallmobile.SecureTrim(); }
            set { SetPropertyValue("notfallmobile", ref fnotfallmobile, value); }
        }
        /// <summary>
        /// Nullable int flag read by code outside this class; nothing here gives its values
        /// meaning.
        /// </summary>
        private int? fqstnettoaufrechnen;
        public int? qstnettoaufrechnen
        {
            get { return fqstnettoaufrechnen; }
            set { SetPropertyValue("qstnettoaufrechnen", ref fqstnettoaufrechnen, value); }
        }
        private string fEMail;
        public string EMail
        {
            get { return fEMail.SecureTrim(); }
            set { SetPropertyValue("EMail", ref fEMail, value); }
        }
        /// <summary>
        /// Six free-text fields, persinfo1 to persinfo6, each run through SecureTrim on read and
        /// with no meaning assigned by this class.
        /// </summary>
        private string fpersinfo1;
        public string persinfo1
        {
            get { return fpersinfo1.SecureTrim(); }
            set { SetPropertyValue("persinfo1", ref fpersinfo1, value); }
        }
        private string fpersinfo2;
        public string persinfo2
        {
            get { return fpersinfo2.SecureTrim(); }
            set { SetPropertyValue("persinfo2", ref fpersinfo2, value); }
        }
        private string fpersinfo3;
        public string persinfo3
        {
            get { return fpersinfo3.SecureTrim(); }
            set { SetPropertyValue("persinfo3", ref fpersinfo3, value); }
        }
        private string fpersinfo4;
        public string persinfo4
        {
            get { return fpersinfo4.SecureTrim(); }
            set { SetPropertyValue("persinfo4", ref fpersinfo4, value); }
        }
        private string fpersinfo5;
        public string persinfo5
        {
            get { return fpersinfo5.SecureTrim(); }
            set { SetPropertyValue("persinfo5", ref fpersinfo5, value); }
        }
        private string fpersinfo6;
        public string persinfo6
        {
            get { return fpersinfo6.SecureTrim(); }
            set { SetPropertyValue("persinfo6", ref fpersinfo6, value); }
        }
        /// <summary>
        /// Employment entry date, separate from TechEintritt and from the fromdate/todate validity
        /// pair below.
        /// </summary>
        private DateTime? fbescheintritt;
        public DateTime? bescheintritt
        {
            get { return fbescheintritt; }
            set { SetPropertyValue("bescheintritt", ref fbescheintritt, value); }
        }
        private DateTime? fbeschaustritt;
        public DateTime? beschaustritt
        {
            get { return fbeschaustritt; }
            set { SetPropertyValue("beschaustritt", ref fbeschaustritt, value); }
        }
        /// <summary>
        /// Two further personnel numbers stored independently of PersNr; nothing enforces
        /// uniqueness across the three.
        /// </summary>
        private string fPersNr2;
        public string PersNr2
        {
            get { return fPersNr2.SecureTrim(); }
            set { SetPropertyValue("PersNr2", ref fPersNr2, value); }
        }
        private string fPersNr3;
        public string PersNr3
        {
            get { return fPersNr3.SecureTrim(); }
            set { SetPropertyValue("PersNr3", ref fPersNr3, value); }
        }
        private DateTime? fTechEintritt;
        public DateTime? TechEintritt
        {
            get { return fTechEintritt; }
            set { SetPropertyValue("TechEintritt", ref fTechEintritt, value); }
        }
        /// <summary>
        /// fromdate and todate are non-nullable, so an unset bound reads DateTime.MinValue rather
        /// than null; callers that filter on them should treat that value as unset.
        /// </summary>
        private DateTime ffromdate;
        public DateTime fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue("fromdate", ref ffromdate, value); }
        }
        private DateTime ftodate;
        public DateTime todate
        {
            get { return ftodate; }
            set { SetPropertyValue("todate", ref ftodate, value); }
        }
        /// <summary>
        /// The insertdate, insertuser and insertmachine columns are not filled by OnSaving; whoever
        /// creates the record must set them.
        /// </summary>
        private DateTime finsertdate;
        public DateTime insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue("insertdate", ref finsertdate, value); }
        }
        private string finsertuser;
        public string insertuser
        {
            get { return finsertuser.SecureTrim(); }
            set { SetPropertyValue("insertuser", ref finsertuser, value); }
        }
        private string finsertmachine;
        public string insertmachine
        {
            get { return finsertmachine.SecureTrim(); }
            set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
        }
        /// <summary>
        /// BestaPflichtig and BFSPflichtig are nullable int codes, so a third state (null) exists
        /// besides any yes/no values.
        /// </summary>
        private int? fBestaPflichtig;
        public int? BestaPflichtig
        {
            get { return fBestaPflichtig; }
            set { SetPropertyValue("BestaPflichtig", ref fBestaPflichtig, value); }
        }
        private int? fBFSPflichtig;
        public int? BFSPflichtig
        {
            get { return fBFSPflichtig; }
            set { SetPropertyValue("BFSPflichtig", ref fBFSPflichtig, value); }
        }
        /// <summary>
        /// Initialized to false, and because the property is not persisted it goes back to false
        /// whenever the object is loaded again.
        /// </summary>
        private bool fFilterCheck = false;
        /// <summary>
        /// NonPersistent keeps this out of the table, so it only holds per-session state, yet it
        /// still raises change notification through SetPropertyValue.
        /// </summary>
        [NonPersistent]
        public bool FilterCheck
        {
            get { return fFilterCheck; }
            set { SetPropertyValue("FilterCheck", ref fFilterCheck, value); }
        }
        /// <summary>
        /// Persisted bool with an explicit false default, matching the default a new row gets
        /// before any assignment.
        /// </summary>
        private bool fAlleinerziehend = false;
        public bool Alleinerziehend
        {
            get { return fAlleinerziehend; }
            set { SetPropertyValue("Alleinerziehend", ref fAlleinerziehend, value); }
        }
        private string fPartner_Strasse;
        /// <summary>
        /// Declared as varchar(MAX), so unlike PartnerSozVersNr this column has no practical length
        /// cap in the schema XPO generates.
        /// </summary>
        [DbType("varchar(MAX)")]
        public string Partner_Strasse
        {
            get { return fPartner_Strasse.SecureTrim(); }
            set { SetPropertyValue("Partner_Strasse", ref fPartner_Strasse, value); }
        }
       
        
       
        /// <summary>
        /// Builds a diagnostic string from the key and three names; for key 12, PersNr P7, Name
        /// Muster and Vorname Anna it gives "Mitarbeiter:[Id:12, PersId:P7, Name:Muster,
        /// Vorname:Anna]".
        /// </summary>
        public override string ToString()
        {
            // PersNr, Name and Vorname already pass through SecureTrim in their getters, so the
            // extra call here runs on values that are already processed.
            return $"Mitarbeiter:[Id:{key_mitarbeiter}, PersId:{PersNr.SecureTrim()}, Name:{Name.SecureTrim()}, Vorname:{Vorname.SecureTrim()}]";
        }
        /// <summary>
        /// Normal XPO constructor: the object belongs to the given session, which loads and saves
        /// it and resolves its references.
        /// </summary>
        public sal_mitarbeiter(Session session) : base(session) { }
        /// <summary>
        /// Parameterless constructor that binds to Session.DefaultSession, so objects built this
        /// way share that global session and its connection rather than the caller's unit of work.
        /// </summary>
        public sal_mitarbeiter() : base(Session.DefaultSession) { }
        /// <summary>
        /// Runs only for newly created objects, not for loaded ones; it sets no defaults of its
        /// own, so new records start from the field initializers and type defaults.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }
        /// <summary>
        /// Called by XPO just before the object is written; the base call comes first so the base
        /// class finishes its own save logic before the timestamp is set.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
            // Goes through SetPropertyValue rather than a direct field write, so the change is
            // tracked and the new timestamp is part of the same save; it uses local time, not UTC.
            SetPropertyValue("ModifiziertAm", ref fModifiziertAm, DateTime.Now);
        }
    }
}
