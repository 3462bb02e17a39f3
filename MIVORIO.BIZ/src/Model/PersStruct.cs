/*
 * Holds one employee's personal record as flat properties, built either empty or from a
 * sal_mitarbeiter row. The mapping constructor copies scalar values straight across and trims most
 * text columns with SecureTrim. It replaces each referenced lookup object with just its key, so
 * the result carries integer foreign keys, not object graphs. Nothing is validated or computed
 * beyond that. Exactly two members are kept out of Newtonsoft JSON.
 */
using System;
using Commons;
using Payroll.Model;

namespace MIVORIO.BIZ.Model
{
    public class PersStruct
    {
        /// <summary>
        /// Public field, not a property. Neither constructor assigns it, so it keeps the default
        /// value of AnredeStruct until a caller sets it. Only FK_Anrede carries the salutation from
        /// the source row.
        /// </summary>
        public AnredeStruct anrede;

        /// <summary>
        /// Key_mitarbeiter starts at -1 instead of int's default 0. Every other member keeps its
        /// type default: for example, Name is null and IsTemplate is false.
        /// </summary>
        public PersStruct()
        {
            Key_mitarbeiter = -1;
        }


        /// <summary>
        /// Does not chain to the parameterless constructor, so Key_mitarbeiter comes only from the
        /// source. These members are never assigned here and keep their defaults: anrede, AHVNr,
        /// ErfasstAm, ErfasstVon, Fromdate, Todate, fk_militaergrad, fk_militaerstatus and
        /// Konkubinat. The non-nullable DateTime ones among them read DateTime.MinValue.
        /// </summary>
        public PersStruct(sal_mitarbeiter source)
        {
            ModifiziertVon = source.ModifiziertVon.SecureTrim();
            ModifiziertAm = source.ModifiziertAm;
            Insertuser = source.insertuser.SecureTrim();
            Insertmachine = source.insertmachine.SecureTrim();
            Insertdate = source.insertdate;

            // SozVersNr is filled from the source's Militaereinteilung column, not from a column
            // of the same name. AHVNr is left untouched.
            SozVersNr = source.Militaereinteilung.SecureTrim();
            Ausweis_bis = source.Ausweis_bis;
            Ausweis_von = source.Ausweis_von;
            // Bemerkungen and EMail are copied without SecureTrim, so surrounding whitespace from
            // the row is kept.
            Bemerkungen = source.Bemerkungen;
            Beschaustritt = source.beschaustritt;
            Bescheintritt = source.bescheintritt;
            BestaPflichtig = source.BestaPflichtig;
            BFSPflichtig = source.BFSPflichtig;

            EMail = source.EMail;
            // Lookup references are reduced to their keys, and ?. turns a missing reference into
            // null instead of throwing. If source.FK_Anrede is null, FK_Anrede becomes null. If it
            // points to a salutation whose key_anrede is 3, FK_Anrede becomes 3.
            FK_Anrede = source.FK_Anrede?.key_anrede;
            // Members without ?., such as FK_Ausweis and FK_Konfession, are plain values on the
            // source and are copied directly.
            FK_Ausweis = source.FK_Ausweis;
            FK_FAK = source.FK_FAK?.key_familienak;
            // No ?. here, so the source must have FK_Firma set. A null firm reference throws
            // NullReferenceException and the whole construction fails.
            FK_Firma = source.FK_Firma.key_firma;
            FK_Heimatort = source.FK_Heimatort?.key_plzortnr;
            FK_Konfession = source.FK_Konfession;
            fk_muttersprache = source.fk_muttersprache?.Key_Sprache;
            Fk_nationalitaet = source.FK_Nationalitaet?.key_nationalitaet;
            FK_NotfallAnrede = source.FK_NotfallAnrede?.key_anrede;
            FK_NotfallOrt = source.FK_NotfallOrt?.key_plzortnr;
            fk_partneranrede = source.fk_partneranrede?.key_anrede;
            FK_PartnerHeimatort = source.FK_PartnerHeimatort?.key_plzortnr;
            FK_PartnerKonfession = source.FK_PartnerKonfession;
            FK_PartnerNationalitaet = source.FK_PartnerNationalitaet?.key_nationalitaet;
            // Fk_qst and Fk_qstkanton come across as values. FK_qstort, like the other place
            // references, is unwrapped to key_plzortnr.
            Fk_qst = source.fk_qst;
            Fk_qstkanton = source.fk_qstkanton;
            FK_qstort = source.fk_qstort?.key_plzortnr;
            FK_Sprache = source.FK_Sprache?.Key_Sprache;
            FK_Titel = source.FK_Titel?.Key_Titel;
            fk_verwandtschaftsgrad = source.fk_verwandtschaftsgrad?.key_verwandtschaftsgrad;
            FK_Zivilstand = source.FK_Zivilstand;
            FK_QSTAustrittGrund = source.FK_QSTAustrittGrund;

            GebDatum = source.GebDatum;
            Key_mitarbeiter = source.key_mitarbeiter;
            // MitarbeiterBild receives the same Image reference as the source, so both objects
            // share one image instance.
            Kuerzel = source.Kuerzel.SecureTrim();
            MitarbeiterBild = source.MitarbeiterBild;
            ModifiziertAm = source.ModifiziertAm;
            ModifiziertVon = source.ModifiziertVon;
            Name = source.Name.SecureTrim();
            Natel = source.Natel.SecureTrim();
            Nebenerwerb = source.Nebenerwerb;
            QSTandere = source.QSTandere;
            QSTRente = source.QSTRente;
            QSTWohnsitzSchweiz = source.QSTWohnsitzSchweiz;
            QSTWohnsitzAusland = source.QSTWohnsitzAusland;
            QSTWohnsitzKanton = source.QSTWohnsitzKanton;
            QSTAufenthaltsTyp = source.QSTAufenthaltsTyp;
            QSTLand = source.QSTLand;
            QSTSonderfaelle = source.QSTSonderfaelle;
            QSTSpezBewillCode = source.QSTSpezBewillCode;

            Notfallmobile = source.notfallmobile.SecureTrim();
            NotfallName = source.NotfallName.SecureTrim();
            Notfalltelefon = source.notfalltelefon.SecureTrim();
            NotfallVorname = source.NotfallVorname.SecureTrim();
            Partner_AG = source.Partner_AG.SecureTrim();
            Partner_arbeitet = source.Partner_arbeitet;
            PartnerGebDatum = source.PartnerGebDatum;
            Partnermobile = source.partnermobile.SecureTrim();
            PartnerName = source.PartnerName.SecureTrim();
            PartnerSozVersNr = source.PartnerSozVersNr.SecureTrim();
            Partnerstrasse = source.partnerstrasse.SecureTrim();
            Partnertelefon = source.partnertelefon.SecureTrim();
            PartnerVorname = source.PartnerVorname.SecureTrim();
            // Partner_Strasse is a separate member from Partnerstrasse. It is filled from its own
            // source column and copied without trimming.
            Partner_Strasse = source.Partner_Strasse;
            FK_PartnerOrt = source.FK_PartnerOrt?.key_plzortnr;
            
            // The six free-text slots and the three personnel numbers are trimmed the same way.
            Persinfo1 = source.persinfo1.SecureTrim();
            Persinfo2 = source.persinfo2.SecureTrim();
            Persinfo3 = source.persinfo3.SecureTrim();
            Persinfo4 = source.persinfo4.SecureTrim();
            Persinfo5 = source.persinfo5.SecureTrim();
            Persinfo6 = source.persinfo6.SecureTrim();
            PersNr = source.PersNr.SecureTrim();
            PersNr2 = source.PersNr2.SecureTrim();
            PersNr3 = source.PersNr3.SecureTrim();
            Qstcode = source.qstcode.SecureTrim();
            Qstkinder = source.qstkinder;
            Qstnettoaufrechnen = source.qstnettoaufrechnen;
            TechEintritt = source.TechEintritt;
            Vorname = source.Vorname.SecureTrim();

            Alleinerziehend = source.Alleinerziehend;
            KonkubinatsArt = source.KonkubinatsArt;
            // Null stays null. A numeric value is kept as is, because C# enum casts do not check
            // that the number names a defined ConcubinageCustody member.
            KonkubinatsCustody = (ConcubinageCustody?)source.KonkubinatsCustody;
            ZivilStandGueltigAb = source.ZivilStandGueltigAb;
            Partner_RentenBezueger = source.Partner_RentenBezueger;
            Partner_Hauptbesch = source.Partner_Hauptbesch;
            Partner_BeschVon = source.Partner_BeschVon;
            Partner_BeschBis = source.Partner_BeschBis;
            Partner_RenteVon = source.Partner_RenteVon;
            Partner_RenteBis = source.Partner_RenteBis;
            CHTage = source.CHTage;
            LohnblattPwd = source.lohnblatt_pwd;
            AHVFreiGrenzeTyp = source.AHVFreiGrenzeTyp;
            // For a numeric template column, any nonzero value gives true: 1 becomes true and 0
            // becomes false.
            IsTemplate = Convert.ToBoolean(source.template);

            XBorder = source.XBorder;
        }

