/*
 * Carries one flat export row per person, filled entirely through setters, because the
 * parameterless constructor does nothing. Most texts come in per-language DE, FR, IT and EN copies
 * that are stored as given. Several coded fields are kept as nullable ints: Ausweis, Ausbildung,
 * BeruflicheStellung, Lohnvereinbarung, Lohnart and Vertragsart. Their language columns are
 * computed on each read by casting the int to an enum and passing it with a Language to
 * Utils.DescriptionInLanguage. A null code yields an empty string. Vertragsart has no fixed enum:
 * GetVertragsArt picks one from the value of Lohnart, so the two must be set consistently.
 */
using System;
using Commons;
using Payroll.Model;

namespace MIVORIO.BIZ.Model
{
    public class PersonDataExportModel
    {
        public PersonDataExportModel() { }
        public int key_mitarbeiter { get; set; }

        public bool Aktiv { get; set; }

        /// <summary>
        /// The Stelle key is held as a raw nullable id; nothing in this class looks it up.
        /// </summary>
        public int? FK_Stelle_Key { get; set; }

        public string PersNr { get; set; }

        public string Name { get; set; }

        public string Vorname { get; set; }

        public DateTime? GebDatum { get; set; }

        public string Kuerzel { get; set; }

        public string Geschlecht { get; set; }

        /// <summary>
        /// Department names are stored per language as supplied. The order here is DE, FR, EN, IT,
        /// unlike the DE, FR, IT, EN order of Funktion and Kst.
        /// </summary>
        public string AbteilungDE { get; set; }
        public string AbteilungFR { get; set; }
        public string AbteilungEN { get; set; }
        public string AbteilungIT { get; set; }

        public string Ort { get; set; }

        public string PLZ { get; set; }


        public string SozialversNummer { get; set; }


        /// <summary>
        /// FkLohncode and Lohnstatus stay raw ints. The Lohncode language texts below are set
        /// separately and are not derived from them here.
        /// </summary>
        public int? FkLohncode { get; set; }

        public int? Lohnstatus { get; set; }

        // Proposed base on FkLohncode.Bezeichnung0... (Language-specific...)
        public string LohncodeDE { get; set; }
        public string LohncodeFR { get; set; }
        public string LohncodeEN { get; set; }
        public string LohncodeIT { get; set; }

        /// <summary>
        /// The raw certificate code read by the four AusweisXX getters. Casting an int to
        /// Certificate accepts any int, so an undefined number still reaches DescriptionInLanguage.
        /// </summary>
        public int? Ausweis { get; set; }

        public string AusweisDE
        {
            get
            {
                // Nothing is cached: each read casts and looks up the description again. A null
                // Ausweis gives string.Empty, not null.
                return Ausweis == null ? string.Empty : Utils.DescriptionInLanguage((Certificate)Ausweis.Value, Language.Deutsch);
            }
        }

        public string AusweisEN
        {
            get
            {
                return Ausweis == null ? string.Empty : Utils.DescriptionInLanguage((Certificate)Ausweis.Value, Language.Englisch);
            }
        }

        public string AusweisFR
        {
            get
            {
                return Ausweis == null ? string.Empty : Utils.DescriptionInLanguage((Certificate)Ausweis.Value, Language.Französisch);
            }
        }

        public string AusweisIT
        {
            get
            {
                return Ausweis == null ? string.Empty : Utils.DescriptionInLanguage((Certificate)Ausweis.Value, Language.Italienisch);
            }
        }


        /// <summary>
        /// The permit period is two independent nullable dates, and no order between From and To is
        /// enforced.
        /// </summary>
        public DateTime? AufenthaltsbewilligungFrom { get; set; }

        public DateTime? AufenthaltsbewilligungTo { get; set; }

        public string FunktionDE { get; set; }
        public string FunktionFR { get; set; }
        public string FunktionIT { get; set; }
        public string FunktionEN { get; set; }

        public string KstDE { get; set; }
        public string KstFR { get; set; }
        public string KstIT { get; set; }
        public string KstEN { get; set; }


        public string QstAbzugDE { get; set; }
        public string QstAbzugFR { get; set; }
        public string QstAbzugIT { get; set; }
        public string QstAbzugEN { get; set; }

