/*
 * Carries one Lohnart as a mutable bag of properties, with its identity held in a LohnartenKey
 * object rather than in an int field. Key_Lohnart is read through that object on every access, so
 * ToString and any reader of Key_Lohnart need key to be assigned first. Most flags are nullable
 * ints rather than bools, so null, zero and nonzero all reach the caller, while the members of the
 * newer region are plain bool or int. The Modifiziert, DelayedFill and Deleted flags are only
 * stored here; nothing in the class sets or clears them.
 */
using Commons;
using System;

namespace MIVORIO.BIZ.Model
{
    public class LohnartImport
    {
        public override string ToString()
        {
            // Output looks like "LohnartImport[Key:5, LoaNr:1000, status:1]"; a null loastatus or
            // Loa_Nr prints as an empty slot.
            return string.Format("LohnartImport[Key:{0}, LoaNr:{1}, status:{2}]", Key_Lohnart, Loa_Nr, loastatus);
        }

        public LohnartenKey key { get; set; }

        /// <summary>
        /// Computed on each read, not stored, so assigning a different key object changes this
        /// value at once.
        /// </summary>
        public int Key_Lohnart { get { return key.Key_Lohnart; } }

        public bool Standard { get; set; }

        public bool ConsiderCHTageJahr { get; set; }

        public bool Jahresabschluss { get; set; }

        public string Loa_Nr { get; set; }

        public string STDBezeichnung { get; set; }

        /// <summary>
        /// bezeichnung0 to bezeichnung3 hold one label in four slots numbered by the digit; the
        /// lobla einheit, ansatz and betrag labels below use the same digits 0 to 3.
        /// </summary>
        public string bezeichnung0 { get; set; }

        public string bezeichnung1 { get; set; }

        public string bezeichnung2 { get; set; }

        public string bezeichnung3 { get; set; }

        public int? loastatus { get; set; }

        public int? b_mehrfacheingabe { get; set; }

        public int? lc_verbuchen_pers { get; set; }


        #region Automatic-Lohnarten

        /// <summary>
        /// Each b_pflicht member is a nullable int, so an unset value (null) stays distinct from an
        /// explicit zero.
        /// </summary>
        public int? b_pflichtahv { get; set; }  // Pflicht-Lohnart für AHV-Beitrag.
        public int? b_pflichtalv { get; set; }  // Pflicht-Lohnart für die ALV
        public int? b_pflichtsuva { get; set; } // Pflicht-Lohnart für SUVA-Beitraege
        public int? b_pflichtuvgz { get; set; }
        public int? b_pflichtsteuer { get; set; } // Pflicht-Lohnart für die QST
        public int? b_pflichtktg { get; set; }
        public int? b_pflichtkk { get; set; } // Pflicht-Lohnart für die KK-Beitraege
        public int? b_pflichtbvg { get; set; } // Pflicht-Lohnart für die BVG-Beitraege
        public int? b_pflichtpk { get; set; }

        #endregion

        public int? rundung { get; set; }

        public double? aufabrundungsdelta { get; set; }

        public int? b_betrag { get; set; }

        public int? b_abzug { get; set; }

        public int? b_kumulativ { get; set; }

        public int? b_nichtrechnen { get; set; }

        public int? b_hilfslohnart { get; set; }

        public int? b_unsichtbar
        {
            get; set;
        }

        public int? b_immersichtbar
        {
            get; set;
        }

        public int? b_vorgabe { get; set; }

        public int? b_netto { get; set; }

        public int? fk_aufrechloa { get; set; }

        public double? d_genauigkeit { get; set; }

        public int? d_anzrep { get; set; }

        public int? b_einheitenable { get; set; }

        public int? b_ansatzenable { get; set; }

        public string memo { get; set; }

        public string memoIntern { get; set; }

        #region nicht in Datenbank

        public string verbuchungsformel { get; set; }

        public string einheit { get; set; }

        public string ansatz { get; set; }

        #endregion nicht in Datenbank

        /// <summary>
        /// The lc members form four numbered feld, operator and sollwert triples; the link members
        /// are named after the triples they sit between (1u2, 3u4), and lcverknuepfungstelle and
        /// lcverknuepfungindividuell stand apart from the triples.
        /// </summary>
        public string lc_individuell { get; set; }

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

        // LOBLA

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
        /// Each of the einheit, ansatz and betrag columns has the same blank, faktor and anzkomma
        /// trio, all non-nullable, so unassigned values read as 0 and 0.0.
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
        /// These trailing date and insert members have the same names and types as in the other
        /// model classes of this namespace.
        /// </summary>
        public DateTime? fromdate { get; set; }

        public DateTime? todate { get; set; }

        public DateTime? insertdate { get; set; }

        public string insertuser { get; set; }

        public string insertmachine { get; set; }

        public int verbuch_beimspeichern { get; set; }

        #region Neue Felder Sprint 09

        /// <summary>
        /// Members of this region are plain bool and int, so a row that never sets them cannot be
        /// told apart from one that sets false or 0, unlike the nullable flags above.
        /// </summary>
        public bool Check { get; set; }

        public int b_BVGRueck { get; set; }

        public int FaktorBVG { get; set; }

        public string QSTDetail { get; set; }

        public string Lohnausweis { get; set; }

        public int QSTKorr { get; set; }

        public string indivBasen { get; set; }

        #endregion Neue Felder Sprint 09

        /// <summary>
        /// Modifiziert, DelayedFill and Deleted carry no logic; the code that sets them also has to
        /// reset them.
        /// </summary>
        public bool Modifiziert { get; set; }

        public int? TypJahresAuswertung { get; set; }

        public int? QSTTyp { get; set; }

        public bool DelayedFill { get; set; }

        public bool Deleted { get; set; }
    }
}
