/*
 * Flat export row for one employee: raw keys and ids, personal, address and contact fields,
 * four-language label strings filled from outside, fifty-four numbered salary amounts, and several
 * coded values stored as nullable ints. Labels for the coded values are not stored. Read-only
 * properties cast the number to its enum and call DescriptionInLanguage with DE, FR, IT or EN on
 * every read, returning an empty string when the number is null. Vertragsart is the one code whose
 * enum depends on another field, Lohnart, and GetVertragsArt resolves it.
 */
using System;
using Commons;
using Payroll.Model;
using MIVORIO.BIZ.Service;
using AusbildungType = Commons.Ausbildung;

namespace MIVORIO.BIZ.Model
{
    public class PersonDataExportModel
    {
        public PersonDataExportModel()
        {
        }

        /// <summary>
        /// Non-nullable, so an unset value reads 0, unlike the nullable FK_Stelle_Key.
        /// </summary>
        public int key_mitarbeiter { get; set; }
        public bool Aktiv { get; set; }
        public int? FK_Stelle_Key { get; set; }

        public string PersNr { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public DateTime? GebDatum { get; set; }
        public string Kuerzel { get; set; }
        public string Geschlecht { get; set; }
        /// <summary>
        /// Four-language texts such as these Abteilung ones are stored, not derived, so the row
        /// carries every language at once and the reader picks one.
        /// </summary>
        public string AbteilungDE { get; set; }
        public string AbteilungFR { get; set; }
        public string AbteilungEN { get; set; }
        public string AbteilungIT { get; set; }
        public string Ort { get; set; }
        public string PLZ { get; set; }
        public string SozialversNummer { get; set; }
        /// <summary>
        /// FkLohncode has no derived label; the Lohncode texts below are plain settable strings
        /// filled by whoever builds the row.
        /// </summary>
        public int? FkLohncode { get; set; }
        public int? Lohnstatus { get; set; }
        public string LohncodeDE { get; set; }
        public string LohncodeFR { get; set; }
        public string LohncodeEN { get; set; }
        public string LohncodeIT { get; set; }


        /// <summary>
        /// Kept as the raw number; the four Ausweis text properties derive from it on each read, so
        /// changing Ausweis changes all of them.
        /// </summary>
        public int? Ausweis { get; set; }

        public string AusweisDE
        {
            // The cast to Certificate does not check that the number is a defined member, so any
            // int passes through to DescriptionInLanguage.
            get { return Ausweis.HasValue ? ((Certificate)Ausweis.Value).DescriptionInLanguage(Language.DE) : string.Empty; }
        }

        public string AusweisEN
        {
            get { return Ausweis.HasValue ? ((Certificate)Ausweis.Value).DescriptionInLanguage(Language.EN) : string.Empty; }
        }

        public string AusweisFR
        {
            get { return Ausweis.HasValue ? ((Certificate)Ausweis.Value).DescriptionInLanguage(Language.FR) : string.Empty; }
        }

        public string AusweisIT
        {
            get { return Ausweis.HasValue ? ((Certificate)Ausweis.Value).DescriptionInLanguage(Language.IT) : string.Empty; }
        }

        /// <summary>
        /// Both bounds are nullable, and nothing here checks that From precedes To.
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
        public BerechnungsStatusItem BerechnungsStatusItem { get; set; }
        public string WohnortStrasse { get; set; }
        public string WohnortHausNr { get; set; }
        /// <summary>
        /// Always joins with one space: street and number give street, space, number; a missing
        /// number leaves a trailing space, and both null give a single space.
        /// </summary>
        public string WohnortStrasseUndHausNr => WohnortStrasse + " " + WohnortHausNr;
        public string WohnortPlz { get; set; }
        public string WohnortOrt { get; set; }
        public string TelIntern { get; set; }
        public string TelMobile { get; set; }
        public string EMailBetrieb { get; set; }
        public string EMailPrivat { get; set; }
        public int? FK_Zivilstand { get; set; }
        /// <summary>
        /// Stelle_Austritt, Stelle_Eintritt and TechEintritt are nullable, so a missing date stays
        /// null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? Stelle_Austritt { get; set; }
        public DateTime? Stelle_Eintritt { get; set; }
        public double? Stelle_Pensum { get; set; }

        public string EinstufungDE { get; set; }
        public string EinstufungFR { get; set; }
        public string EinstufungEN { get; set; }
        public string EinstufungIT { get; set; }

        /// <summary>
        /// Fifty-four numbered nullable amounts with no meaning assigned in this class; the code
        /// filling the row decides which salary field lands in which slot, and null keeps an empty
        /// slot apart from zero.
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
        /// CountryIso and the four Country texts are independent settable strings; nothing here
        /// derives one from another.
        /// </summary>
        public string CountryIso { get; set; }
        public string CountryDE { get; set; }
        public string CountryFR { get; set; }
        public string CountryEN { get; set; }
        public string CountryIT { get; set; }

        public DateTime? TechEintritt { get; set; }

        public string Korrespondenzsprache { get; set; }

        public string StelleStatBezDE { get; set; }
        public string StelleStatBezFR { get; set; }
        public string StelleStatBezIT { get; set; }
        public string StelleStatBezEN { get; set; }

        public string StellenBezeichnungDE { get; set; }
        public string StellenBezeichnungFR { get; set; }
        public string StellenBezeichnungIT { get; set; }
        public string StellenBezeichnungEN { get; set; }

        public string OrgCodeDE { get; set; }
        public string OrgCodeFR { get; set; }
        public string OrgCodeIT { get; set; }
        public string OrgCodeEN { get; set; }

        /// <summary>
        /// These five are stored as raw codes, and each drives four derived label properties below.
        /// Lohnart drives both its own labels and the enum chosen for Vertragsart.
        /// </summary>
        public int? Ausbildung { get; set; }
        public int? BeruflicheStellung { get; set; }
        public int? Vertragsart { get; set; }
        public int? Lohnvereinbarung { get; set; }
        public int? Lohnart { get; set; }

        public string AusbildungDE
        {
            // != null on an int? is the same test as the HasValue used for Ausweis; the cast to
            // AusbildungType is unchecked like the others.
            get { return Ausbildung != null ? ((AusbildungType) Ausbildung).DescriptionInLanguage(Language.DE) : string.Empty; }
        }

        public string AusbildungFR
        {
            get { return Ausbildung != null ? ((AusbildungType)Ausbildung).DescriptionInLanguage(Language.FR) : string.Empty; }
        }

        public string AusbildungIT
        {
            get { return Ausbildung != null ? ((AusbildungType)Ausbildung).DescriptionInLanguage(Language.IT) : string.Empty; }
        }

        public string AusbildungEN
        {
            get { return Ausbildung != null ? ((AusbildungType)Ausbildung).DescriptionInLanguage(Language.EN) : string.Empty; }
        }

        public string BeruflicheStellungDE
        {
            // Same pattern with BeruflicheStellungType: null gives an empty string in every
            // language.
            get { return BeruflicheStellung != null ? ((BeruflicheStellungType)BeruflicheStellung).DescriptionInLanguage(Language.DE) : string.Empty; }
        }

        public string BeruflicheStellungFR
        {
            get { return BeruflicheStellung != null ? ((BeruflicheStellungType)BeruflicheStellung).DescriptionInLanguage(Language.FR) : string.Empty; }
        }

        public string BeruflicheStellungIT
        {
            get { return BeruflicheStellung != null ? ((BeruflicheStellungType)BeruflicheStellung).DescriptionInLanguage(Language.IT) : string.Empty; }
        }

        public string BeruflicheStellungEN
        {
            get { return BeruflicheStellung != null ? ((BeruflicheStellungType)BeruflicheStellung).DescriptionInLanguage(Language.EN) : string.Empty; }
        }

        public string VertragsartDE
        {
            // Unlike the other labels, these four delegate to GetVertragsArt, because the number
            // alone does not say which enum it belongs to.
            get { return GetVertragsArt(Language.DE);}
        }

        public string VertragsartFR
        {
            get  { return GetVertragsArt(Language.FR);}
        }

        public string VertragsartIT
        {
            get { return GetVertragsArt(Language.IT);}
        }

        public string VertragsartEN
        {
            get { return GetVertragsArt(Language.EN);}
        }

        public string LohnvereinbarungDE
        {
            // Same null-to-empty pattern as the other coded labels, casting to the
            // Lohnvereinbarung enum.
            get { return Lohnvereinbarung != null ? ((Lohnvereinbarung)Lohnvereinbarung).DescriptionInLanguage(Language.DE) : string.Empty; }
        }

        public string LohnvereinbarungFR
        {
            get { return Lohnvereinbarung != null ? ((Lohnvereinbarung)Lohnvereinbarung).DescriptionInLanguage(Language.FR) : string.Empty; }
        }

        public string LohnvereinbarungIT
        {
            get { return Lohnvereinbarung != null ? ((Lohnvereinbarung)Lohnvereinbarung).DescriptionInLanguage(Language.IT) : string.Empty; }
        }

        public string LohnvereinbarungEN
        {
            get { return Lohnvereinbarung != null ? ((Lohnvereinbarung)Lohnvereinbarung).DescriptionInLanguage(Language.EN) : string.Empty; }
        }

        public string LohnartDE
        {
            // Lohnart is read as LohnzahlungStatisticType here and again in GetVertragsArt, so the
            // same number yields this label and also picks the Vertragsart enum.
            get { return Lohnart != null ? ((LohnzahlungStatisticType)Lohnart).DescriptionInLanguage(Language.DE) : string.Empty; }
        }

        public string LohnartFR
        {
            get { return Lohnart != null ? ((LohnzahlungStatisticType)Lohnart).DescriptionInLanguage(Language.FR) : string.Empty; }
        }

        public string LohnartIT
        {
            get { return Lohnart != null ? ((LohnzahlungStatisticType)Lohnart).DescriptionInLanguage(Language.IT) : string.Empty; }
        }

        public string LohnartEN
        {
            get { return Lohnart != null ? ((LohnzahlungStatisticType)Lohnart).DescriptionInLanguage(Language.EN) : string.Empty; }
        }

        /// <summary>
        /// Chooses the enum for Vertragsart from Lohnart: Monatslohn reads it as
        /// MonthlyContractType, Stundenlohn as HourlyContractType and Tageslohn as
        /// EmploymentNoTimeConstraintContract. For example, Vertragsart 2 with Lohnart Monatslohn
        /// gives the MonthlyContractType text for 2, while the same 2 with Stundenlohn gives the
        /// HourlyContractType text, so changing Lohnart alone changes these labels.
        /// </summary>
        private string GetVertragsArt(Language language)
        {
            // Converts to a nullable enum so that a null Lohnart skips the switch entirely.
            var lohnartType = Lohnart.HasValue ? (LohnzahlungStatisticType?) Lohnart.Value : null;
            if (lohnartType.HasValue)
            {
                // Matches only the three listed members; any other Lohnart value falls through to
                // the empty result.
                switch (lohnartType)
                {
                    case LohnzahlungStatisticType.Monatslohn:// Monatslohn
                        // Inside each case a null Vertragsart still gives an empty string, even
                        // when Lohnart is set.
                        return Vertragsart != null ? ((MonthlyContractType)Vertragsart).DescriptionInLanguage(language) : string.Empty;
                    case LohnzahlungStatisticType.Stundenlohn: //Stundenlohn
                        return Vertragsart != null ? ((HourlyContractType)Vertragsart).DescriptionInLanguage(language) : string.Empty;
                    case LohnzahlungStatisticType.Tageslohn:// Tageslohn
                        return Vertragsart != null ? ((EmploymentNoTimeConstraintContract)Vertragsart).DescriptionInLanguage(language) : string.Empty;
                }
            }

            // Reached for a null Lohnart or one outside the three cases, so every Vertragsart
            // label is empty then.
            return string.Empty;
        }

        public override string ToString()
        {
            // All three parts go through SecureTrim here, unlike in the history row's ToString.
            return "PersonDataExportModel[" + PersNr.SecureTrim() + " - " + Name.SecureTrim() + ", " + Vorname.SecureTrim() + "]";
        }
    }
}
