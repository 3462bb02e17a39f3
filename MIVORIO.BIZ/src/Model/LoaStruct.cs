/*
 * Holds one sal_lohnarten row as an in-memory object. The copying constructor fills it field by
 * field from the entity, and the parameterless one leaves it empty. Most values are copied one to
 * one, and the flag values stay Nullable<int> as in the source. Two computed properties turn those
 * flags into booleans, each with its own rule. A group of working values (deinheit, dansatz,
 * dbetrag, IsValid and the two NULL flags) has no counterpart in the copy and is set by neither
 * constructor. ToString identifies an instance by key and number only.
 */
using System;
using System.Collections.Generic;
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Each text exists in four numbered properties (Bezeichnung, memo and memoIntern, 0 to 3),
    /// matching the three I18n interfaces; STDBezeichnung is a single extra text outside those
    /// sets.
    /// </summary>
    public class LoaStruct : I18nBezeichnung, 
                             I18nMemo,
                             I18nMemoIntern
    {
        public bool OncePerMonth { get; set; }
        public bool ConsiderCHTageJahr { get; set; }
        public bool Jahresabschluss { get; set; }
        public bool Standard { get; set; }
        public String Loa_Nr { get; set; }
        public String STDBezeichnung { get; set; }
        public String Bezeichnung0 { get; set; }
        public String Bezeichnung1 { get; set; }
        public String Bezeichnung2 { get; set; }
        public String Bezeichnung3 { get; set; }
        /// <summary>
        /// The b_ flags are nullable integers copied verbatim, so a reader must handle null as well
        /// as 0 and 1; Unsichtbar and IsBvgPflichtig below read such flags by different rules.
        /// </summary>
        public Nullable<int> loastatus { get; set; }
        public Nullable<int> b_mehrfacheingabe { get; set; }
        public Nullable<int> lc_verbuchen_pers { get; set; }
        public Nullable<int> b_pflichtahv { get; set; }
        public Nullable<int> b_pflichtalv { get; set; }
        public Nullable<int> b_pflichtsuva { get; set; }
        public Nullable<int> b_pflichtuvgz { get; set; }
        public Nullable<int> b_pflichtsteuer { get; set; }
        public Nullable<int> b_pflichtktg { get; set; }
        public Nullable<int> b_pflichtkk { get; set; }
        public Nullable<int> b_pflichtbvg { get; set; }
        public Nullable<int> b_pflichtpk { get; set; }
        public Nullable<int> rundung { get; set; }
        public Nullable<double> aufabrundungsdelta { get; set; }
        public Nullable<int> b_betrag { get; set; }
        public Nullable<int> b_abzug { get; set; }
        public Nullable<int> b_kumulativ { get; set; }
        public Nullable<int> b_nichtrechnen { get; set; }
        public Nullable<int> b_hilfslohnart { get; set; }
        public Nullable<int> b_unsichtbar { get; set; }
        /// <summary>
        /// Only an exact 1 counts: null, 0 and any other number give false, so b_unsichtbar = 2
        /// reads as visible here.
        /// </summary>
        public bool Unsichtbar => b_unsichtbar.HasValue && b_unsichtbar.GetValueOrDefault() == 1;
        public Nullable<int> b_immersichtbar { get; set; }
        public Nullable<int> b_vorgabe { get; set; }
        public Nullable<int> b_netto { get; set; }
        public Nullable<int> fk_aufrechloa { get; set; }
        public Nullable<Double> d_genauigkeit { get; set; }
        public Nullable<int> d_anzrep { get; set; }
        public Nullable<int> b_einheitenable { get; set; }
        public Nullable<int> b_ansatzenable { get; set; }
        public String verbuchungsformel { get; set; }
        public String einheit { get; set; }
        public String ansatz { get; set; }
        public String lc_individuell { get; set; }
        /// <summary>
        /// Four numbered field, operator and target triples, with link values between triples 1 and
        /// 2 and between 3 and 4; all are copied as they are and nothing in this class evaluates
        /// them.
        /// </summary>
        public Nullable<int> lc_feld1 { get; set; }
        public Nullable<int> lc_operator1 { get; set; }
        public Nullable<int> lc_sollwert1 { get; set; }
        public Nullable<int> lcverknuepfung1u2 { get; set; }
        public Nullable<int> lc_feld2 { get; set; }
        public Nullable<int> lc_operator2 { get; set; }
        public Nullable<int> lc_sollwert2 { get; set; }
        public Nullable<int> lc_feld3 { get; set; }
        public Nullable<int> lc_operator3 { get; set; }
        public Nullable<int> lc_sollwert3 { get; set; }
        public Nullable<int> lcverknuepfung3u4 { get; set; }
        public Nullable<int> lc_feld4 { get; set; }
        public Nullable<int> lc_operator4 { get; set; }
        public Nullable<int> lc_sollwert4 { get; set; }
        public Nullable<int> lcverknuepfungstelle { get; set; }
        public Nullable<int> lcverknuepfungindividuell { get; set; }
        public int loblasummierung { get; set; }
        public String loblaeinheitbezeichnung0 { get; set; }
        public String loblaansatzbezeichnung0 { get; set; }
        public Nullable<int> b_leistdritter { get; set; }
        public String StatistikKuerzel { get; set; }
        public Nullable<int> b_basislohnart { get; set; }
        public Nullable<int> fk_loaklasse { get; set; }
        public Nullable<int> fk_dritterloa { get; set; }
        public String loblaeinheitbezeichnung1 { get; set; }
        public String loblaeinheitbezeichnung2 { get; set; }
        public String loblaeinheitbezeichnung3 { get; set; }
        public String loblaansatzbezeichnung1 { get; set; }
        public String loblaansatzbezeichnung2 { get; set; }
        public String loblaansatzbezeichnung3 { get; set; }
        public String loblabetragbezeichnung0 { get; set; }
        public String loblabetragbezeichnung1 { get; set; }
        public String loblabetragbezeichnung2 { get; set; }
        public String loblabetragbezeichnung3 { get; set; }
        /// <summary>
        /// Blank, factor and decimal-count triples for einheit, ansatz and betrag; each is copied
        /// from the source property of the same name and is non-nullable, so the parameterless
        /// constructor leaves 0.
        /// </summary>
        public int loblaeinheitblank { get; set; }
        public Double loblaeinheitfaktor { get; set; }
        public int loblaeinheitanzkomma { get; set; }
        public int loblaansatzblank { get; set; }
        public Double loblaansatzfaktor { get; set; }
        public int loblaansatzanzkomma { get; set; }
        public int loblabetragblank { get; set; }
        public Double loblabetragfaktor { get; set; }
        public int loblabetraganzkomma { get; set; }
        public Nullable<DateTime> fromdate { get; set; }
        public Nullable<DateTime> todate { get; set; }
        public Nullable<DateTime> insertdate { get; set; }
        public String insertuser { get; set; }
        public String insertmachine { get; set; }
        public int verbuch_beimspeichern { get; set; }
        public Double dLoblaEinheit { get; set; }
        public Double dLoblaAnsatz { get; set; }
        /// <summary>
        /// deinheit, dansatz, dbetrag, IsValid and the two NULL flags are set by neither
        /// constructor, so they start at 0 or false.
        /// </summary>
        public Double deinheit { get; set; }
        public Double dansatz { get; set; }
        public Double dbetrag { get; set; }
        public bool IsValid { get; set; }
        public int vorerfkey { get; set; }
        public bool bIsEinheitNULL { get; set; }
        public bool bIsAnsatzNULL { get; set; }

        /// <summary>
        /// b_BVGRueck and FaktorBVG are copied from the source; QSTKorr is not and starts at 0.
        /// </summary>
        public int b_BVGRueck { get; set; }
        public int FaktorBVG { get; set; }
        public int QSTKorr { get; set; }

        public int? TypJahresAuswertung { get; set; }
        public int? QSTTyp { get; set; }

        /// <summary>
        /// Set by neither constructor, so every new instance starts as not deleted.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Computed from two stored values, so it has no setter and carries the XPO NonPersistent
        /// attribute, which keeps it out of storage.
        /// </summary>
        [DevExpress.Xpo.NonPersistent]
        [BizHelper.DontCopy]
        public bool IsBvgPflichtig
        {
            // b_pflichtbvg is a nullable int, so Convert.ToBoolean takes its object overload: null
            // reads as false and any non-zero value as true. b_BVGRueck is a plain int with the
            // same non-zero rule. Example: b_pflichtbvg null and b_BVGRueck 1 gives true;
            // b_pflichtbvg 2 alone also gives true, unlike the exact-1 test in Unsichtbar.
            get { return Convert.ToBoolean(b_pflichtbvg) || Convert.ToBoolean(b_BVGRueck); }
        }


        public String memo0 { get; set; }
        public String memo1 { get; set; }
        public String memo2 { get; set; }
        public String memo3 { get; set; }

        public String memoIntern0 { get; set; }
        public String memoIntern1 { get; set; }
        public String memoIntern2 { get; set; }
        public String memoIntern3 { get; set; }
        /// <summary>
        /// Key_Lohnart is taken from the source key object by the copying constructor; FK_Firma is
        /// not copied and starts at 0.
        /// </summary>
        public int Key_Lohnart { get; set; }
        public int FK_Firma { get; set; }

        public LoaStruct()
        {
            // Only this constructor sets -1; the copying constructor never assigns vorerfkey, so
            // copied rows carry 0 and a test for -1 will not match them.
            vorerfkey = -1;
        }

        public LoaStruct(sal_lohnarten source)
        {
            // A null source yields an object with every property at its type default, with
            // vorerfkey at 0 rather than -1.
            if (source == null)
                return;
            // The key comes from the nested key object of the source, so source.key must be
            // present or this line throws.
            Key_Lohnart = source.key.Key_Lohnart;
            ConsiderCHTageJahr = source.ConsiderCHTageJahr;
            Jahresabschluss = source.Jahresabschluss;
            Standard = source.Standard;
            Loa_Nr = source.Loa_Nr;
            STDBezeichnung = source.STDBezeichnung;
            Bezeichnung0 = source.bezeichnung0;
            Bezeichnung1 = source.bezeichnung1;
            Bezeichnung2 = source.bezeichnung2;
            Bezeichnung3 = source.bezeichnung3;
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
            StatistikKuerzel = source.StatistikKuerzel;
            b_basislohnart = source.b_basislohnart;
            fk_loaklasse = source.fk_loaklasse;
            fk_dritterloa = source.fk_dritterloa;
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
            // The two working values are seeded from the factor columns, so right after copying
            // dLoblaEinheit equals loblaeinheitfaktor and dLoblaAnsatz equals loblaansatzfaktor;
            // they are separate properties and can differ once either is set.
            dLoblaEinheit = source.loblaeinheitfaktor;
            dLoblaAnsatz = source.loblaansatzfaktor;
            b_BVGRueck = source.b_BVGRueck;
            FaktorBVG = source.FaktorBVG;
            TypJahresAuswertung = source.TypJahresAuswertung;
            QSTTyp = source.QSTTyp;
            OncePerMonth = source.OncePerMonth;
        }

        public override string ToString()
        {
            // Shows only the key and Loa_Nr.
            return $"LoaStruct[Key_Lohnart:{Key_Lohnart}, Loa_Nr:{Loa_Nr}]";
        }
    }

}
