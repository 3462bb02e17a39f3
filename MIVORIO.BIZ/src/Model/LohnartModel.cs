/*
 * Holds one Lohnart record as a mutable model that can be built from a sal_lohnarten entity,
 * copied from another LohnartModel, or turned back into a LoaStruct. The entity constructor copies
 * field by field, passes text through SecureTrim and adds a language-specific deletion suffix to
 * the four names when the record is flagged deleted. The copy constructor takes every value as it
 * stands, with no second SecureTrim. GetLohnartStruct maps the model back, fills in a fallback
 * Loa_Nr from the key when none is set, and stamps a fixed firm key. Sorting through CompareTo
 * orders models by Key_Lohnart, highest first.
 */
namespace MIVORIO.BIZ.Model;

using System;
using Commons;
using Commons.API.i18n;

/// <summary>
/// Nothing in this class validates values, so any mix of flags, keys and dates can be set and will
/// be passed on unchanged by GetLohnartStruct.
/// </summary>
public class LohnartModel :
    I18nBezeichnung,
    I18nMemo,
    I18nMemoIntern,
    IComparable
{
    /// <summary>
    /// Leaves every property at its default: strings null, ints and doubles 0, nullable values
    /// null, bools false, and OriginalKey 0.
    /// </summary>
    public LohnartModel()
    {
    }

    /// <summary>
    /// Reads every property from the entity. The key comes from the nested source.key object, not
    /// from a top-level field.
    /// </summary>
    public LohnartModel(sal_lohnarten source)
    {
        // A null entity gives the same blank model as the parameterless constructor rather than an
        // exception, so callers must not treat a returned model as proof that a record existed.
        if (source == null)
        {
            return;
        }

        Key_Lohnart = source.key.Key_Lohnart;
        // OriginalKey starts equal to Key_Lohnart. Nothing in this class changes it afterwards, so
        // it keeps the key the record had when it was loaded even if Key_Lohnart is edited later.
        OriginalKey = source.key.Key_Lohnart;
        Standard = source.Standard;
        ConsiderCHTageJahr = source.ConsiderCHTageJahr;
        Jahresabschluss = source.Jahresabschluss;
        LoaKey = source.LoaKey;
        // Text fields go through SecureTrim while numbers, flags and dates are copied as they are.
        Loa_Nr = source.Loa_Nr.SecureTrim();
        STDBezeichnung = source.STDBezeichnung.SecureTrim();
        // Index 0 to 3 of the names get the suffix in German, French, Italian and English. For
        // example, a deleted record with bezeichnung0 "Lohn" yields "Lohn (GELÖSCHT)". The suffix
        // then stays in the property and travels on through the copy constructor and
        // GetLohnartStruct.
        Bezeichnung0 = source.deleted ? source.bezeichnung0.SecureTrim() + " (GELÖSCHT)" : source.bezeichnung0.SecureTrim();
        Bezeichnung1 = source.deleted ? source.bezeichnung1.SecureTrim() + " (SUPPRIMÉ)" : source.bezeichnung1.SecureTrim();
        Bezeichnung2 = source.deleted ? source.bezeichnung2.SecureTrim() + " (CANCELLATA)" : source.bezeichnung2.SecureTrim();
        Bezeichnung3 = source.deleted ? source.bezeichnung3.SecureTrim() + " (DELETED)" : source.bezeichnung3.SecureTrim();
        loastatus = source.loastatus;
        b_mehrfacheingabe = source.b_mehrfacheingabe;
        lc_verbuchen_pers = source.lc_verbuchen_pers;
        b_pflichtahv = source.b_pflichtahv;
        b_pflichtalv = source.b_pflichtalv;
        b_pflichtsuva = source.b_pflichtsuva;
        b_pflichtuvgz = source.b_pflichtuvgz;
        b_pflichtsteuer = source.b_pflichtsteuer;
        b_pflichtktg = source.b_pflichtktg;
        b_pflichtkk = source.b_pflichtkk;
        b_pflichtbvg = source.b_pflichtbvg;
        b_pflichtpk = source.b_pflichtpk;
        rundung = source.rundung;
        aufabrundungsdelta = source.aufabrundungsdelta;
        b_betrag = source.b_betrag;
        b_abzug = source.b_abzug;
        b_kumulativ = source.b_kumulativ;
        b_nichtrechnen = source.b_nichtrechnen;
        b_hilfslohnart = source.b_hilfslohnart;
        b_unsichtbar = source.b_unsichtbar;
        b_immersichtbar = source.b_immersichtbar;
        b_vorgabe = source.b_vorgabe;
        b_netto = source.b_netto;
        fk_aufrechloa = source.fk_aufrechloa;
        d_genauigkeit = source.d_genauigkeit;
        d_anzrep = source.d_anzrep;
        b_einheitenable = source.b_einheitenable;
        b_ansatzenable = source.b_ansatzenable;
        // Memo texts are only passed through SecureTrim; unlike the names they get no deletion
        // suffix.
        memo0 = source.memo0.SecureTrim();
        memo1 = source.memo1.SecureTrim();
        memo2 = source.memo2.SecureTrim();
        memo3 = source.memo3.SecureTrim();
        memoIntern0 = source.memoIntern0.SecureTrim();
        memoIntern1 = source.memoIntern1.SecureTrim();
        memoIntern2 = source.memoIntern2.SecureTrim();
        memoIntern3 = source.memoIntern3.SecureTrim();
        verbuchungsformel = source.verbuchungsformel.SecureTrim();
        einheit = source.einheit.SecureTrim();
        ansatz = source.ansatz.SecureTrim();
        lc_individuell = source.lc_individuell.SecureTrim();
        lc_feld1 = source.lc_feld1;
        lc_operator1 = source.lc_operator1;
        lc_sollwert1 = source.lc_sollwert1;
        lcverknuepfung1u2 = source.lcverknuepfung1u2;
        lc_feld2 = source.lc_feld2;
        lc_operator2 = source.lc_operator2;
        lc_sollwert2 = source.lc_sollwert2;
        lc_feld3 = source.lc_feld3;
        lc_operator3 = source.lc_operator3;
        lc_sollwert3 = source.lc_sollwert3;
        lcverknuepfung3u4 = source.lcverknuepfung3u4;
        lc_feld4 = source.lc_feld4;
        lc_operator4 = source.lc_operator4;
        lc_sollwert4 = source.lc_sollwert4;
        lcverknuepfungstelle = source.lcverknuepfungstelle;
        lcverknuepfungindividuell = source.lcverknuepfungindividuell;
        loblasummierung = source.loblasummierung;
        loblaeinheitbezeichnung0 = source.loblaeinheitbezeichnung0.SecureTrim();
        loblaansatzbezeichnung0 = source.loblaansatzbezeichnung0.SecureTrim();
        b_leistdritter = source.b_leistdritter;
        b_basislohnart = source.b_basislohnart;
        fk_loaklasse = source.fk_loaklasse;
        fk_dritterloa = source.fk_dritterloa;
        StatistikKuerzel = source.StatistikKuerzel.SecureTrim();
        loblaeinheitbezeichnung1 = source.loblaeinheitbezeichnung1.SecureTrim();
        loblaeinheitbezeichnung2 = source.loblaeinheitbezeichnung2.SecureTrim();
        loblaeinheitbezeichnung3 = source.loblaeinheitbezeichnung3.SecureTrim();
        loblaansatzbezeichnung1 = source.loblaansatzbezeichnung1.SecureTrim();
        loblaansatzbezeichnung2 = source.loblaansatzbezeichnung2.SecureTrim();
        loblaansatzbezeichnung3 = source.loblaansatzbezeichnung3.SecureTrim();
        loblabetragbezeichnung0 = source.loblabetragbezeichnung0.SecureTrim();
        loblabetragbezeichnung1 = source.loblabetragbezeichnung1.SecureTrim();
        loblabetragbezeichnung2 = source.loblabetragbezeichnung2.SecureTrim();
        loblabetragbezeichnung3 = source.loblabetragbezeichnung3.SecureTrim();
        // The lobla blank, faktor and anzkomma values are non-nullable here, so they are copied
        // directly with no null handling.
        loblaeinheitblank = source.loblaeinheitblank;
        loblaeinheitfaktor = source.loblaeinheitfaktor;
        loblaeinheitanzkomma = source.loblaeinheitanzkomma;
        loblaansatzblank = source.loblaansatzblank;
        loblaansatzfaktor = source.loblaansatzfaktor;
        loblaansatzanzkomma = source.loblaansatzanzkomma;
        loblabetragblank = source.loblabetragblank;
        loblabetragfaktor = source.loblabetragfaktor;
        loblabetraganzkomma = source.loblabetraganzkomma;
        fromdate = source.fromdate;
        todate = source.todate;
        insertdate = source.insertdate;
        insertuser = source.insertuser.SecureTrim();
        insertmachine = source.insertmachine.SecureTrim();
        verbuch_beimspeichern = source.verbuch_beimspeichern;
        b_BVGRueck = source.b_BVGRueck;
        FaktorBVG = source.FaktorBVG;
        QSTKorr = source.QSTKorr;
        TypJahresAuswertung = source.TypJahresAuswertung;
        // The entity spells this member QSTTyp while the model uses QstTyp; GetLohnartStruct maps
        // it back to QSTTyp.
        QstTyp = source.QSTTyp;
        // Deleted mirrors the same source flag that chose the suffixed names above, so the two
        // always agree for a freshly loaded model.
        Deleted = source.deleted;
        ConsiderCHTageJahr = source.ConsiderCHTageJahr;
        OncePerMonth = source.OncePerMonth;
    }

    /// <summary>
    /// Copies another model with no null check, so a null source throws a NullReferenceException on
    /// the first read. Strings are shared by reference, which is harmless because strings are
    /// immutable.
    /// </summary>
    public LohnartModel(LohnartModel source)
    {
        Key_Lohnart = source.Key_Lohnart;
        // OriginalKey is taken from the source's current Key_Lohnart, not from its OriginalKey.
        // For example, a source with Key_Lohnart 12 and OriginalKey 7 gives a copy where both are
        // 12.
        OriginalKey = source.Key_Lohnart;
        Standard = source.Standard;
        ConsiderCHTageJahr = source.ConsiderCHTageJahr;
        Jahresabschluss = source.Jahresabschluss;
        LoaKey = source.LoaKey;
        Loa_Nr = source.Loa_Nr;
        STDBezeichnung = source.STDBezeichnung;
        // Names are copied as stored, so a copy of a model built from a deleted entity keeps the
        // "(GELÖSCHT)"-style suffixes.
        Bezeichnung0 = source.Bezeichnung0;
        Bezeichnung1 = source.Bezeichnung1;
        Bezeichnung2 = source.Bezeichnung2;
        Bezeichnung3 = source.Bezeichnung3;
        loastatus = source.loastatus;
        b_mehrfacheingabe = source.b_mehrfacheingabe;
        lc_verbuchen_pers = source.lc_verbuchen_pers;
        b_pflichtahv = source.b_pflichtahv;
        b_pflichtalv = source.b_pflichtalv;
        b_pflichtsuva = source.b_pflichtsuva;
        b_pflichtuvgz = source.b_pflichtuvgz;
        b_pflichtsteuer = source.b_pflichtsteuer;
        b_pflichtktg = source.b_pflichtktg;
        b_pflichtkk = source.b_pflichtkk;
        b_pflichtbvg = source.b_pflichtbvg;
        b_pflichtpk = source.b_pflichtpk;
        rundung = source.rundung;
        aufabrundungsdelta = source.aufabrundungsdelta;
        b_betrag = source.b_betrag;
        b_abzug = source.b_abzug;
        b_kumulativ = source.b_kumulativ;
        b_nichtrechnen = source.b_nichtrechnen;
        b_hilfslohnart = source.b_hilfslohnart;
        b_unsichtbar = source.b_unsichtbar;
        b_immersichtbar = source.b_immersichtbar;
        b_vorgabe = source.b_vorgabe;
        b_netto = source.b_netto;
        fk_aufrechloa = source.fk_aufrechloa;
        d_genauigkeit = source.d_genauigkeit;
        d_anzrep = source.d_anzrep;
        b_einheitenable = source.b_einheitenable;
        b_ansatzenable = source.b_ansatzenable;
        memo0 = source.memo0;
        memo1 = source.memo1;
        memo2 = source.memo2;
        memo3 = source.memo3;
        memoIntern0 = source.memoIntern0;
        memoIntern1 = source.memoIntern1;
        memoIntern2 = source.memoIntern2;
        memoIntern3 = source.memoIntern3;
        verbuchungsformel = source.verbuchungsformel;
        einheit = source.einheit;
        ansatz = source.ansatz;
        lc_individuell = source.lc_individuell;
        lc_feld1 = source.lc_feld1;
        lc_operator1 = source.lc_operator1;
        lc_sollwert1 = source.lc_sollwert1;
        lcverknuepfung1u2 = source.lcverknuepfung1u2;
        lc_feld2 = source.lc_feld2;
        lc_operator2 = source.lc_operator2;
        lc_sollwert2 = source.lc_sollwert2;
        lc_feld3 = source.lc_feld3;
        lc_operator3 = source.lc_operator3;
        lc_sollwert3 = source.lc_sollwert3;
        lcverknuepfung3u4 = source.lcverknuepfung3u4;
        lc_feld4 = source.lc_feld4;
        lc_operator4 = source.lc_operator4;
        lc_sollwert4 = source.lc_sollwert4;
        lcverknuepfungstelle = source.lcverknuepfungstelle;
        lcverknuepfungindividuell = source.lcverknuepfungindividuell;
        loblasummierung = source.loblasummierung;
        loblaeinheitbezeichnung0 = source.loblaeinheitbezeichnung0;
        loblaansatzbezeichnung0 = source.loblaansatzbezeichnung0;
        b_leistdritter = source.b_leistdritter;
        b_basislohnart = source.b_basislohnart;
        fk_loaklasse = source.fk_loaklasse;
        fk_dritterloa = source.fk_dritterloa;
        StatistikKuerzel = source.StatistikKuerzel;
        loblaeinheitbezeichnung1 = source.loblaeinheitbezeichnung1;
        loblaeinheitbezeichnung2 = source.loblaeinheitbezeichnung2;
        loblaeinheitbezeichnung3 = source.loblaeinheitbezeichnung3;
        loblaansatzbezeichnung1 = source.loblaansatzbezeichnung1;
        loblaansatzbezeichnung2 = source.loblaansatzbezeichnung2;
        loblaansatzbezeichnung3 = source.loblaansatzbezeichnung3;
        loblabetragbezeichnung0 = source.loblabetragbezeichnung0;
        loblabetragbezeichnung1 = source.loblabetragbezeichnung1;
        loblabetragbezeichnung2 = source.loblabetragbezeichnung2;
        loblabetragbezeichnung3 = source.loblabetragbezeichnung3;
        loblaeinheitblank = source.loblaeinheitblank;
        loblaeinheitfaktor = source.loblaeinheitfaktor;
        loblaeinheitanzkomma = source.loblaeinheitanzkomma;
        loblaansatzblank = source.loblaansatzblank;
        loblaansatzfaktor = source.loblaansatzfaktor;
        loblaansatzanzkomma = source.loblaansatzanzkomma;
        loblabetragblank = source.loblabetragblank;
        loblabetragfaktor = source.loblabetragfaktor;
        loblabetraganzkomma = source.loblabetraganzkomma;
        fromdate = source.fromdate;
        todate = source.todate;
        insertdate = source.insertdate;
        insertuser = source.insertuser;
        insertmachine = source.insertmachine;
        verbuch_beimspeichern = source.verbuch_beimspeichern;
        b_BVGRueck = source.b_BVGRueck;
        FaktorBVG = source.FaktorBVG;
        QSTKorr = source.QSTKorr;
        TypJahresAuswertung = source.TypJahresAuswertung;
        QstTyp = source.QstTyp;
        Deleted = source.Deleted;
        ConsiderCHTageJahr = source.ConsiderCHTageJahr;
        OncePerMonth = source.OncePerMonth;
    }

    /// <summary>
    /// Carried through both constructors and GetLohnartStruct; no logic in this class reads it.
    /// </summary>
    public bool OncePerMonth { get; set; }

    public bool ConsiderCHTageJahr { get; set; }

    /// <summary>
    /// Drives ToString, the sort order in CompareTo and the fallback Loa_Nr in GetLohnartStruct.
    /// </summary>
    public int Key_Lohnart { get; set; }
    public bool Standard { get; set; }
    public bool Jahresabschluss { get; set; }
    public int LoaKey { get; set; }
    /// <summary>
    /// May be null or empty. GetLohnartStruct then derives a number for the struct from Key_Lohnart
    /// but leaves this property itself unchanged.
    /// </summary>
    public string Loa_Nr { get; set; }
    public string STDBezeichnung { get; set; }
    /// <summary>
    /// The four names are indexed 0 to 3, matching the German, French, Italian and English deletion
    /// suffixes added in the entity constructor.
    /// </summary>
    public string Bezeichnung0 { get; set; }
    public string Bezeichnung1 { get; set; }
    public string Bezeichnung2 { get; set; }
    public string Bezeichnung3 { get; set; }
    /// <summary>
    /// The b_ and pflicht values are nullable ints, not bools. A null stays null through every
    /// mapping in this class, and their meaning is not interpreted here.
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
    public string verbuchungsformel { get; set; }
    public string einheit { get; set; }
    public string ansatz { get; set; }
    public string lc_individuell { get; set; }
    /// <summary>
    /// The lc_ values form four numbered groups of feld, operator and sollwert. lcverknuepfung1u2
    /// and lcverknuepfung3u4 sit between groups 1 and 2 and groups 3 and 4. This class only carries
    /// them.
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
    public int? lcverknuepfungstelle { get; set; }
    public int? lcverknuepfungindividuell { get; set; }
    /// <summary>
    /// Unlike most neighbouring values this is a plain int, so it defaults to 0 rather than null.
    /// </summary>
    public int loblasummierung { get; set; }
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
    /// The einheit, ansatz and betrag groups each have a blank, faktor and anzkomma value. They are
    /// non-nullable, so a blank model holds 0 in each.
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
    /// Nullable dates are copied as they are, with no check that fromdate precedes todate.
    /// </summary>
    public DateTime? fromdate { get; set; }
    public DateTime? todate { get; set; }
    public DateTime? insertdate { get; set; }
    public string insertuser { get; set; }
    public string insertmachine { get; set; }
    public int verbuch_beimspeichern { get; set; }
    public int b_BVGRueck { get; set; }
    public int FaktorBVG { get; set; }
    public int QSTKorr { get; set; }
    public int? TypJahresAuswertung { get; set; }
    public int? QstTyp { get; set; }

    /// <summary>
    /// Records the key seen at construction. GetLohnartStruct does not put it into the LoaStruct,
    /// so it exists only on the model.
    /// </summary>
    public int OriginalKey { get; set; }

    /// <summary>
    /// Set from the entity's deleted flag. Changing it later does not add or remove the suffixes
    /// already in the names.
    /// </summary>
    public bool Deleted { get; set; }
    public string memo0 { get; set; }
    public string memo1 { get; set; }
    public string memo2 { get; set; }
    public string memo3 { get; set; }
    public string memoIntern0 { get; set; }
    public string memoIntern1 { get; set; }
    public string memoIntern2 { get; set; }
    public string memoIntern3 { get; set; }

    /// <summary>
    /// Identifies the model only by key. For example, Key_Lohnart 305 gives "LohnartModel[305]".
    /// </summary>
    public override string ToString()
    {
        return $"LohnartModel[{Key_Lohnart}]";
    }

    /// <summary>
    /// Compares the other object's key against this one, which reverses the usual order so sorting
    /// puts higher keys first. For example, this key 5 and other key 10 give 10.CompareTo(5) = 1,
    /// placing this model after the other one. A null argument throws NullReferenceException, and a
    /// non-LohnartModel argument throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
        return ((LohnartModel)obj).Key_Lohnart.CompareTo(Key_Lohnart);
    }

    /// <summary>
    /// Builds a LoaStruct from the current property values. Only Loa_Nr and FK_Firma are not plain
    /// copies.
    /// </summary>
    public LoaStruct GetLohnartStruct()
    {
        // The fallback number is computed into a local variable so the model's own Loa_Nr stays as
        // it was.
        var nr = Loa_Nr;
        if (Loa_Nr.IsNullOrEmpty())
        {
            // Keys above 99 keep only their first three digits, and smaller keys are used whole.
            // For example, 1234 gives "123", 100 gives "100" and 42 gives "42". Keys 1230 to 1239
            // therefore all give "123". Any key above 99 has at least three digits, so
            // Substring(0, 3) stays in range.
            nr = Key_Lohnart > 99 ? Key_Lohnart.ToString().Substring(0, 3) : Key_Lohnart.ToString();
        }

        // FK_Firma is always Firma.STD_FIRMA_KEY, whatever record the model came from. QstTyp is
        // written to QSTTyp, and OriginalKey is not included.
        return new LoaStruct
        {
            Key_Lohnart = Key_Lohnart,
            FK_Firma = Firma.STD_FIRMA_KEY,
            Standard = Standard,
            Jahresabschluss = Jahresabschluss,
            ConsiderCHTageJahr = ConsiderCHTageJahr,
            Loa_Nr = nr,
            STDBezeichnung = STDBezeichnung,
            Bezeichnung0 = Bezeichnung0,
            Bezeichnung1 = Bezeichnung1,
            Bezeichnung2 = Bezeichnung2,
            Bezeichnung3 = Bezeichnung3,
            loastatus = loastatus,
            b_mehrfacheingabe = b_mehrfacheingabe,
            lc_verbuchen_pers = lc_verbuchen_pers,
            b_pflichtahv = b_pflichtahv,
            b_pflichtalv = b_pflichtalv,
            b_pflichtsuva = b_pflichtsuva,
            b_pflichtuvgz = b_pflichtuvgz,
            b_pflichtsteuer = b_pflichtsteuer,
            b_pflichtktg = b_pflichtktg,
            b_pflichtkk = b_pflichtkk,
            b_pflichtbvg = b_pflichtbvg,
            b_pflichtpk = b_pflichtpk,
            rundung = rundung,
            aufabrundungsdelta = aufabrundungsdelta,
            b_betrag = b_betrag,
            b_abzug = b_abzug,
            b_kumulativ = b_kumulativ,
            b_nichtrechnen = b_nichtrechnen,
            b_hilfslohnart = b_hilfslohnart,
            b_unsichtbar = b_unsichtbar,
            b_immersichtbar = b_immersichtbar,
            b_vorgabe = b_vorgabe,
            b_netto = b_netto,
            fk_aufrechloa = fk_aufrechloa,
            d_genauigkeit = d_genauigkeit,
            d_anzrep = d_anzrep,
            b_einheitenable = b_einheitenable,
            b_ansatzenable = b_ansatzenable,
            memo0 = memo0,
            memo1 = memo1,
            memo2 = memo2,
            memo3 = memo3,
            memoIntern0 = memoIntern0,
            memoIntern1 = memoIntern1,
            memoIntern2 = memoIntern2,
            memoIntern3 = memoIntern3,
            verbuchungsformel = verbuchungsformel,
            einheit = einheit,
            ansatz = ansatz,
            lc_individuell = lc_individuell,
            lc_feld1 = lc_feld1,
            lc_operator1 = lc_operator1,
            lc_sollwert1 = lc_sollwert1,
            lcverknuepfung1u2 = lcverknuepfung1u2,
            lc_feld2 = lc_feld2,
            lc_operator2 = lc_operator2,
            lc_sollwert2 = lc_sollwert2,
            lc_feld3 = lc_feld3,
            lc_operator3 = lc_operator3,
            lc_sollwert3 = lc_sollwert3,
            lcverknuepfung3u4 = lcverknuepfung3u4,
            lc_feld4 = lc_feld4,
            lc_operator4 = lc_operator4,
            lc_sollwert4 = lc_sollwert4,
            lcverknuepfungstelle = lcverknuepfungstelle,
            lcverknuepfungindividuell = lcverknuepfungindividuell,
            loblasummierung = loblasummierung,
            loblaeinheitbezeichnung0 = loblaeinheitbezeichnung0,
            loblaansatzbezeichnung0 = loblaansatzbezeichnung0,
            b_leistdritter = b_leistdritter,
            b_basislohnart = b_basislohnart,
            fk_loaklasse = fk_loaklasse,
            fk_dritterloa = fk_dritterloa,
            StatistikKuerzel = StatistikKuerzel,
            loblaeinheitbezeichnung1 = loblaeinheitbezeichnung1,
            loblaeinheitbezeichnung2 = loblaeinheitbezeichnung2,
            loblaeinheitbezeichnung3 = loblaeinheitbezeichnung3,
            loblaansatzbezeichnung1 = loblaansatzbezeichnung1,
            loblaansatzbezeichnung2 = loblaansatzbezeichnung2,
            loblaansatzbezeichnung3 = loblaansatzbezeichnung3,
            loblabetragbezeichnung0 = loblabetragbezeichnung0,
            loblabetragbezeichnung1 = loblabetragbezeichnung1,
            loblabetragbezeichnung2 = loblabetragbezeichnung2,
            loblabetragbezeichnung3 = loblabetragbezeichnung3,
            loblaeinheitblank = loblaeinheitblank,
            loblaeinheitfaktor = loblaeinheitfaktor,
            loblaeinheitanzkomma = loblaeinheitanzkomma,
            loblaansatzblank = loblaansatzblank,
            loblaansatzfaktor = loblaansatzfaktor,
            loblaansatzanzkomma = loblaansatzanzkomma,
            loblabetragblank = loblabetragblank,
            loblabetragfaktor = loblabetragfaktor,
            loblabetraganzkomma = loblabetraganzkomma,
            fromdate = fromdate,
            todate = todate,
            insertdate = insertdate,
            insertuser = insertuser,
            insertmachine = insertmachine,
            verbuch_beimspeichern = verbuch_beimspeichern,
            b_BVGRueck = b_BVGRueck,
            FaktorBVG = FaktorBVG,
            QSTKorr = QSTKorr,
            TypJahresAuswertung = TypJahresAuswertung,
            QSTTyp = QstTyp,
            Deleted = Deleted,
            OncePerMonth = OncePerMonth
        };
    }
}