        /// <summary>
        /// Held as a reference to the calculation status object. ToString and the computed columns
        /// do not use it.
        /// </summary>
        public BerechnungsStatusItem BerechnungsStatusItem { get; set; }

        public string WohnortStrasse { get; set; }

        public string WohnortHausNr { get; set; }

        /// <summary>
        /// String concatenation treats null as empty. Street "Hauptweg" and number "12" give
        /// "Hauptweg 12", a null number gives "Hauptweg " with a trailing space, and both null give
        /// a single space, never null.
        /// </summary>
        public string WohnortStrasseUndHausNr { get { return WohnortStrasse + " " + WohnortHausNr; } }


        public string WohnortPlz { get; set; }

        public string WohnortOrt { get; set; }

        public string TelIntern { get; set; }

        public string TelMobile { get; set; }

        public string EMailBetrieb { get; set; }

        public string EMailPrivat { get; set; }

        public int? FK_Zivilstand { get; set; }

        public DateTime? Stelle_Austritt { get; set; }

        public DateTime? Stelle_Eintritt { get; set; }

        /// <summary>
        /// The Pensum is a nullable double, so a missing value stays distinct from 0.
        /// </summary>
        public double? Stelle_Pensum { get; set; }

        public string EinstufungDE { get; set; }
        public string EinstufungFR { get; set; }
        public string EinstufungEN { get; set; }
        public string EinstufungIT { get; set; }

        /// <summary>
        /// SalaerFeld1 to SalaerFeld54 are 54 numbered nullable double slots. Their meaning is not
        /// defined in this class, and null stays distinct from 0.
        /// </summary>
        public double? SalaerFeld1 { get; set; }

        public double? SalaerFeld2 { get; set; }

        public double? SalaerFeld3 { get; set; }

        public double? SalaerFeld4 { get; set; }

        public double? SalaerFeld5 { get; set; }

        public double? SalaerFeld6 { get; set; }

        public double? SalaerFeld7 { get; set; }

        public double? SalaerFeld8 { get; set; }

        public double? SalaerFeld9 { get; set; }

        public double? SalaerFeld10 { get; set; }

        public double? SalaerFeld11 { get; set; }

        public double? SalaerFeld12 { get; set; }

        public double? SalaerFeld13 { get; set; }

        public double? SalaerFeld14 { get; set; }

        public double? SalaerFeld15 { get; set; }

        public double? SalaerFeld16 { get; set; }

        public double? SalaerFeld17 { get; set; }

        public double? SalaerFeld18 { get; set; }

        public double? SalaerFeld19 { get; set; }

        public double? SalaerFeld20 { get; set; }

        public double? SalaerFeld21 { get; set; }

        public double? SalaerFeld22 { get; set; }

        public double? SalaerFeld23 { get; set; }

        public double? SalaerFeld24 { get; set; }

        public double? SalaerFeld25 { get; set; }

        public double? SalaerFeld26 { get; set; }

        public double? SalaerFeld27 { get; set; }

        public double? SalaerFeld28 { get; set; }

        public double? SalaerFeld29 { get; set; }

        public double? SalaerFeld30 { get; set; }

        public double? SalaerFeld31 { get; set; }

        public double? SalaerFeld32 { get; set; }

        public double? SalaerFeld33 { get; set; }

        public double? SalaerFeld34 { get; set; }

        public double? SalaerFeld35 { get; set; }

        public double? SalaerFeld36 { get; set; }

        public double? SalaerFeld37 { get; set; }

        public double? SalaerFeld38 { get; set; }

        public double? SalaerFeld39 { get; set; }

        public double? SalaerFeld40 { get; set; }

        public double? SalaerFeld41 { get; set; }

        public double? SalaerFeld42 { get; set; }

        public double? SalaerFeld43 { get; set; }

        public double? SalaerFeld44 { get; set; }

        public double? SalaerFeld45 { get; set; }

        public double? SalaerFeld46 { get; set; }

        public double? SalaerFeld47 { get; set; }

        public double? SalaerFeld48 { get; set; }

        public double? SalaerFeld49 { get; set; }

        public double? SalaerFeld50 { get; set; }

