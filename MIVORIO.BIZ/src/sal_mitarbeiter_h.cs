/*
 * Defines an XPO persistent record, held in a Session, that stores one set of employee data:
 * personal details, civil status, partner and emergency contact, withholding-tax settings,
 * employment dates and audit stamps. Scalar properties write through the inherited
 * SetPropertyValue with their backing field. Properties that hold another persistent object
 * compare the old and new value themselves and call OnChanged only when they differ. Most string
 * getters return the stored text through SecureTrim, while setters store the value as given. Each
 * save passes through OnSaving, which stamps ModifiziertAm with the current local time after the
 * base class has run its own saving logic.
 */
using System;
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using MIVORIO.BIZ.Dao;
using Commons;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Derives from BaseMDO with an Int32 identifier, which this class supplies through the Id
	/// override. Every persistent property follows one of two setter patterns. Scalars use
	/// SetPropertyValue. References to other sal_ classes compare old and new, assign, and then
	/// call OnChanged.
	/// </summary>
	public class sal_mitarbeiter_h : BaseMDO<Int32>
	{
        #region private Fields
        /// <summary>
        /// Backing field for the primary key. Because the key property is marked Key(true), the
        /// value is generated when the record is first stored, and it stays zero on a new, unsaved
        /// object.
        /// </summary>
        private int fkey_mitarbeiter_h;
        private bool _xBorder;
        private int _template;
        /// <summary>
        /// Holds the linked employee as a plain int, not as an object reference. XPO stores the
        /// number as it is, and reading it loads no related object.
        /// </summary>
        private int _fk_mitarbeiter;
        /// <summary>
        /// Holds a reference to another persistent object. XPO persists the key of the referenced
        /// object, and the property raises OnChanged itself rather than going through
        /// SetPropertyValue.
        /// </summary>
        private sal_firmaLohnlaeufe ffk_lohnlauf;
        /// <summary>
        /// Nullable so that null can mean no value chosen, which differs from a stored zero.
        /// </summary>
        private int? _freiGrenzeTyp;
        private string _lohnblatt_pwd;
        private int? _chTage;
		/// <summary>
		/// The DevExpress display caption is attached to the backing field here, not to the
		/// FK_Firma property.
		/// </summary>
		[DevExpress.Xpo.DisplayName("Firma")]	
		private sal_firma fFK_Firma;
		private string fPersNr;
		private sal_Titel fFK_Titel;
		private sal_anreden fFK_Anrede;
		private string fName;
		private string fVorname;
		private string fKuerzel;
		private DateTime? fGebDatum;
		private string fAHVNr;
		private sal_Sprachen fFK_Sprache;
		private sal_familienak fFK_FAK;
		/// <summary>
		/// These int? codes are stored as raw numbers with no range check in this class. Null means
		/// the field was left empty.
		/// </summary>
		private int? fFK_Zivilstand;
		private int? fFK_QSTAustrittGrund;
		private DateTime? fZivilStandGueltigAb;
		/// <summary>
		/// Non-nullable flags such as this one default to false on a new object until a value is
		/// assigned.
		/// </summary>
		private bool fKonkubinat;
		private int? fKonkubinatsCustody;
		private int? fKonkubinatsArt;
		private sal_ortschaften fFK_Heimatort;
		private sal_nationalitaeten fFK_Nationalitaet;
		private int? fFK_Konfession;
		private string fMilitaereinteilung;
		private int? fFK_Ausweis;
		private DateTime? fAusweis_von;
		private DateTime? fAusweis_bis;
		private int? fNebenerwerb;
		private int? fQSTandere;
		private int? fQSTRente;
		private bool fQSTWohnsitzSchweiz;
		private bool fQSTWohnsitzAusland;
		private int? fQSTWohnsitzKanton;
		private int? fQSTAufenthaltsTyp;
		private int? fQSTLand;
		private int? fQSTSonderfaelle;
		private bool fQSTSpezBewillCode;
		private string fPartnerName;
		private string fPartnerVorname;
		private string fPartnerSozVersNr;
		private DateTime? fPartnerGebDatum;
		private sal_nationalitaeten fFK_PartnerNationalitaet;
		private int? fPartner_arbeitet;
		private string fPartner_AG;
		private bool fPartner_RentenBezueger;
		private bool fPartner_Hauptbesch;
		private DateTime? fPartner_BeschVon;
		private DateTime? fPartner_BeschBis;
		private DateTime? fPartner_RenteVon;
		private DateTime? fPartner_RenteBis;
		private sal_ortschaften fFK_PartnerHeimatort;
		private int? fFK_PartnerKonfession;
		private sal_anreden fFK_NotfallAnrede;
		private string fNotfallName;
		private string fNotfallVorname;
		/// <summary>
		/// Non-nullable dates start at DateTime.MinValue on a new object unless some caller assigns
		/// them, and this class never assigns fErfasstAm.
		/// </summary>
		private DateTime fErfasstAm;
		private string fErfasstVon;
		/// <summary>
		/// Overwritten with DateTime.Now in OnSaving on every save, so a value assigned before
		/// saving does not survive the save.
		/// </summary>
		private DateTime fModifiziertAm;
		private string fModifiziertVon;
		private string fBemerkungen;
		private string fNatel;
		private sal_ortschaften fFK_NotfallOrt;
		private sal_verwandtschaftsgrad ffk_verwandtschaftsgrad;
		private sal_Sprachen ffk_muttersprache;
        private string fpartnertelefon;
        private string fnotfalltelefon;
		/// <summary>
		/// Holds the picture in memory as a System.Drawing.Image. The conversion to a storable form
		/// is declared on the MitarbeiterBild property.
		/// </summary>
		private Image fMitarbeiterBild;
        private int? ffk_qst;
        private int? ffk_qstkanton;
        private string fqstcode;
        private int? fqstkinder;
        private string fpartnerstrasse;
        private string fpartnermobile;
        private string fnotfallmobile;
        private int? fqstnettoaufrechnen;
        private string fEMail;
        private sal_anreden ffk_partneranrede;
        private sal_ortschaften ffk_qstort;
        private string fpersinfo1;
        private string fpersinfo2;
        private string fpersinfo3;
        private string fpersinfo4;
        private string fpersinfo5;
        private string fpersinfo6;
        private DateTime? fbescheintritt;
        private DateTime? fbeschaustritt;
        private string fPersNr2;
        private string fPersNr3;
        private DateTime? fTechEintritt;
        /// <summary>
        /// Non-nullable, like the other plain DateTime fields, so an unset period bound reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        private DateTime ffromdate;
        private DateTime ftodate;
        private DateTime finsertdate;
        private string finsertuser;
        private string finsertmachine;
        private int? fBestaPflichtig;
        private int? fBFSPflichtig;
        /// <summary>
        /// Backs a property marked NonPersistent, so its value exists only in memory and is lost
        /// when the object is reloaded.
        /// </summary>
        private bool fFilterCheck;
        private bool fAlleinerziehend;
        private sal_ortschaften fFK_PartnerOrt;
        private string fPartner_Strasse;
		
		#endregion

		#region Properties
        /// <summary>
        /// Maps the identifier required by the base class onto key_mitarbeiter_h, so reading or
        /// setting Id reads or writes the same field and goes through the same change tracking.
        /// </summary>
        public override Int32 Id
        {
            get { return key_mitarbeiter_h; }
            set { key_mitarbeiter_h = value; }
        }
		/// <summary>
		/// Key(true) marks this as the primary key and asks XPO to generate it. Code should
		/// therefore not depend on the value before the first save.
		/// </summary>
		[Key(true)]
		public int key_mitarbeiter_h
		{
			get { return fkey_mitarbeiter_h; }
			set
			{
				// Scalar pattern used by most properties: SetPropertyValue receives the property
				// name, the backing field by ref and the new value. The name string must match the
				// property name for change notifications to identify the right member.
				SetPropertyValue("key_mitarbeiter_h", ref fkey_mitarbeiter_h, value);
			}
		}

        public bool XBorder
        {
            get { return _xBorder; }
			set
			{
				// XBorder and template are plain value-type columns with no conversion on either
				// read or write.
				SetPropertyValue("XBorder", ref _xBorder, value);
			}
		}
		public int template
		{
			get { return _template; }
			set
			{
				SetPropertyValue("template", ref _template, value);
			}
		}
        public int FK_mitarbeiter
        {
            get { return _fk_mitarbeiter; }
            set
            {
                SetPropertyValue("FK_mitarbeiter", ref _fk_mitarbeiter, value);
            }
        }
        /// <summary>
        /// Reference pattern: the setter keeps the old object, returns early when the new one
        /// equals it, and otherwise assigns and reports the name together with the old and new
        /// values through OnChanged.
        /// </summary>
        public sal_firmaLohnlaeufe fk_lohnlauf
        {
            get { return ffk_lohnlauf; }
            set
            {
                sal_firmaLohnlaeufe oldValue = ffk_lohnlauf;
                // Because of this early return, assigning the same reference again raises no
                // change notification and does not mark the object as modified.
                if (oldValue == value)
                    return;

                ffk_lohnlauf = value;
                // The order matters. The field is assigned before OnChanged, so handlers that read
                // fk_lohnlauf during the notification already see the new value.
                OnChanged("fk_lohnlauf", oldValue, value);
            }
        }


        public int? AHVFreiGrenzeTyp
        {
            get { return _freiGrenzeTyp; }
            set
            {
                SetPropertyValue("AHVFreiGrenzeTyp", ref _freiGrenzeTyp, value);
            }
        }
        /// <summary>
        /// This is the only string property that is not passed through SecureTrim. It is returned
        /// exactly as stored, including any surrounding whitespace.
        /// </summary>
        public string lohnblatt_pwd
        {
            get { return _lohnblatt_pwd; }
            set
            {
                SetPropertyValue("lohnblatt_pwd", ref _lohnblatt_pwd, value);
            }
        }
        public int? CHTage
        {
            get { return _chTage; }
            set
            {
                SetPropertyValue("CHTage", ref _chTage, value);
            }
        }

		/// <summary>
		/// The same reference pattern is used by every sal_ typed property in this class. Assigning
		/// null is allowed and is reported as a change when the old value was not null.
		/// </summary>
		public sal_firma FK_Firma
		{
			get { return fFK_Firma; }
			set
			{
				sal_firma oldValue = fFK_Firma;
				if (oldValue == value)
					return;

				fFK_Firma = value;
				OnChanged("FK_Firma", oldValue, value);
			}
		}

		public string PersNr
		{
			// The getter returns fPersNr through SecureTrim, while the setter stores the raw
			// value. The text read back can therefore differ from what was assigned, for example
			// when the assigned number carried trailing spaces.
			get { return fPersNr.SecureTrim(); }
			set
			{
				// The raw value is passed to SetPropertyValue, so any comparison or notification
				// there uses the untrimmed text, not the result of the getter.
				SetPropertyValue("PersNr", ref fPersNr, value);
			}
		}

		public sal_Titel FK_Titel
		{
			get { return fFK_Titel; }
			set
			{
				sal_Titel oldValue = fFK_Titel;
				if (oldValue == value)
					return;

				fFK_Titel = value;
				OnChanged("FK_Titel", oldValue, value);
			}
		}
		
		public sal_anreden FK_Anrede
		{
			get { return fFK_Anrede; }
			set
			{
				sal_anreden oldValue = fFK_Anrede;
				if (oldValue == value)
					return;

				fFK_Anrede = value;
				OnChanged("FK_Anrede", oldValue, value);
			}
		}
		
		public string Name
		{
			get { return fName.SecureTrim(); }
			set
			{
				SetPropertyValue("Name", ref fName, value);
			}
		}

		public string Vorname
		{
			get { return fVorname.SecureTrim(); }
			set
			{
				SetPropertyValue("Vorname", ref fVorname, value);
			}
		}

		public string Kuerzel
		{
			get { return fKuerzel.SecureTrim(); }
			set
			{
				SetPropertyValue("Kuerzel", ref fKuerzel, value);
			}
		}

		/// <summary>
		/// Nullable dates such as GebDatum keep null as the value for an unknown date, and nothing
		/// in this class checks their range.
		/// </summary>
		public DateTime? GebDatum
		{
			get { return fGebDatum; }
			set
			{
				SetPropertyValue("GebDatum", ref fGebDatum, value);
			}
		}

		public string AHVNr
		{
			get { return fAHVNr.SecureTrim(); }
			set
			{
				SetPropertyValue("AHVNr", ref fAHVNr, value);
			}
		}

		public sal_Sprachen FK_Sprache
		{
			get { return fFK_Sprache; }
			set
			{
				sal_Sprachen oldValue = fFK_Sprache;
				if (oldValue == value)
					return;

				fFK_Sprache = value;
				OnChanged("FK_Sprache", oldValue, value);
			}
		}

		public sal_familienak FK_FAK
		{
			get { return fFK_FAK; }
			set
			{
				sal_familienak oldValue = fFK_FAK;
				if (oldValue == value)
					return;

				fFK_FAK = value;
				OnChanged("FK_FAK", oldValue, value);
			}
		}

		/// <summary>
		/// Stored as a nullable integer code and not as an object reference. No lookup or
		/// validation happens when it is set.
		/// </summary>
		public int? FK_Zivilstand
		{
			get { return fFK_Zivilstand; }
			set
			{
				SetPropertyValue("FK_Zivilstand", ref fFK_Zivilstand, value);
			}
		}

        public int? FK_QSTAustrittGrund
        {
            get { return fFK_QSTAustrittGrund; }
            set
            {
                SetPropertyValue("FK_QSTAustrittGrund", ref fFK_QSTAustrittGrund, value);
            }
        }

		/// <summary>
		/// Kept separately from FK_Zivilstand, and nothing in this class requires the two to be set
		/// together.
		/// </summary>
		public DateTime? ZivilStandGueltigAb
		{
			get { return fZivilStandGueltigAb; }
			set
			{
				SetPropertyValue("ZivilStandGueltigAb", ref fZivilStandGueltigAb, value);
			}
		}

		public bool Konkubinat
		{
			get { return fKonkubinat; }
			set
			{
				SetPropertyValue("Konkubinat", ref fKonkubinat, value);
			}
		}

		public int? KonkubinatsCustody
		{
			get { return fKonkubinatsCustody; }
			set
			{
				SetPropertyValue("KonkubinatsCustody", ref fKonkubinatsCustody, value);
			}
		}

		public int? KonkubinatsArt
		{
			get { return fKonkubinatsArt; }
			set
			{
				SetPropertyValue("KonkubinatsArt", ref fKonkubinatsArt, value);
			}
		}

		public sal_ortschaften FK_Heimatort
		{
			get { return fFK_Heimatort; }
			set
			{
				sal_ortschaften oldValue = fFK_Heimatort;
				if (oldValue == value)
					return;

				fFK_Heimatort = value;
				OnChanged("FK_Heimatort", oldValue, value);
			}
		}

		public sal_nationalitaeten FK_Nationalitaet
		{
			get { return fFK_Nationalitaet; }
			set
			{
				sal_nationalitaeten oldValue = fFK_Nationalitaet;
				if (oldValue == value)
					return;

				fFK_Nationalitaet = value;
				OnChanged("FK_Nationalitaet", oldValue, value);
			}
		}

		public int? FK_Konfession
		{
			get { return fFK_Konfession; }
			set
			{
				SetPropertyValue("FK_Konfession", ref fFK_Konfession, value);
			}
		}

		public string Militaereinteilung
		{
			get { return fMilitaereinteilung.SecureTrim(); }
			set
			{
				SetPropertyValue("Militaereinteilung", ref fMilitaereinteilung, value);
			}
		}

		public int? FK_Ausweis
		{
			get { return fFK_Ausweis; }
			set
			{
				SetPropertyValue("FK_Ausweis", ref fFK_Ausweis, value);
			}
		}

		public DateTime? Ausweis_von
		{
			get { return fAusweis_von; }
			set
			{
				SetPropertyValue("Ausweis_von", ref fAusweis_von, value);
			}
		}

		public DateTime? Ausweis_bis
		{
			get { return fAusweis_bis; }
			set
			{
				SetPropertyValue("Ausweis_bis", ref fAusweis_bis, value);
			}
		}

		public int? Nebenerwerb
		{
			get { return fNebenerwerb; }
			set
			{
				SetPropertyValue("Nebenerwerb", ref fNebenerwerb, value);
			}
		}

		public int? QSTandere
		{
			get { return fQSTandere; }
			set
			{
				SetPropertyValue("QSTandere", ref fQSTandere, value);
			}
		}

		public int? QSTRente
		{
			get { return fQSTRente; }
			set
			{
				SetPropertyValue("QSTRente", ref fQSTRente, value);
			}
		}

		/// <summary>
		/// QSTWohnsitzSchweiz and QSTWohnsitzAusland are two independent flags. This class does not
		/// stop both from being true or both from being false.
		/// </summary>
		public bool QSTWohnsitzSchweiz
		{
			get { return fQSTWohnsitzSchweiz; }
			set
			{
				SetPropertyValue("QSTWohnsitzSchweiz", ref fQSTWohnsitzSchweiz, value);
			}
		}

		public bool QSTWohnsitzAusland
		{
			get { return fQSTWohnsitzAusland; }
			set
			{
				SetPropertyValue("QSTWohnsitzAusland", ref fQSTWohnsitzAusland, value);
			}
		}

		public int? QSTWohnsitzKanton
		{
			get { return fQSTWohnsitzKanton; }
			set
			{
				SetPropertyValue("QSTWohnsitzKanton", ref fQSTWohnsitzKanton, value);
			}
		}

		public int? QSTAufenthaltsTyp
		{
			get { return fQSTAufenthaltsTyp; }
			set
			{
				SetPropertyValue("QSTAufenthaltsTyp", ref fQSTAufenthaltsTyp, value);
			}
		}

		public int? QSTLand
		{
			get { return fQSTLand; }
			set
			{
				SetPropertyValue("QSTLand", ref fQSTLand, value);
			}
		}

		public int? QSTSonderfaelle
		{
			get { return fQSTSonderfaelle; }
			set
			{
				SetPropertyValue("QSTSonderfaelle", ref fQSTSonderfaelle, value);
			}
		}

		public bool QSTSpezBewillCode
		{
			get { return fQSTSpezBewillCode; }
			set
			{
				SetPropertyValue("QSTSpezBewillCode", ref fQSTSpezBewillCode, value);
			}
		}

		public string PartnerName
		{
			get { return fPartnerName.SecureTrim(); }
			set
			{
				SetPropertyValue("PartnerName", ref fPartnerName, value);
			}
		}

		public string PartnerVorname
		{
			get { return fPartnerVorname.SecureTrim(); }
			set
			{
				SetPropertyValue("PartnerVorname", ref fPartnerVorname, value);
			}
		}

		/// <summary>
		/// DbType fixes the column as varchar(100). Longer values are passed on to the database as
		/// they are, because the setter does no truncation.
		/// </summary>
		[DbType("varchar(100)")]
		public string PartnerSozVersNr
		{
			get { return fPartnerSozVersNr.SecureTrim(); }
			set
			{
				SetPropertyValue("PartnerSozVersNr", ref fPartnerSozVersNr, value);
			}
		}

		public DateTime? PartnerGebDatum
		{
			get { return fPartnerGebDatum; }
			set
			{
				SetPropertyValue("PartnerGebDatum", ref fPartnerGebDatum, value);
			}
		}

		public sal_nationalitaeten FK_PartnerNationalitaet
		{
			get { return fFK_PartnerNationalitaet; }
			set
			{
				sal_nationalitaeten oldValue = fFK_PartnerNationalitaet;
				if (oldValue == value)
					return;

				fFK_PartnerNationalitaet = value;
				OnChanged("FK_PartnerNationalitaet", oldValue, value);
			}
		}

		public int? Partner_arbeitet
		{
			get { return fPartner_arbeitet; }
			set
			{
				SetPropertyValue("Partner_arbeitet", ref fPartner_arbeitet, value);
			}
		}

		public string Partner_AG
		{
			get { return fPartner_AG.SecureTrim(); }
			set
			{
				SetPropertyValue("Partner_AG", ref fPartner_AG, value);
			}
		}

		public bool Partner_RentenBezueger
		{
			get { return fPartner_RentenBezueger; }
			set
			{
				SetPropertyValue("Partner_RentenBezueger", ref fPartner_RentenBezueger, value);
			}
		}

		public bool Partner_Hauptbesch
		{
			get { return fPartner_Hauptbesch; }
			set
			{
				SetPropertyValue("Partner_Hauptbesch", ref fPartner_Hauptbesch, value);
			}
		}

		public DateTime? Partner_BeschVon
		{
			get { return fPartner_BeschVon; }
			set
			{
				SetPropertyValue("Partner_BeschVon", ref fPartner_BeschVon, value);
			}
		}

		public DateTime? Partner_BeschBis
		{
			get { return fPartner_BeschBis; }
			set
			{
				SetPropertyValue("Partner_BeschBis", ref fPartner_BeschBis, value);
			}
		}

		public DateTime? Partner_RenteVon
		{
			get { return fPartner_RenteVon; }
			set
			{
				SetPropertyValue("Partner_RenteVon", ref fPartner_RenteVon, value);
			}
		}

		public DateTime? Partner_RenteBis
		{
			get { return fPartner_RenteBis; }
			set
			{
				SetPropertyValue("Partner_RenteBis", ref fPartner_RenteBis, value);
			}
		}

		public sal_ortschaften FK_PartnerHeimatort
		{
			get { return fFK_PartnerHeimatort; }
			set
			{
				sal_ortschaften oldValue = fFK_PartnerHeimatort;
				if (oldValue == value)
					return;

				fFK_PartnerHeimatort = value;
				OnChanged("FK_PartnerHeimatort", oldValue, value);
			}
		}

		public int? FK_PartnerKonfession
		{
			get { return fFK_PartnerKonfession; }
			set
			{
				SetPropertyValue("FK_PartnerKonfession", ref fFK_PartnerKonfession, value);
			}
		}

		public sal_anreden FK_NotfallAnrede
		{
			get { return fFK_NotfallAnrede; }
			set
			{
				sal_anreden oldValue = fFK_NotfallAnrede;
				if (oldValue == value)
					return;

				fFK_NotfallAnrede = value;
				OnChanged("FK_NotfallAnrede", oldValue, value);
			}
		}

		public string NotfallName
		{
			get { return fNotfallName.SecureTrim(); }
			set
			{
				SetPropertyValue("NotfallName", ref fNotfallName, value);
			}
		}

		public string NotfallVorname
		{
			get { return fNotfallVorname.SecureTrim(); }
			set
			{
				SetPropertyValue("NotfallVorname", ref fNotfallVorname, value);
			}
		}

		/// <summary>
		/// Not set automatically anywhere in this class, unlike ModifiziertAm.
		/// </summary>
		public DateTime ErfasstAm
		{
			get { return fErfasstAm; }
			set
			{
				SetPropertyValue("ErfasstAm", ref fErfasstAm, value);
			}
		}

		public string ErfasstVon
		{
			get { return fErfasstVon.SecureTrim(); }
			set
			{
				SetPropertyValue("ErfasstVon", ref fErfasstVon, value);
			}
		}

		/// <summary>
		/// Any value assigned here is replaced in OnSaving during the next save.
		/// </summary>
		public DateTime ModifiziertAm
		{
			get { return fModifiziertAm; }
			set
			{
				SetPropertyValue("ModifiziertAm", ref fModifiziertAm, value);
			}
		}

		/// <summary>
		/// Unlike the timestamp, the user name is not stamped by this class and keeps whatever the
		/// caller assigned.
		/// </summary>
		public string ModifiziertVon
		{
			get { return fModifiziertVon.SecureTrim(); }
			set
			{
				SetPropertyValue("ModifiziertVon", ref fModifiziertVon, value);
			}
		}

		public string Bemerkungen
		{
			get { return fBemerkungen.SecureTrim(); }
			set
			{
				SetPropertyValue("Bemerkungen", ref fBemerkungen, value);
			}
		}

		public string Natel
		{
			get { return fNatel.SecureTrim(); }
			set
			{
				SetPropertyValue("Natel", ref fNatel, value);
			}
		}

		public sal_ortschaften FK_NotfallOrt
		{
			get { return fFK_NotfallOrt; }
			set
			{
				sal_ortschaften oldValue = fFK_NotfallOrt;
				if (oldValue == value)
					return;

				fFK_NotfallOrt = value;
				OnChanged("FK_NotfallOrt", oldValue, value);
			}
		}

		public sal_verwandtschaftsgrad fk_verwandtschaftsgrad
		{
			get { return ffk_verwandtschaftsgrad; }
			set
			{
				sal_verwandtschaftsgrad oldValue = ffk_verwandtschaftsgrad;
				if (oldValue == value)
					return;

				ffk_verwandtschaftsgrad = value;
				OnChanged("fk_verwandtschaftsgrad", oldValue, value);
			}
		}

		public sal_Sprachen fk_muttersprache
		{
			get { return ffk_muttersprache; }
			set
			{
				sal_Sprachen oldValue = ffk_muttersprache;
				if (oldValue == value)
					return;

				ffk_muttersprache = value;
				OnChanged("fk_muttersprache", oldValue, value);
			}
		}

		public string partnertelefon
		{
			get { return fpartnertelefon.SecureTrim(); }
			set
			{
				SetPropertyValue("partnertelefon", ref fpartnertelefon, value);
			}
		}

		public string notfalltelefon
		{
			get { return fnotfalltelefon.SecureTrim(); }
			set
			{
				SetPropertyValue("notfalltelefon", ref fnotfalltelefon, value);
			}
		}

		/// <summary>
		/// ImageValueConverter converts the Image to a storable form for the database and back when
		/// the record is loaded, so the column does not hold the Image object itself.
		/// </summary>
		[ValueConverter(typeof(ImageValueConverter))]
		public Image MitarbeiterBild
		{
			get { return fMitarbeiterBild; }
			set
			{
				SetPropertyValue("MitarbeiterBild", ref fMitarbeiterBild, value);
			}
		}
        /// <summary>
        /// The withholding-tax settings that follow mix nullable integer codes, trimmed strings and
        /// one place reference, fk_qstort, which uses the OnChanged pattern.
        /// </summary>
        public int? fk_qst
        {
            get { return ffk_qst; }
            set
            {
                SetPropertyValue("fk_qst", ref ffk_qst, value);
            }
        }
        public int? fk_qstkanton
        {
            get { return ffk_qstkanton; }
            set
            {
                SetPropertyValue("fk_qstkanton", ref ffk_qstkanton, value);
            }
        }
        public string qstcode
        {
            get { return fqstcode.SecureTrim(); }
            set
            {
                SetPropertyValue("qstcode", ref fqstcode, value);
            }
        }
        public int? qstkinder
        {
            get { return fqstkinder; }
            set
            {
                SetPropertyValue("qstkinder", ref fqstkinder, value);
            }
        }
        public string partnerstrasse
        {
            get { return fpartnerstrasse.SecureTrim(); }
            set
            {
                SetPropertyValue("partnerstrasse", ref fpartnerstrasse, value);
            }
        }
        public string partnermobile
        {
            get { return fpartnermobile.SecureTrim(); }
            set
            {
                SetPropertyValue("partnermobile", ref fpartnermobile, value);
            }
        }
        public string notfallmobile
        {
            get { return fnotfallmobile.SecureTrim(); }
            set
            {
                SetPropertyValue("notfallmobile", ref fnotfallmobile, value);
            }
        }
        public int? qstnettoaufrechnen
        {
            get { return fqstnettoaufrechnen; }
            set
            {
                SetPropertyValue("qstnettoaufrechnen", ref fqstnettoaufrechnen, value);
            }
        }
        public string EMail
        {
            get { return fEMail.SecureTrim(); }
            set
            {
                SetPropertyValue("EMail", ref fEMail, value);
            }
        }
        public sal_anreden fk_partneranrede
        {
            get { return ffk_partneranrede; }
            set
            {
                sal_anreden oldValue = ffk_partneranrede;
                if (oldValue == value)
                    return;

                ffk_partneranrede = value;
                OnChanged("fk_partneranrede", oldValue, value);
            }
        }
        public sal_ortschaften fk_qstort
        {
            get { return ffk_qstort; }
            set
            {
                sal_ortschaften oldValue = ffk_qstort;
                if (oldValue == value)
                    return;

                ffk_qstort = value;
                OnChanged("fk_qstort", oldValue, value);
            }
        }
        /// <summary>
        /// persinfo1 to persinfo6 are six free-text slots that share the same trimmed-getter
        /// pattern and carry no structure defined in this class.
        /// </summary>
        public string persinfo1
        {
            get { return fpersinfo1.SecureTrim(); }
            set
            {
                SetPropertyValue("persinfo1", ref fpersinfo1, value);
            }
        }
        public string persinfo2
        {
            get { return fpersinfo2.SecureTrim(); }
            set
            {
                SetPropertyValue("persinfo2", ref fpersinfo2, value);
            }
        }
        public string persinfo3
        {
            get { return fpersinfo3.SecureTrim(); }
            set
            {
                SetPropertyValue("persinfo3", ref fpersinfo3, value);
            }
        }
        public string persinfo4
        {
            get { return fpersinfo4.SecureTrim(); }
            set
            {
                SetPropertyValue("persinfo4", ref fpersinfo4, value);
            }
        }
        public string persinfo5
        {
            get { return fpersinfo5.SecureTrim(); }
            set
            {
                SetPropertyValue("persinfo5", ref fpersinfo5, value);
            }
        }
        public string persinfo6
        {
            get { return fpersinfo6.SecureTrim(); }
            set
            {
                SetPropertyValue("persinfo6", ref fpersinfo6, value);
            }
        }
        public DateTime? bescheintritt
        {
            get { return fbescheintritt; }
            set
            {
                SetPropertyValue("bescheintritt", ref fbescheintritt, value);
            }
        }
        public DateTime? beschaustritt
        {
            get { return fbeschaustritt; }
            set
            {
                SetPropertyValue("beschaustritt", ref fbeschaustritt, value);
            }
        }
        /// <summary>
        /// Extra personnel numbers that are stored like PersNr and trimmed on read. Nothing here
        /// checks that they are unique.
        /// </summary>
        public string PersNr2
        {
            get { return fPersNr2.SecureTrim(); }
            set
            {
                SetPropertyValue("PersNr2", ref fPersNr2, value);
            }
        }
        public string PersNr3
        {
            get { return fPersNr3.SecureTrim(); }
            set
            {
                SetPropertyValue("PersNr3", ref fPersNr3, value);
            }
        }
        public DateTime? TechEintritt
        {
            get { return fTechEintritt; }
            set
            {
                SetPropertyValue("TechEintritt", ref fTechEintritt, value);
            }
        }
        /// <summary>
        /// fromdate and todate are stored as assigned. This class does not check that fromdate is
        /// on or before todate.
        /// </summary>
        public DateTime fromdate
        {
            get { return ffromdate; }
            set
            {
                SetPropertyValue("fromdate", ref ffromdate, value);
            }
        }
        public DateTime todate
        {
            get { return ftodate; }
            set
            {
                SetPropertyValue("todate", ref ftodate, value);
            }
        }
        /// <summary>
        /// insertdate, insertuser and insertmachine are plain persisted values. Nothing in this
        /// class fills them in automatically.
        /// </summary>
        public DateTime insertdate
        {
            get { return finsertdate; }
            set
            {
                SetPropertyValue("insertdate", ref finsertdate, value);
            }
        }
        public string insertuser
        {
            get { return finsertuser.SecureTrim(); }
            set
            {
                SetPropertyValue("insertuser", ref finsertuser, value);
            }
        }
        public string insertmachine
        {
            get { return finsertmachine.SecureTrim(); }
            set
            {
                SetPropertyValue("insertmachine", ref finsertmachine, value);
            }
        }
        public int? BestaPflichtig
        {
            get { return fBestaPflichtig; }
            set
            {
                SetPropertyValue("BestaPflichtig", ref fBestaPflichtig, value);
            }
        }
        public int? BFSPflichtig
        {
            get { return fBFSPflichtig; }
            set
            {
                SetPropertyValue("BFSPflichtig", ref fBFSPflichtig, value);
            }
        }
        /// <summary>
        /// NonPersistent excludes this property from the database, so it can serve as an in-memory
        /// marker without affecting the stored record.
        /// </summary>
        [NonPersistent]
        public bool FilterCheck
        {
            get { return fFilterCheck; }
            set
            {
                SetPropertyValue("FilterCheck", ref fFilterCheck, value);
            }
        }
        /// <summary>
        /// Defaults to false on a new object, and the partner fields are not affected by changing
        /// it.
        /// </summary>
        public bool Alleinerziehend
        {
            get { return fAlleinerziehend; }
            set
            {
                SetPropertyValue("Alleinerziehend", ref fAlleinerziehend, value);
            }
        }
        public sal_ortschaften FK_PartnerOrt
        {
            get { return fFK_PartnerOrt; }
            set
            {
                sal_ortschaften oldValue = fFK_PartnerOrt;
                if (oldValue == value)
                    return;

                fFK_PartnerOrt = value;
                OnChanged("FK_PartnerOrt", oldValue, value);
            }
        }
        /// <summary>
        /// Declared as varchar(MAX), unlike PartnerSozVersNr. It is stored alongside the lower-case
        /// partnerstrasse property as a separate column.
        /// </summary>
        [DbType("varchar(MAX)")]
        public string Partner_Strasse
        {
            get { return fPartner_Strasse.SecureTrim(); }
            set
            {
                SetPropertyValue("Partner_Strasse", ref fPartner_Strasse, value);
            }
        }
		#endregion
		/// <summary>
		/// Shows only the key and the employee link. For example, key 17 with FK_mitarbeiter 5
		/// gives "Mitarbeiter:[Id:17, FK_Mitarbeiter:5]", and a new, unsaved record shows Id:0.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Mitarbeiter:[Id:{0}, FK_Mitarbeiter:{1}]", key_mitarbeiter_h, FK_mitarbeiter);
		}

		#region Constructors
		/// <summary>
		/// The usual constructor. The object belongs to the given session, and that session loads,
		/// tracks and saves it.
		/// </summary>
		public sal_mitarbeiter_h(Session session) : base(session) { }
		/// <summary>
		/// Binds the object to XPO's static Session.DefaultSession, so it is saved through that
		/// session and not through one chosen by the caller.
		/// </summary>
		public sal_mitarbeiter_h() : base(Session.DefaultSession) { }
		#endregion


        #region XPO CTOR
        /// <summary>
        /// XPO calls this only for newly created objects, not for objects loaded from the database.
        /// It currently adds nothing beyond the base behavior and is where defaults for new records
        /// would go.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }




        /// <summary>
        /// Runs during each save of this object, for new and existing records alike.
        /// </summary>
        protected override void OnSaving()
        {
            // The base logic runs first, so the timestamp below is applied last and cannot be
            // overwritten by the base class in this call.
            base.OnSaving();
            // Goes through SetPropertyValue with the backing field, not through a direct
            // assignment, so the session registers the new value as a change. DateTime.Now gives
            // local machine time.
            SetPropertyValue("ModifiziertAm", ref fModifiziertAm, DateTime.Now);
        }
        #endregion


    }
}