        public string AHVNr { get; set; }

        public string Bemerkungen { get; set; }

        public DateTime? Beschaustritt { get; set; }

        public DateTime? Bescheintritt { get; set; }

        public int? BestaPflichtig { get; set; }

        public int? BFSPflichtig { get; set; }

        public string EMail { get; set; }

        public DateTime ErfasstAm { get; set; }

        public string ErfasstVon { get; set; }

        public DateTime? GebDatum { get; set; }

        public int? Fk_qst { get; set; }
        public int? Fk_qstkanton { get; set; }
        public int? FK_qstort { get; set; }
        public int? FK_QSTAustrittGrund { get; set; }

        public DateTime? Ausweis_bis { get; set; }
        public DateTime? Ausweis_von { get; set; }

        public int? Nebenerwerb { get; set; }

        public int? QSTandere { get; set; }

        public int? QSTRente { get; set; }

        /// <summary>
        /// Plain bool, unlike most QST members, which are int?. An unset flag therefore reads
        /// false, not null.
        /// </summary>
        public bool QSTWohnsitzSchweiz { get; set; }

        public bool QSTWohnsitzAusland { get; set; }

        public int? QSTWohnsitzKanton { get; set; }

        public int? QSTAufenthaltsTyp { get; set; }

        public int? QSTLand { get; set; }

