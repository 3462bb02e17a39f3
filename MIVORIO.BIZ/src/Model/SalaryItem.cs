/*
 * Describes one salary item type as a flat data object, copied from a sal_lohnarten record
 * together with its certificate data and a list of sal_lohnartenIndividuelleBasen entries. The
 * parameterless constructor leaves every member at its default. The three-argument constructor
 * copies each source column to the matching property, passes most strings through SecureTrim, and
 * builds the nested SalaryCertificate and the BasisLohnarten key list. Nothing is validated or
 * computed beyond that copy, so callers see the stored values, trimmed strings aside.
 */
namespace MIVORIO.BIZ.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using Commons;
    using Commons.API.i18n;

    /// <summary>
    /// SalaryItem Model.
    /// </summary>
    public class SalaryItem : I18nMemo, I18nMemoIntern
    {
        #region Properties

        /// <summary>
        /// A plain bool, so false both when never set and when the source holds false. The copying
        /// constructor assigns it last.
        /// </summary>
        public bool OncePerMonth { get; set; }

        /// <summary>
        /// Filled from the source's key object rather than from a flat column, so the source must
        /// carry a non-null key.
        /// </summary>
        public int Key_Lohnart { get; set; }
        public bool Standard { get; set; }
        public bool ConsiderCHTageJahr { get; set; }
        public bool Jahresabschluss { get; set; }
        public string Loa_Nr { get; set; }
        public string STDBezeichnung { get; set; }

        /// <summary>
        /// The bezeichnung slots 0 to 3 are filled side by side from the matching source columns,
        /// each trimmed. The same 0 to 3 numbering recurs in the memo, memoIntern and lobla label
        /// properties.
        /// </summary>
        public string bezeichnung0 { get; set; }

        public string bezeichnung1 { get; set; }

        public string bezeichnung2 { get; set; }

        public string bezeichnung3 { get; set; }

        /// <summary>
        /// These and the b_ prefixed members are nullable ints rather than bools. A reader must
        /// handle null as well as the stored number, since the constructor copies them unchanged.
        /// </summary>
        public int? loastatus { get; set; }

        public int? b_mehrfacheingabe { get; set; }

        public int? lc_verbuchen_pers { get; set; }

        public int? b_pflichtahv { get; set; }

        public int? b_pflichtalv { get; set; }

        public int? b_pflichtsuva { get; set; }

        public int? b_pflichtuvgz { get; set; }

        public int? b_pflichtsteuer { get; set; }

        public int? b_pflichtktg { get; set; }

        public int? b_pflichtkk { get; set; }

        public int? b_pflichtbvg { get; set; }

        public int? b_pflichtpk { get; set; }

        /// <summary>
        /// Copied unchanged together with aufabrundungsdelta; no rounding is applied in this class.
        /// </summary>
        public int? rundung { get; set; }

        public double? aufabrundungsdelta { get; set; }

        public int? b_betrag { get; set; }

        public int? b_abzug { get; set; }

        public int? b_kumulativ { get; set; }

        public int? b_nichtrechnen { get; set; }

        public int? b_hilfslohnart { get; set; }

        public int? b_unsichtbar { get; set; }

        public int? b_immersichtbar { get; set; }

        public int? b_vorgabe { get; set; }

        public int? b_netto { get; set; }

        public int? fk_aufrechloa { get; set; }

        public double? d_genauigkeit { get; set; }

        public int? d_anzrep { get; set; }

        public int? b_einheitenable { get; set; }

        public int? b_ansatzenable { get; set; }

        /// <summary>
        /// Held as trimmed text; nothing here parses or evaluates it.
        /// </summary>
        public string verbuchungsformel { get; set; }

        public string einheit { get; set; }

        public string ansatz { get; set; }

        public string lc_individuell { get; set; }

        /// <summary>
        /// Slots 1 to 4 each consist of a feld, operator and sollwert value. lcverknuepfung1u2 and
        /// lcverknuepfung3u4 sit between the pairs, and all of them are nullable and copied
        /// unchanged.
        /// </summary>
        public int? lc_feld1 { get; set; }

        public int? lc_operator1 { get; set; }

        public int? lc_sollwert1 { get; set; }

        public int? lcverknuepfung1u2 { get; set; }

        public int? lc_feld2 { get; set; }

        public int? lc_operator2 { get; set; }

        public int? lc_sollwert2 { get; set; }

        public int? lc_feld3 { get; set; }

        public int? lc_operator3 { get; set; }

        public int? lc_sollwert3 { get; set; }

        public int? lcverknuepfung3u4 { get; set; }

        public int? lc_feld4 { get; set; }

        public int? lc_operator4 { get; set; }

        public int? lc_sollwert4 { get; set; }

        /// <summary>
        /// Copied unchanged like the numbered slots; null stays null.
        /// </summary>
        public int? lcverknuepfungstelle { get; set; }

        public int? lcverknuepfungindividuell { get; set; }

        /// <summary>
        /// Non-nullable, unlike most neighbours, so the source column must always supply a value.
        /// </summary>
        public int loblasummierung { get; set; }

        /// <summary>
        /// Only the 0 slots of the einheit and ansatz labels are listed here; their 1 to 3 slots
        /// and the betrag labels 0 to 3 follow further down, all trimmed.
        /// </summary>
        public string loblaeinheitbezeichnung0 { get; set; }

        public string loblaansatzbezeichnung0 { get; set; }

        public int? b_leistdritter { get; set; }

        public int? b_basislohnart { get; set; }

        public int? fk_loaklasse { get; set; }

        public int? fk_dritterloa { get; set; }

        public string StatistikKuerzel { get; set; }

        public string loblaeinheitbezeichnung1 { get; set; }

        public string loblaeinheitbezeichnung2 { get; set; }

        public string loblaeinheitbezeichnung3 { get; set; }

        public string loblaansatzbezeichnung1 { get; set; }

        public string loblaansatzbezeichnung2 { get; set; }

        public string loblaansatzbezeichnung3 { get; set; }

        public string loblabetragbezeichnung0 { get; set; }

        public string loblabetragbezeichnung1 { get; set; }

        public string loblabetragbezeichnung2 { get; set; }

        public string loblabetragbezeichnung3 { get; set; }

        /// <summary>
        /// The blank, faktor and anzkomma members come in three triples, for einheit, ansatz and
        /// betrag. All are non-nullable numbers copied unchanged.
        /// </summary>
        public int loblaeinheitblank { get; set; }

        public double loblaeinheitfaktor { get; set; }

        public int loblaeinheitanzkomma { get; set; }

        public int loblaansatzblank { get; set; }

        public double loblaansatzfaktor { get; set; }

        public int loblaansatzanzkomma { get; set; }

        public int loblabetragblank { get; set; }

        public double loblabetragfaktor { get; set; }

        public int loblabetraganzkomma { get; set; }

        /// <summary>
        /// Copied unchanged together with todate; either may be null, and no ordering between them
        /// is enforced.
        /// </summary>
        public System.DateTime? fromdate { get; set; }

        public System.DateTime? todate { get; set; }

        public System.DateTime? insertdate { get; set; }

        /// <summary>
        /// Trimmed on copy, as is insertmachine, while insertdate is copied as is.
        /// </summary>
        public string insertuser { get; set; }

        public string insertmachine { get; set; }

        public int verbuch_beimspeichern { get; set; }

        public int b_BVGRueck { get; set; }

        public int FaktorBVG { get; set; }

        public int QSTKorr { get; set; }

        public int? TypJahresAuswertung { get; set; }

        /// <summary>
        /// Read from the source property spelled QSTTyp.
        /// </summary>
        public int? QstTyp { get; set; }

        /// <summary>
        /// Read from the source's lower-case deleted column. Setting it here only marks the object
        /// and removes nothing.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// After the copying constructor this is always a new instance built from the lausweis
        /// argument; after the parameterless constructor it is null.
        /// </summary>
        public SalaryCertificate SalaryCertificate { get; set; }

        /// <summary>
        /// Null and empty mean different things here. It is null when no base list was passed, and
        /// an empty list when an empty one was.
        /// </summary>
        public List<int> BasisLohnarten { get; set; }
        /// <summary>
        /// The four memo and memoIntern slots are copied as stored, without SecureTrim, unlike the
        /// other strings.
        /// </summary>
        public string memo0 { get; set; }

        public string memo1 { get; set; }

        public string memo2 { get; set; }

        public string memo3 { get; set; }

        public string memoIntern0 { get; set; }

        public string memoIntern1 { get; set; }

        public string memoIntern2 { get; set; }

        public string memoIntern3 { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Leaves every reference member null, including SalaryCertificate and BasisLohnarten, so
        /// callers must create them before use.
        /// </summary>
        public SalaryItem()
        {
        }

        /// <summary>
        /// source is dereferenced right away and must not be null. lausweis goes straight to the
        /// SalaryCertificate constructor. basisLohnarten may be null.
        /// </summary>
        public SalaryItem(sal_lohnarten source, LohnausweisStruct lausweis, List<sal_lohnartenIndividuelleBasen> basisLohnarten)
        {
            this.Key_Lohnart = source.key.Key_Lohnart;
            this.Standard = source.Standard;
            this.ConsiderCHTageJahr = source.ConsiderCHTageJahr;
            this.Jahresabschluss = source.Jahresabschluss;
            // SecureTrim is applied to every string column except the memo and memoIntern slots.
            this.Loa_Nr = source.Loa_Nr.SecureTrim();
            this.STDBezeichnung = source.STDBezeichnung.SecureTrim();
            this.bezeichnung0 = source.bezeichnung0.SecureTrim();
            this.bezeichnung1 = source.bezeichnung1.SecureTrim();
            this.bezeichnung2 = source.bezeichnung2.SecureTrim();
            this.bezeichnung3 = source.bezeichnung3.SecureTrim();
            this.loastatus = source.loastatus;
            this.b_mehrfacheingabe = source.b_mehrfacheingabe;
            this.lc_verbuchen_pers = source.lc_verbuchen_pers;
            this.b_pflichtahv = source.b_pflichtahv;
            this.b_pflichtalv = source.b_pflichtalv;
            this.b_pflichtsuva = source.b_pflichtsuva;
            this.b_pflichtuvgz = source.b_pflichtuvgz;
            this.b_pflichtsteuer = source.b_pflichtsteuer;
            this.b_pflichtktg = source.b_pflichtktg;
            this.b_pflichtkk = source.b_pflichtkk;
            this.b_pflichtbvg = source.b_pflichtbvg;
            this.b_pflichtpk = source.b_pflichtpk;
            this.rundung = source.rundung;
            this.aufabrundungsdelta = source.aufabrundungsdelta;
            this.b_betrag = source.b_betrag;
            this.b_abzug = source.b_abzug;
            this.b_kumulativ = source.b_kumulativ;
            this.b_nichtrechnen = source.b_nichtrechnen;
            this.b_hilfslohnart = source.b_hilfslohnart;
            this.b_unsichtbar = source.b_unsichtbar;
            this.b_immersichtbar = source.b_immersichtbar;
            this.b_vorgabe = source.b_vorgabe;
            this.b_netto = source.b_netto;
            this.fk_aufrechloa = source.fk_aufrechloa;
            this.d_genauigkeit = source.d_genauigkeit;
            this.d_anzrep = source.d_anzrep;
            this.b_einheitenable = source.b_einheitenable;
            this.b_ansatzenable = source.b_ansatzenable;
            // Memo text keeps its stored whitespace.
            this.memo0 = source.memo0;
            this.memo1 = source.memo1;
            this.memo2 = source.memo2;
            this.memo3 = source.memo3;
            this.memoIntern0 = source.memoIntern0;
            this.memoIntern1 = source.memoIntern1;
            this.memoIntern2 = source.memoIntern2;
            this.memoIntern3 = source.memoIntern3;
            this.verbuchungsformel = source.verbuchungsformel.SecureTrim();
            this.einheit = source.einheit.SecureTrim();
            this.ansatz = source.ansatz.SecureTrim();
            this.lc_individuell = source.lc_individuell.SecureTrim();
            this.lc_feld1 = source.lc_feld1;
            this.lc_operator1 = source.lc_operator1;
            this.lc_sollwert1 = source.lc_sollwert1;
            this.lcverknuepfung1u2 = source.lcverknuepfung1u2;
            this.lc_feld2 = source.lc_feld2;
            this.lc_operator2 = source.lc_operator2;
            this.lc_sollwert2 = source.lc_sollwert2;
            this.lc_feld3 = source.lc_feld3;
            this.lc_operator3 = source.lc_operator3;
            this.lc_sollwert3 = source.lc_sollwert3;
            this.lcverknuepfung3u4 = source.lcverknuepfung3u4;
            this.lc_feld4 = source.lc_feld4;
            this.lc_operator4 = source.lc_operator4;
            this.lc_sollwert4 = source.lc_sollwert4;
            this.lcverknuepfungstelle = source.lcverknuepfungstelle;
            this.lcverknuepfungindividuell = source.lcverknuepfungindividuell;
            this.loblasummierung = source.loblasummierung;
            this.loblaeinheitbezeichnung0 = source.loblaeinheitbezeichnung0.SecureTrim();
            this.loblaansatzbezeichnung0 = source.loblaansatzbezeichnung0.SecureTrim();
            this.b_leistdritter = source.b_leistdritter;
            this.b_basislohnart = source.b_basislohnart;
            this.fk_loaklasse = source.fk_loaklasse;
            this.fk_dritterloa = source.fk_dritterloa;
            this.StatistikKuerzel = source.StatistikKuerzel.SecureTrim();
            this.loblaeinheitbezeichnung1 = source.loblaeinheitbezeichnung1.SecureTrim();
            this.loblaeinheitbezeichnung2 = source.loblaeinheitbezeichnung2.SecureTrim();
            this.loblaeinheitbezeichnung3 = source.loblaeinheitbezeichnung3.SecureTrim();
            this.loblaansatzbezeichnung1 = source.loblaansatzbezeichnung1.SecureTrim();
            this.loblaansatzbezeichnung2 = source.loblaansatzbezeichnung2.SecureTrim();
            this.loblaansatzbezeichnung3 = source.loblaansatzbezeichnung3.SecureTrim();
            this.loblabetragbezeichnung0 = source.loblabetragbezeichnung0.SecureTrim();
            this.loblabetragbezeichnung1 = source.loblabetragbezeichnung1.SecureTrim();
            this.loblabetragbezeichnung2 = source.loblabetragbezeichnung2.SecureTrim();
            this.loblabetragbezeichnung3 = source.loblabetragbezeichnung3.SecureTrim();
            this.loblaeinheitblank = source.loblaeinheitblank;
            this.loblaeinheitfaktor = source.loblaeinheitfaktor;
            this.loblaeinheitanzkomma = source.loblaeinheitanzkomma;
            this.loblaansatzblank = source.loblaansatzblank;
            this.loblaansatzfaktor = source.loblaansatzfaktor;
            this.loblaansatzanzkomma = source.loblaansatzanzkomma;
            this.loblabetragblank = source.loblabetragblank;
            this.loblabetragfaktor = source.loblabetragfaktor;
            this.loblabetraganzkomma = source.loblabetraganzkomma;
            this.fromdate = source.fromdate;
            this.todate = source.todate;
            this.insertdate = source.insertdate;
            this.insertuser = source.insertuser.SecureTrim();
            this.insertmachine = source.insertmachine.SecureTrim();
            this.verbuch_beimspeichern = source.verbuch_beimspeichern;
            this.b_BVGRueck = source.b_BVGRueck;
            this.FaktorBVG = source.FaktorBVG;
            this.QSTKorr = source.QSTKorr;
            // Takes fk_basis from each entry's key in input order and keeps duplicates. Entries
            // with fk_basis 12, 15 and 12 give [12, 15, 12]; a null list gives null.
            this.BasisLohnarten = basisLohnarten != null ? basisLohnarten.Select(x => x.key.fk_basis).ToList() : null;
            this.TypJahresAuswertung = source.TypJahresAuswertung;
            this.QstTyp = source.QSTTyp;
            this.Deleted = source.deleted;
            // Built from lausweis whether or not it holds data, so SalaryCertificate is never null
            // after this constructor.
            this.SalaryCertificate = new SalaryCertificate(lausweis);
            this.OncePerMonth = source.OncePerMonth;
        }

        #endregion Constructors
    }
}
