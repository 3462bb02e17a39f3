/*
 * Holds one history snapshot of an employee record as flat values, built from a sal_mitarbeiter_h
 * entity. The constructor reads each column of the source, turns each referenced lookup entity
 * into its integer key, and passes most free-text columns through SecureTrim. Properties the
 * constructor does not touch keep their C# defaults. Two properties carry [JsonIgnore], so
 * Newtonsoft.Json output of a snapshot leaves out the image and the stored password but keeps
 * everything else.
 */
using System;
using Commons;
using System.Drawing;
using Newtonsoft.Json;

namespace MIVORIO.BIZ.Model
{
  public class PersStructHistory
  {
    /// <summary>
    /// Key of the snapshot row, read from key_mitarbeiter_h; FK_Lohnlauf, by contrast, is read
    /// through the source's fk_lohnlauf entity rather than from a plain column.
    /// </summary>
    public int Key_MitarbeiterHistory { get; set; }
    public int FK_Lohnlauf { get; set; }
    /// <summary>
    /// The constructor never assigns AHVNr, Konkubinat, fk_militaergrad or fk_militaerstatus, so
    /// they stay null or false unless a caller sets them.
    /// </summary>
    public string AHVNr { get; set; }
    public string Bemerkungen { get; set; }
    public DateTime? Beschaustritt { get; set; }
    public DateTime? Bescheintritt { get; set; }
    public int? BestaPflichtig { get; set; }
    public int? BFSPflichtig { get; set; }
    public string EMail { get; set; }
    /// <summary>
    /// ErfasstAm and ErfasstVon are left unset by the constructor, so on a new snapshot ErfasstAm
    /// reads as DateTime.MinValue and ErfasstVon as null.
    /// </summary>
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
    /// Fromdate and Todate are not filled from the source either; both start at DateTime.MinValue,
    /// so a caller must assign them before they hold a real date.
    /// </summary>
    public DateTime Fromdate { get; set; }
    public DateTime Insertdate { get; set; }
    public string Insertmachine { get; set; }
    public string Insertuser { get; set; }
    public int FK_mitarbeiter { get; set; }
    public string Kuerzel { get; set; }
    public string SozVersNr { get; set; }
    /// <summary>
    /// [JsonIgnore] keeps the image out of Newtonsoft.Json output; the constructor assigns the
    /// source's Image reference, so both objects share one Image instance and disposing it through
    /// either one affects the other.
    /// </summary>
    [JsonIgnore]
    public Image MitarbeiterBild { get; set; }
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
    /// <summary>
    /// Excluded from JSON output by [JsonIgnore]; the constructor takes lohnblatt_pwd as stored,
    /// without SecureTrim, unlike most text fields.
    /// </summary>
    [JsonIgnore]
    public string LohnblattPwd { get; set; }
    public int? AHVFreiGrenzeTyp { get; set; }

    /// <summary>
    /// A public field, not a property, and never set by the constructor, so it holds AnredeStruct's
    /// default value; Newtonsoft.Json still serializes public fields.
    /// </summary>
    public AnredeStruct anrede;

    /// <summary>
    /// Requires a non-null source, because the first line reads source.key_mitarbeiter_h and throws
    /// NullReferenceException otherwise. source.fk_lohnlauf and source.FK_Firma are also
    /// dereferenced without a null check, so a row missing either entity throws. The other related
    /// entities are read through ?. and become a null key when absent.
    /// </summary>
    public PersStructHistory (sal_mitarbeiter_h source)
    {
      Key_MitarbeiterHistory = source.key_mitarbeiter_h;
      FK_Lohnlauf = source.fk_lohnlauf.key_Lohnlauf;

      ModifiziertVon = source.ModifiziertVon.SecureTrim();
      ModifiziertAm = source.ModifiziertAm;
      Insertuser = source.insertuser.SecureTrim();
      Insertmachine = source.insertmachine.SecureTrim();
      Insertdate = source.insertdate;

      SozVersNr = source.Militaereinteilung.SecureTrim();
      Ausweis_bis = source.Ausweis_bis;
      Ausweis_von = source.Ausweis_von;
      // Bemerkungen and EMail are assigned as stored, like the dates and numeric values;
      // SecureTrim is applied to most name, phone and identifier strings, such as Name, Natel,
      // PersNr and the Persinfo fields.
      Bemerkungen = source.Bemerkungen;
      Beschaustritt = source.beschaustritt;
      Bescheintritt = source.bescheintritt;
      BestaPflichtig = source.BestaPflichtig;
      BFSPflichtig = source.BFSPflichtig;
      EMail = source.EMail;
      // Example: a source whose FK_Anrede entity is null yields FK_Anrede == null here instead of
      // an exception; when the entity is present, only its key_anrede integer is kept, not the
      // entity.
      FK_Anrede = source.FK_Anrede?.key_anrede;
      FK_Ausweis = source.FK_Ausweis;
      FK_FAK = source.FK_FAK?.key_familienak;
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
      Fk_qst = source.fk_qst;
      Fk_qstkanton = source.fk_qstkanton;
      FK_qstort = source.fk_qstort?.key_plzortnr;
      FK_Sprache = source.FK_Sprache?.Key_Sprache;
      FK_Titel = source.FK_Titel?.Key_Titel;
      fk_verwandtschaftsgrad = source.fk_verwandtschaftsgrad?.key_verwandtschaftsgrad;
      FK_Zivilstand = source.FK_Zivilstand;
      FK_QSTAustrittGrund = source.FK_QSTAustrittGrund;
      GebDatum = source.GebDatum;
      FK_mitarbeiter = source.FK_mitarbeiter;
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
      // Partner_Strasse is taken untrimmed and kept apart from Partnerstrasse, which comes from
      // partnerstrasse through SecureTrim; the two properties exist side by side.
      Partner_Strasse = source.Partner_Strasse;
      FK_PartnerOrt = source.FK_PartnerOrt?.key_plzortnr;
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
      // Casts the source value only when HasValue is true and otherwise assigns null, so a source
      // with no custody value stays null instead of becoming a default ConcubinageCustody.
      KonkubinatsCustody = source.KonkubinatsCustody.HasValue ? (ConcubinageCustody?)source.KonkubinatsCustody : null;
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
    }


    public override string ToString ()
    {
      // Identifies the snapshot by FK_mitarbeiter, PersNr, Name and Vorname only, so logging it
      // leaves out the other personal fields and the password.
      return $"PersStructHistory[FK_mitarbeiter:{FK_mitarbeiter}; PersNr:{PersNr.SecureTrim()}; Name:{Name.SecureTrim()}; Vorname:{Vorname.SecureTrim()}]";
    }
  }
}