        public int? QSTSonderfaelle { get; set; }

        public bool QSTSpezBewillCode { get; set; }

        public string Qstcode { get; set; }

        public int? Qstkinder { get; set; }

        public int? FK_Ausweis { get; set; }

        public int? CHTage { get; set; }

        public int? Fk_nationalitaet { get; set; }

        public int? FK_Zivilstand { get; set; }

        public int? FK_Konfession { get; set; }

        public int? FK_Heimatort { get; set; }

        public int? FK_Sprache { get; set; }

        public int? fk_muttersprache { get; set; }

        public int? fk_militaergrad { get; set; }

        public int? fk_militaerstatus { get; set; }

        public int? FK_FAK { get; set; }

        public int? FK_Firma { get; set; }

        public int? FK_NotfallAnrede { get; set; }

        public int? FK_NotfallOrt { get; set; }

        public int? fk_partneranrede { get; set; }

        public int? FK_PartnerHeimatort { get; set; }

        public int? FK_PartnerKonfession { get; set; }

        public int? FK_PartnerNationalitaet { get; set; }

        public int? FK_Titel { get; set; }

        public int? fk_verwandtschaftsgrad { get; set; }

        public int? FK_Anrede { get; set; }

        /// <summary>
        /// Fromdate and Todate are set by neither constructor and read DateTime.MinValue until
        /// assigned.
        /// </summary>
        public DateTime Fromdate { get; set; }

        public DateTime Insertdate { get; set; }

        public string Insertmachine { get; set; }

        public string Insertuser { get; set; }

        public int Key_mitarbeiter { get; set; }

        public string Kuerzel { get; set; }

        public string SozVersNr { get; set; }

        /// <summary>
        /// Ignored by Newtonsoft in both directions, so an image does not survive a JSON round
        /// trip.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Drawing.Image MitarbeiterBild { get; set; }

        public DateTime ModifiziertAm { get; set; }

        public string ModifiziertVon { get; set; }

        public string Name { get; set; }

        public string Natel { get; set; }

        public string Notfallmobile { get; set; }

        public string NotfallName { get; set; }

        public string Notfalltelefon { get; set; }

        public string NotfallVorname { get; set; }

        public string Partner_AG { get; set; }

        public int? Partner_arbeitet { get; set; }

        public DateTime? PartnerGebDatum { get; set; }

        public string Partnermobile { get; set; }

        public string PartnerName { get; set; }

        public string Partnerstrasse { get; set; }

        public string Partnertelefon { get; set; }

        public string PartnerVorname { get; set; }
        
        public string PartnerSozVersNr { get; set; }

        public string Persinfo1 { get; set; }

        public string Persinfo2 { get; set; }

        public string Persinfo3 { get; set; }

        public string Persinfo4 { get; set; }

        public string Persinfo5 { get; set; }

        public string Persinfo6 { get; set; }

        public string PersNr { get; set; }

        public string PersNr2 { get; set; }

        public string PersNr3 { get; set; }

        public int? Qstnettoaufrechnen { get; set; }

        public DateTime? TechEintritt { get; set; }

        public DateTime Todate { get; set; }

        public string Vorname { get; set; }

        public bool Alleinerziehend { get; set; }

        public DateTime? ZivilStandGueltigAb { get; set; }

        /// <summary>
        /// The mapping constructor fills KonkubinatsArt and KonkubinatsCustody but not this flag.
        /// It stays false on mapped instances unless assigned.
        /// </summary>
        public bool Konkubinat { get; set; }

        public int? KonkubinatsArt { get; set; }
                
        public bool Partner_RentenBezueger { get; set; }

        public bool Partner_Hauptbesch { get; set; }

        public DateTime? Partner_BeschVon { get; set; }

        public DateTime? Partner_BeschBis { get; set; }

        public DateTime? Partner_RenteVon { get; set; }

        public DateTime? Partner_RenteBis { get; set; }

        public int? FK_PartnerOrt { get; set; }

        public string Partner_Strasse { get; set; }

        public ConcubinageCustody? KonkubinatsCustody { get; set; }

        public bool IsTemplate { get; set; }

        public bool XBorder { get; set; }

        /// <summary>
        /// Kept out of JSON in both directions, like MitarbeiterBild, but still readable through
        /// the property.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string LohnblattPwd { get; set; }

        public int? AHVFreiGrenzeTyp { get; set; }

        /// <summary>
        /// SecureTrim is applied again because values set through the setters were never trimmed.
        /// </summary>
        public override string ToString()
            => $"PersStruct[Key:{Key_mitarbeiter}; PersNr:{PersNr.SecureTrim()}; Name:{Name.SecureTrim()}; Vorname:{Vorname.SecureTrim()}]";
    }
}