        public double? SalaerFeld51 { get; set; }

        public double? SalaerFeld52 { get; set; }

        public double? SalaerFeld53 { get; set; }

        public double? SalaerFeld54 { get; set; }

        public bool IsTemplate { get; set; }

        public int? Fk_Fak { get; set; }

        /// <summary>
        /// The ISO code and the four localized country names are separate setters, and nothing
        /// keeps them in sync.
        /// </summary>
        public string CountryIso { get; set; }

        public string CountryDE { get; set; }
        public string CountryFR { get; set; }
        public string CountryEN { get; set; }
        public string CountryIT { get; set; }

        /// <summary>
        /// TechEintritt is held apart from Stelle_Eintritt, and both are nullable.
        /// </summary>
        public DateTime? TechEintritt { get; set; }

        /// <summary>
        /// Stored as text only. No language column in this class is chosen by it.
        /// </summary>
        public string Korrespondenzsprache { get; set; }


        /// <summary>
        /// Functionsbezeichnung
        /// </summary>
        public string StelleStatBezDE { get; set; }
        public string StelleStatBezFR { get; set; }
        public string StelleStatBezIT { get; set; }
        public string StelleStatBezEN { get; set; }

        /// <summary>
        /// Funktionstext, individuell
        /// </summary>
        public string StellenBezeichnungDE { get; set; }
        public string StellenBezeichnungFR { get; set; }
        public string StellenBezeichnungIT { get; set; }
        public string StellenBezeichnungEN { get; set; }


        public string OrgCodeDE { get; set; }
        public string OrgCodeFR { get; set; }
        public string OrgCodeIT { get; set; }
        public string OrgCodeEN { get; set; }

        /// <summary>
        /// Read by the AusbildungXX getters, which cast it to AusbildungType.
        /// </summary>
        public int? Ausbildung { get; set; }

        public string AusbildungDE
        {
            get { return Ausbildung == null ? string.Empty : Utils.DescriptionInLanguage((AusbildungType)Ausbildung.Value, Language.Deutsch); }
        }

        public string AusbildungFR
        {
            get { return Ausbildung == null ? string.Empty : Utils.DescriptionInLanguage((AusbildungType)Ausbildung.Value, Language.Französisch); }
        }

        public string AusbildungIT
        {
            get { return Ausbildung == null ? string.Empty : Utils.DescriptionInLanguage((AusbildungType)Ausbildung.Value, Language.Italienisch); }
        }

        public string AusbildungEN
        {
            get { return Ausbildung == null ? string.Empty : Utils.DescriptionInLanguage((AusbildungType)Ausbildung.Value, Language.Englisch); }
        }

        /// <summary>
        /// Read by the BeruflicheStellungXX getters, which cast it to BeruflicheStellungType.
        /// </summary>
        public int? BeruflicheStellung { get; set; }

        public string BeruflicheStellungDE
        {
            get { return BeruflicheStellung == null ? string.Empty : Utils.DescriptionInLanguage((BeruflicheStellungType)BeruflicheStellung.Value, Language.Deutsch); }
        }

        public string BeruflicheStellungFR
        {
            get { return BeruflicheStellung == null ? string.Empty : Utils.DescriptionInLanguage((BeruflicheStellungType)BeruflicheStellung.Value, Language.Französisch); }
        }

        public string BeruflicheStellungIT
        {
            get { return BeruflicheStellung == null ? string.Empty : Utils.DescriptionInLanguage((BeruflicheStellungType)BeruflicheStellung.Value, Language.Italienisch); }
        }

        public string BeruflicheStellungEN
        {
            get { return BeruflicheStellung == null ? string.Empty : Utils.DescriptionInLanguage((BeruflicheStellungType)BeruflicheStellung.Value, Language.Englisch); }
        }

        /// <summary>
        /// The contract code has no fixed enum. GetVertragsArt interprets it according to Lohnart,
        /// so the same number can describe different contract kinds.
        /// </summary>
        public int? Vertragsart { get; set; }

        /// <summary>
        /// All four Vertragsart columns delegate to GetVertragsArt and differ only in the Language
        /// passed.
        /// </summary>
        public string VertragsartDE
        {
            get { return GetVertragsArt(Language.Deutsch); }
        }

        public string VertragsartFR
        {
            get { return GetVertragsArt(Language.Französisch); }
        }

        public string VertragsartIT
        {
            get { return GetVertragsArt(Language.Italienisch); }
        }

        public string VertragsartEN
        {
            get { return GetVertragsArt(Language.Englisch); }
        }

        /// <summary>
        /// The enum is written as Commons.Lohnvereinbarung in the getters below because, inside
        /// this class, the bare name refers to this property.
        /// </summary>
        public int? Lohnvereinbarung { get; set; }

        public string LohnvereinbarungDE
        {
            get { return Lohnvereinbarung == null ? string.Empty : Utils.DescriptionInLanguage((Commons.Lohnvereinbarung)Lohnvereinbarung.Value, Language.Deutsch); }
        }

        public string LohnvereinbarungFR
        {
            get { return Lohnvereinbarung == null ? string.Empty : Utils.DescriptionInLanguage((Commons.Lohnvereinbarung)Lohnvereinbarung.Value, Language.Französisch); }
        }

        public string LohnvereinbarungIT
        {
            get { return Lohnvereinbarung == null ? string.Empty : Utils.DescriptionInLanguage((Commons.Lohnvereinbarung)Lohnvereinbarung.Value, Language.Italienisch); }
        }

        public string LohnvereinbarungEN
        {
            get { return Lohnvereinbarung == null ? string.Empty : Utils.DescriptionInLanguage((Commons.Lohnvereinbarung)Lohnvereinbarung.Value, Language.Englisch); }
        }

        /// <summary>
        /// Lohnart drives its own four text columns and also selects the enum that GetVertragsArt
        /// uses for Vertragsart.
        /// </summary>
        public int? Lohnart { get; set; }

        public string LohnartDE
        {
            get { return Lohnart == null ? string.Empty : Utils.DescriptionInLanguage((LohnzahlungStatisticType)Lohnart.Value, Language.Deutsch); }
        }

        public string LohnartFR
        {
            get { return Lohnart == null ? string.Empty : Utils.DescriptionInLanguage((LohnzahlungStatisticType)Lohnart.Value, Language.Französisch); }
        }

        public string LohnartIT
        {
            get { return Lohnart == null ? string.Empty : Utils.DescriptionInLanguage((LohnzahlungStatisticType)Lohnart.Value, Language.Italienisch); }
        }

        public string LohnartEN
        {
            get { return Lohnart == null ? string.Empty : Utils.DescriptionInLanguage((LohnzahlungStatisticType)Lohnart.Value, Language.Englisch); }
        }

        /// <summary>
        /// Get vertragsart based on the export type.
        /// </summary>
        private string GetVertragsArt(Language language)
        {
            // The int? is cast to a nullable enum, so a null Lohnart matches no case. For example,
            // Lohnart equal to StundenLohn and Vertragsart 2 gives the description of
            // (HourlyContractType)2.
            switch ((LohnzahlungStatisticType?)Lohnart)
            {
                case LohnzahlungStatisticType.MonatlicherLohn:
                    return Vertragsart == null ? string.Empty : Utils.DescriptionInLanguage((MonthlyContractType)Vertragsart.Value, language);

                case LohnzahlungStatisticType.StundenLohn:
                    return Vertragsart == null ? string.Empty : Utils.DescriptionInLanguage((HourlyContractType)Vertragsart.Value, language);

                case LohnzahlungStatisticType.ZeitlohnOhneZeitbeschraenkung:
                    return Vertragsart == null ? string.Empty : Utils.DescriptionInLanguage((EmploymentNoTimeConstraintContract)Vertragsart.Value, language);
            }

            // Reached for a null Lohnart or any value other than the three handled ones, so
            // Vertragsart is then shown as empty even when it is set.
            return string.Empty;
        }

        public override string ToString()
        {
            // Each part goes through SecureTrim. For example, PersNr "17", Name "A" and Vorname
            // "B" give "PersonDataExportModel[17 - A, B]".
            return "PersonDataExportModel[" + PersNr.SecureTrim() + " - " + Name.SecureTrim() + ", " + Vorname.SecureTrim() + "]";
        }
    }
}
