/*
 * Translates payroll records and internal enum values into the enum members and text codes of the
 * Swissdec salary declaration model, and builds the per-insurance customer identification lists.
 * Most methods are stateless lookups that turn null or unknown input into null or a fixed
 * fallback. The insurance builders all go through Filter, which picks the records whose VersTyp
 * matches the wanted insurance kinds. They then ask the ISwissdecDataProvider for each record's
 * institution reference. Missing FAK or tax-at-source data does not stop the build; it is recorded
 * through the provider's AddValidationError, and an entry is still returned.
 */
using Commons;
using Commons.API.i18n;
using DevExpress.Xpo;
using PayrollAdminBIZ;
using System;
using System.Collections.Generic;
using System.Linq;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml
{
    /// <summary>
    /// Every member is static, and the only shared state is the two read-only canton dictionaries,
    /// so the class can be used from anywhere without setup.
    /// </summary>
    internal class TypeConverters
    {
        public static string ConvertIsoCode(sal_nationalitaeten nationalitaeten)
        {
            // Null, empty and codes longer than two characters all take the fixed "11" fallback,
            // so the result is never null or empty. For example "CH" passes through unchanged,
            // while "CHE" falls back.
            if (nationalitaeten == null || string.IsNullOrEmpty(nationalitaeten.isocode) || nationalitaeten.isocode.Length > 2)
            {
                return "11";
            }
            return nationalitaeten.isocode;
        }

        public static string ResidenceCategory(sal_mitarbeiter mitarbeiter)
        {
            // Null propagation makes the switch value null when the employee or the permit is
            // missing, and that lands on the final return. Matching is exact and case-sensitive on
            // the abbreviation after SecureTrim, so "b" gives null while "B" gives "annual-B".
            var ausweis = mitarbeiter?.FK_Ausweis == null ? null : XpoDefault.Session.GetObjectByKey<sal_ausweise>(mitarbeiter.FK_Ausweis.Value);
            switch (ausweis?.kuerzel.SecureTrim())
            {
                case "L":
                    return "shortTerm-L";
                case "B":
                    return "annual-B";
                case "C":
                    return "settled-C";
                // All four G variants collapse into the single cross-border category.
                case "GD":
                case "GF":
                case "GI":
                case "GA":
                    return "crossBorder-G";
                case "N":
                    return "asylumSeeker-N";
                case "S":
                    return "needForProtection-S";
                case "A":
                    return "othersNotSwiss";
            }
            // This is null for strings, so unknown or missing permits produce no residence
            // category at all.
            return default;
        }

        public static CategoryPredefined? ConvertCategoryPredefined(string qstCode)
        {
            // Comparisons below use ToUpperInvariant, so "hey" maps like "HEY", but there is no
            // trimming: " SFN" matches nothing and returns null.
            if (qstCode.IsNullOrEmpty())
            {
                return default;
            }
            if (qstCode.ToUpperInvariant() == "SFN")
            {
                return CategoryPredefined.Single;
            }
            if (qstCode.ToUpperInvariant() == "HEN" || qstCode.ToUpperInvariant() == "HEY")
            {
                return CategoryPredefined.Married;
            }
            if (qstCode.ToUpperInvariant() == "MEN" || qstCode.ToUpperInvariant() == "MEY")
            {
                return CategoryPredefined.OneParent;
            }
            return default;
        }

        /// <summary>
        /// Any non-null reason other than the objection-right entry becomes EintrittVonAussen, so
        /// adding a new entry reason needs a case here.
        /// </summary>
        public static DeclarationCategoryReasonEntry? ConvertQSTMutationEintrittsGrund(QSTMutationsGrund? grund)
        {
            if (grund == null)
            {
                return default;
            }
            else if (grund.HasValue && grund.Value == QSTMutationsGrund.EinstiegImLaufesJahrGemassEinwandsrecht)
            {
                return DeclarationCategoryReasonEntry.Einwandsrecht;
            }
            return DeclarationCategoryReasonEntry.EintrittVonAussen;
        }

        /// <summary>
        /// Unlike the entry and mutation converters, this never returns null: a null or unmatched
        /// reason gives Austritt.
        /// </summary>
        public static DeclarationCategoryReasonWithdrawal ConvertQSTMutationAustrittsGrund(QSTMutationsGrund? grund)
        {
            if (grund.HasValue)
            {
                switch (grund.Value)
                {
                    case QSTMutationsGrund.BeendigungNachfrist:
                        return DeclarationCategoryReasonWithdrawal.Nachfrist;
                    case QSTMutationsGrund.AustrittImLaufenedenJahrVorFernsehsaison:
                        return DeclarationCategoryReasonWithdrawal.BeendigungVorEmpfangsaison;
                    case QSTMutationsGrund.AustrittImLaufesJahrGemassEinwandsrecht:
                        return DeclarationCategoryReasonWithdrawal.Einwandsrecht;
                }
            }
            return DeclarationCategoryReasonWithdrawal.Austritt;
        }

        public static DeclarationCategoryReasonMutation? ConvertQSTMutationMutationsGrund(QSTMutationsGrund? grund)
        {
            // A null reason yields no mutation reason, but any non-null reason without its own
            // case falls through to the generic AenderungWeitereGrundeGemassSystem at the end.
            if (grund == null)
            {
                return default;
            }
            if (grund.HasValue)
            {
                switch (grund.Value)
                {
                    case QSTMutationsGrund.ZivilstandAenderungImLaufenedenJahr:
                        return DeclarationCategoryReasonMutation.Zivilstandsaenderung;
                    case QSTMutationsGrund.KinderzahlAenderungImLaufenedenJahr:
                        return DeclarationCategoryReasonMutation.AndereKinderzahl;
                    case QSTMutationsGrund.UebergangAusGesetzlichenGrunden2StuBei1Erwachsener:
                        return DeclarationCategoryReasonMutation.UebergangFamilienstufenIIInOffiziellitaet;
                    case QSTMutationsGrund.UebergangAusGesetzlichenGrunden1StuBei2Erwachsener:
                        return DeclarationCategoryReasonMutation.UebergangFamilienstufeIVInOffiziellitaet;
                    case QSTMutationsGrund.UebergangAusGesetzlichenGrunden3StuBei1Erwachsener:
                        return DeclarationCategoryReasonMutation.UebergangFamilienstufenIIInOffiziellitaete;
                    case QSTMutationsGrund.UebergangAusGesetzlichenGrunden4StuBei2Erwachsener:
                        return DeclarationCategoryReasonMutation.UebergangFamilienstufenIVInOffiziellitaet;
                    case QSTMutationsGrund.ErwachseneHatLohnsteuerVerheiratetGratis:
                        return DeclarationCategoryReasonMutation.UebergangFamilienstufeIIInOffiziellitaet;
                    case QSTMutationsGrund.BerufswechselImLaufendenJahr:
                        return DeclarationCategoryReasonMutation.Berufswechsel;
                }
            }
            return DeclarationCategoryReasonMutation.AenderungWeitereGrundeGemassSystem;
        }

        public static Concubinage ConvertConcubinage(KonkubinatsArt konkubinatsArt)
        {
            // Only two concubinage kinds have their own code; every other value, including future
            // enum members, maps to Standard.
            switch (konkubinatsArt)
            {
                case KonkubinatsArt.RentnerKonkubianteAndereExerzizeinkommen:
                    return Concubinage.RentnerKonkubinateAndEx;
                case KonkubinatsArt.UnselbstaendigeKonkubinatePartnereinkommenWenigerAls:
                    return Concubinage.UnselbstaendigeKonkubinatePartnereinkommenWenigerAls;
                default:
                    return Concubinage.Standard;
            }
        }

        public static OtherActivities? ConvertOtherActivities(int? qstAndere)
        {
            // Null and negative values mean "not set" and give null; 0, 1 and 2 map in rising
            // order, and 3 or more also gives null.
            if (qstAndere == null || qstAndere.Value <= -1)
            {
                return default;
            }
            switch (qstAndere.Value)
            {
                case 0:
                    return OtherActivities.GeringeAndereExerzizeinkommen;
                case 1:
                    return OtherActivities.AndereExerzizeinkommen;
                case 2:
                    return OtherActivities.GrosseAndereExerzizeinkommen;
            }
            return default;
        }

        /// <summary>
        /// Null and any confession without a case both fall through to Affiliates, so this method
        /// never actually returns null despite the nullable return type.
        /// </summary>
        public static Denomination? ConvertDenomination(Commons.Konfession? confession)
        {
            if (confession != null)
            {
                switch (confession)
                {
                    case Commons.Konfession.Protestantisch:
                        return Denomination.Protestant;
                    case Commons.Konfession.RömischKatholisch:
                        return Denomination.RomanCatholic;
                    case Commons.Konfession.ChristKatholisch:
                        return Denomination.ChristCatholic;
                    case Commons.Konfession.KeineChristlich:
                        return Denomination.NotChristian;
                }
            }
            return Denomination.Affiliates;
        }

        /// <summary>
        /// The sort key is a 1-based position. 1 to 11 map in order, so 7 gives University, while
        /// null, 0, 12 or any other value gives null.
        /// </summary>
        public static Education? ConvertEducation(int? sort)
        {
            if (sort.HasValue)
            {
                switch (sort.GetValueOrDefault())
                {
                    case 1:
                        return Education.Other;
                    case 2:
                        return Education.Apprenticeship;
                    case 3:
                        return Education.Maturity;
                    case 4:
                        return Education.PreparatorySchool;
                    case 5:
                        return Education.HigherVocationalTraining;
                    case 6:
                        return Education.Polytechnic;
                    case 7:
                        return Education.University;
                    case 8:
                        return Education.AsBetween5And10YearsOldUnknownDegree;
                    case 9:
                        return Education.Other2;
                    case 10:
                        return Education.Other3;
                    case 11:
                        return Education.NotSpecified;
                }
            }
            return default;
        }

        /// <summary>
        /// Same 1-based scheme as ConvertEducation, with keys 1 to 9; anything else or null gives
        /// no contract type.
        /// </summary>
        public static EmploymentContract? ConvertEmploymentContract(int? sort)
        {
            if (sort.HasValue)
            {
                switch (sort.GetValueOrDefault())
                {
                    case 1:
                        return EmploymentContract.Apprenticeship;
                    case 2:
                        return EmploymentContract.Project;
                    case 3:
                        return EmploymentContract.HelpingInFamily;
                    case 4:
                        return EmploymentContract.Basis;
                    case 5:
                        return EmploymentContract.FixedTermation;
                    case 6:
                        return EmploymentContract.NonEconomic;
                    case 7:
                        return EmploymentContract.Career;
                    case 8:
                        return EmploymentContract.SeasoningWork;
                    case 9:
                        return EmploymentContract.Freelance;
                }
            }
            return default;
        }

        /// <summary>
        /// Keys 1 to 5 map from top management down to Other; any other key or null gives null.
        /// </summary>
        public static Position? ConvertPosition(int? sort)
        {
            if (sort.HasValue)
            {
                switch (sort.GetValueOrDefault())
                {
                    case 1:
                        return Position.Management;
                    case 2:
                        return Position.KaderIntermediate;
                    case 3:
                        return Position.KaderBase;
                    case 4:
                        return Position.Employee;
                    case 5:
                        return Position.Other;
                }
            }
            return default;
        }

        public static string ConvertFirmaLseId(int lseId)
        {
            // The PayAgreement instance is only used as the source of the agreement code strings
            // read from its properties below; it is created even when the id is unknown.
            PayAgreement payAgreement = new PayAgreement();
            switch (lseId)
            {
                case 1:
                    return payAgreement.CLA_Association;
                case 2:
                    return payAgreement.CLA_BusinessOrGovernment;
                case 3:
                    return payAgreement.CollectiveContractOutside_CLA;
                case 4:
                    return payAgreement.IndividualContract;
                default:
                    // Ids outside 1 to 4, including 0, give a null code.
                    return default;
            }
        }

        /// <summary>
        /// AHV records keep their source order. The branch number comes from policenr and the
        /// customer number from versNr1, both passed through SecureTrim.
        /// </summary>
        public static List<AHV_AVS_CustomerIdentification> ConvertAHV(ISwissdecDataProvider provider, List<sal_versicherungen> source)
        {
            // Only records whose VersTyp equals the AHV/IV/EO code are kept; an empty result gives
            // an empty list, never null.
            var list = Filter(source, new List<LohncodePerson> { LohncodePerson.AHV_AVS__IV_EO });
            var res = new List<AHV_AVS_CustomerIdentification>(list.Count);
            foreach (var versicherungen in list)
            {
                res.Add(new AHV_AVS_CustomerIdentification
                {
                    InstitutionID = provider.GetInstitutionIDRef(versicherungen.Id),
                    AK_CC_BranchNumber = versicherungen.policenr.SecureTrim(),
                    AK_CC_CustomerNumber = versicherungen.versNr1.SecureTrim()
                });
            }
            return res;
        }

        public static List<GenericCustomerIdentificationMulti> ConvertUVG(ISwissdecDataProvider provider, List<sal_versicherungen> source)
        {
            // Both UVG variants, the regular and the one for the whole company, are collected into
            // one list.
            var list = Filter(source, new List<LohncodePerson> { LohncodePerson.UVG_Nichtbetriebsunfaelle, LohncodePerson.UVG_Nichtbetriebsunfälle_das_ganze_Unternehmen_abgeschlossen });
            var res = new List<GenericCustomerIdentificationMulti>(list.Count);
            foreach (var versicherungen in list)
            {
                res.Add(new GenericCustomerIdentificationMulti
                {
                    InstitutionID = provider.GetInstitutionIDRef(versicherungen.Id),
                    InsuranceID = versicherungen.policenr.SecureTrim(),
                    InsuranceCompanyName = versicherungen.gesellschaft.SecureTrim(),
                    CustomerIdentity = versicherungen.versNr1.SecureTrim(),
                    ContractIdentity = versicherungen.policeabrnr.SecureTrim()
                });
            }
            return res;
        }

        public static List<GenericCustomerIdentificationMulti> ConvertUVGZ(ISwissdecDataProvider provider, List<sal_versicherungen> source)
        {
            // The compulsory and the optional UVGZ supplementary insurance share one output list,
            // built with the same field mapping as UVG.
            var list = Filter(source, new List<LohncodePerson> { LohncodePerson.UVGZ_Zusatzversicherung_obligatorisch, LohncodePerson.UVGZ_Zusatzversicherung });
            var res = new List<GenericCustomerIdentificationMulti>(list.Count);
            foreach (var versicherungen in list)
            {
                res.Add(new GenericCustomerIdentificationMulti
                {
                    InstitutionID = provider.GetInstitutionIDRef(versicherungen.Id),
                    InsuranceID = versicherungen.policenr.SecureTrim(),
                    InsuranceCompanyName = versicherungen.gesellschaft.SecureTrim(),
                    CustomerIdentity = versicherungen.versNr1.SecureTrim(),
                    ContractIdentity = versicherungen.policeabrnr.SecureTrim()
                });
            }
            return res;
        }

        public static List<GenericCustomerIdentificationMulti> ConvertKTG(ISwissdecDataProvider provider, List<sal_versicherungen> source)
        {
            // Individual and collective KTG records are combined, with the same field mapping as
            // UVG and UVGZ.
            var list = Filter(source, new List<LohncodePerson> { LohncodePerson.KTG_Krankentaggeldversicherung, LohncodePerson.KTG_Krankentaggeldversicherung_Kollektiv });
            var res = new List<GenericCustomerIdentificationMulti>(list.Count);
            foreach (var versicherungen in list)
            {
                res.Add(new GenericCustomerIdentificationMulti
                {
                    InstitutionID = provider.GetInstitutionIDRef(versicherungen.Id),
                    InsuranceID = versicherungen.policenr.SecureTrim(),
                    InsuranceCompanyName = versicherungen.gesellschaft.SecureTrim(),
                    CustomerIdentity = versicherungen.versNr1.SecureTrim(),
                    ContractIdentity = versicherungen.policeabrnr.SecureTrim()
                });
            }
            return res;
        }

        public static List<BVG_LPP_CustomerIdentificationMulti> ConvertBVG(ISwissdecDataProvider provider, List<sal_versicherungen> source)
        {
            // BVG entries carry no policenr, and PayrollUnit and GeneralValidAsOf are deliberately
            // left null.
            var list = Filter(source, new List<LohncodePerson> { LohncodePerson.BVG, LohncodePerson.BVG_kollektiv });
            var res = new List<BVG_LPP_CustomerIdentificationMulti>(list.Count);
            foreach (var versicherungen in list)
            {
                res.Add(new BVG_LPP_CustomerIdentificationMulti
                {
                    InstitutionID = provider.GetInstitutionIDRef(versicherungen.Id),
                    CustomerIdentity = versicherungen.versNr1.SecureTrim(),
                    ContractIdentity = versicherungen.policeabrnr.SecureTrim(),
                    InsuranceCompanyName = versicherungen.gesellschaft.SecureTrim(),
                    PayrollUnit = null,
                    GeneralValidAsOf = null,
                });
            }
            return res;
        }

        public static List<FAK_CAF_CustomerIdentification> ConvertFAK(ISwissdecDataProvider provider, List<sal_versicherungen> source)
        {
            // 1. fak verband
            if (provider.HasFakVerband())
            {
                // When the provider reports an FAK association, the source list is ignored
                // entirely and exactly one entry is returned for the main association insurance.
                var versicherung = provider.GetMainFakVersicherung();
                // A missing main insurance is reported as a validation error, but the single entry
                // is still created below; its number fields then come out null through the
                // null-conditional reads.
                if (versicherung == null)
                {
                    provider.AddValidationError(new Validation.XmlErrorData("FAK_CAF_CustomerIdentification", PayrollAdminBIZ.Properties.Resources.TypeConverters_ConvertFAK_Keine_Haupt_FAK_Verband_Versicherung_gefunden, null, null));
                }
                return new List<FAK_CAF_CustomerIdentification>(1)
                {
                    new FAK_CAF_CustomerIdentification()
                    {
                        InstitutionID = provider.GetInstitutionIDRef(versicherung!),
                        FAK_CAF_BranchNumber = versicherung?.policenr.SecureTrim(),
                        FAK_CAF_CustomerNumber = versicherung?.versNr1.SecureTrim(),
                        FAK_CAF_SubNumber = versicherung?.versNr2.SecureTrim()
                    }
                };
            }

            // 2 andere
            var list = Filter(source, LohncodePerson.FAK_Allgemeine_Familienzulangen.AsList());
            // Without an association, every general family allowance record becomes one entry, in
            // source order.
            return list.ConvertAll(x => new FAK_CAF_CustomerIdentification()
            {
                InstitutionID = provider.GetInstitutionIDRef(x.Id),
                FAK_CAF_BranchNumber = x.policenr.SecureTrim(),
                FAK_CAF_CustomerNumber = x.versNr1.SecureTrim(),
                FAK_CAF_SubNumber = x.versNr2.SecureTrim()
            }).ToList();
        }

        public static List<TaxAtSourceCustomerIdentification> ConvertQST(ISwissdecDataProvider provider, List<sal_versicherungen> source)
        {
            var list = Filter(source, new List<LohncodePerson> { LohncodePerson.Quellensteuer });
            var res = new List<TaxAtSourceCustomerIdentification>(list.Count);
            foreach (var versicherungen in list)
            {
                // The canton abbreviation is read from the insurance's canton link; a missing link
                // or an abbreviation not in the canton table gives null.
                var canton = TypeConverters.ConvertCanton(provider.GetKanton(versicherungen.fk_kanton ?? 0)?.Kanton_kurz.SecureTrim());
                // A missing canton is logged against the insurance's description, and the entry is
                // still added, so callers learn about it from the provider's error list rather
                // than from the result.
                if (canton == null)
                {
                    provider.AddValidationError(new Validation.XmlErrorData("TaxAtSourceCustomerIdentification", string.Format(MIVORIO.BIZ.Properties.Resources.TypeConverters_ConvertQST_Ortschaft_auf_Versicherung__0__is_not_set, versicherungen.GetBezeichnung()), null, null));
                }
                // versNr2 holds the payroll unit; an empty value is turned into null below so that
                // no empty-string unit is set.
                var payrollUnit = versicherungen.versNr2.SecureTrim();
                res.Add(new TaxAtSourceCustomerIdentification
                {
                    InstitutionID = provider.GetInstitutionIDRef(versicherungen.Id),
                    CustomerIdentity = versicherungen.versNr1.SecureTrim(),
                    PayrollUnit = string.IsNullOrEmpty(payrollUnit) ? null : payrollUnit,
                    CantonID = canton.GetValueOrDefault(),
                });
            }
            // Entries are sorted by InstitutionID rather than kept in source order; OrderBy is
            // stable, so equal references keep their relative order.
            return res.OrderBy(x => x.InstitutionID).ToList();
        }

        private static List<sal_versicherungen> Filter(List<sal_versicherungen> source, List<LohncodePerson> lcps)
        {
            // Insurance kinds are compared by their integer values, because VersTyp is stored as a
            // nullable int.
            var lcpValues = lcps.ConvertAll(x => (int)x);
            // Records without a VersTyp never match; the result is a new list, so callers can
            // change it without touching the source.
            return source.Where(x => x.VersTyp.HasValue && lcpValues.Contains(x.VersTyp.Value)).ToList();
        }

        public static CivilStatus ConvertCivilStatus(int? civilStatusKey)
        {
            if (civilStatusKey != null)
            {
                // The stored keys are not in Swissdec order: 3 is widowed, 4 divorced, 5 dissolved
                // partnership, and 10 and 11 separated and unmarried. Keys 8 and 9, any other
                // value, and null all give NotSpecified.
                switch (civilStatusKey.GetValueOrDefault())
                {
                    case 1:
                        return CivilStatus.Married;
                    case 2:
                        return CivilStatus.RegisteredPartnership;
                    case 5:
                        return CivilStatus.DissolvedPartnership;
                    case 4:
                        return CivilStatus.Divorced;
                    case 3:
                        return CivilStatus.Widowed;
                    case 10:
                        return CivilStatus.Separated;
                    case 11:
                        return CivilStatus.Unmarried;
                    case 6:
                        return CivilStatus.DissolvedPartnershipBySurvivingPartner;
                    case 7:
                        return CivilStatus.DissolvedPartnershipByJudgement;
                }
            }
            return CivilStatus.NotSpecified;
        }

        public static Sex? ConvertGender(sal_mitarbeiter mitarbeiter)
        {
            // The employee itself must not be null, since FK_Anrede is read without a null check;
            // a missing salutation or gender becomes "M" before delegating.
            string sex = mitarbeiter.FK_Anrede?.geschlecht?.SecureTrim();
            if (string.IsNullOrEmpty(sex))
            {
                sex = "M";
            }
            return ConvertGender(sex);
        }

        public static Sex? ConvertGender(string? sex)
        {
            // Null, empty and "M" all count as male, so only "F" gives female and any other code
            // gives null.
            if (string.IsNullOrEmpty(sex) || sex.SecureTrim() == "M")
            {
                return Sex.Male;
            }
            else if (sex.SecureTrim() == "F")
            {
                return Sex.Female;
            }
            return default;
        }
        public static LanguageCode ConvertLanguage(string code)
        {
            // Codes are matched exactly and case-sensitively, so "DE", "de-CH" or null all fall
            // back to English at the end.
            if (code == "de")
            {
                return LanguageCode.GERMAN;
            }
            if (code == "fr")
            {
                return LanguageCode.FRENCH;
            }
            if (code == "en")
            {
                return LanguageCode.ENGLISH;
            }
            if (code == "it")
            {
                return LanguageCode.ITALIAN;
            }
            return LanguageCode.ENGLISH;
        }

        public static LanguageCode ConvertLanguage(Language language)
        {
            // Any language without a case falls back to English, matching the string overload.
            switch (language)
            {
                case Language.Deutsch:
                    return LanguageCode.GERMAN;
                case Language.Franzoesisch:
                    return LanguageCode.FRENCH;
                case Language.Italienisch:
                    return LanguageCode.ITALIAN;
                case Language.Englisch:
                    return LanguageCode.ENGLISH;
                default:
                    return LanguageCode.ENGLISH;
            }
        }

        /// <summary>
        /// Keys are the upper-case two-letter canton abbreviations looked up with the default
        /// case-sensitive comparer, so "zh" is not found. There is no entry for abroad here; that
        /// is only in the CantonAndEX table.
        /// </summary>
        private static readonly Dictionary<string, CantonAddress> _cantonMappings = new Dictionary<string, CantonAddress>
        {
            {"AG", CantonAddress.W_AG},{"AI", CantonAddress.W_AI},{"AR", CantonAddress.W_AR},{"BE", CantonAddress.W_BE},
            {"BL", CantonAddress.W_BL},{"BS", CantonAddress.W_BS},{"FR", CantonAddress.W_FR},{"GE", CantonAddress.W_GE},
            {"GL", CantonAddress.W_GL},{"GR", CantonAddress.W_GR},{"JU", CantonAddress.W_JU},{"LU", CantonAddress.W_LU},
            {"NE", CantonAddress.W_NE},{"NW", CantonAddress.W_NW},{"OW", CantonAddress.W_OW},{"SG", CantonAddress.W_SG},
            {"SH", CantonAddress.W_SH},{"SO", CantonAddress.W_SO},{"SZ", CantonAddress.W_SZ},{"TG", CantonAddress.W_TG},
            {"TI", CantonAddress.W_TI},{"UR", CantonAddress.W_UR},{"VD", CantonAddress.W_VD},{"VS", CantonAddress.W_VS},
            {"ZG", CantonAddress.W_ZG},{"ZH", CantonAddress.W_ZH}
        };


        public static CantonAddress? ConvertCanton(string kantonKuerzel)
        {
            // Empty or null gives null. The string is looked up without trimming, so callers with
            // padded input should trim first, as the sal_kantone overload does.
            if (string.IsNullOrEmpty(kantonKuerzel))
            {
                return default;
            }
            return _cantonMappings.TryGetValue(kantonKuerzel, out var result) ? result : default(CantonAddress?);
        }

        public static CantonAddress? ConvertCanton(sal_kantone? kanton)
        {
            // A null canton or a null abbreviation both end in the empty check of the string
            // overload and give null.
            return ConvertCanton(kanton?.Kanton_kurz.SecureTrim());
        }

        public static CantonAndEX? ConvertCantonAndEx(string kantonKuerzel)
        {
            // Here an empty abbreviation means abroad and gives EX, unlike ConvertCanton, which
            // gives null. The input is trimmed before lookup, and an unknown code gives null.
            if (string.IsNullOrEmpty(kantonKuerzel))
            {
                return CantonAndEX.EX;
            }
            return _cantonAndExMappings.TryGetValue(kantonKuerzel.SecureTrim(), out var result) ? result : default(CantonAndEX?);
        }

        /// <summary>
        /// Same cantons as the address table plus "EX"; GetCantonAndEx relies on every value
        /// appearing under exactly one key for its reverse lookup.
        /// </summary>
        private static readonly Dictionary<string, CantonAndEX> _cantonAndExMappings = new Dictionary<string, CantonAndEX>
        {
            {"AG", CantonAndEX.W_AG},{"AI", CantonAndEX.W_AI},{"AR", CantonAndEX.W_AR},{"BE", CantonAndEX.W_BE},
            {"BL", CantonAndEX.W_BL},{"BS", CantonAndEX.W_BS},{"FR", CantonAndEX.W_FR},{"GE", CantonAndEX.W_GE},
            {"GL", CantonAndEX.W_GL},{"GR", CantonAndEX.W_GR},{"JU", CantonAndEX.W_JU},{"LU", CantonAndEX.W_LU},
            {"NE", CantonAndEX.W_NE},{"NW", CantonAndEX.W_NW},{"OW", CantonAndEX.W_OW},{"SG", CantonAndEX.W_SG},
            {"SH", CantonAndEX.W_SH},{"SO", CantonAndEX.W_SO},{"SZ", CantonAndEX.W_SZ},{"TG", CantonAndEX.W_TG},
            {"TI", CantonAndEX.W_TI},{"UR", CantonAndEX.W_UR},{"VD", CantonAndEX.W_VD},{"VS", CantonAndEX.W_VS},
            {"ZG", CantonAndEX.W_ZG},{"ZH", CantonAndEX.W_ZH},{"EX", CantonAndEX.EX}
        };

        public static CantonAndEX? ConvertCantonAndEx(sal_kantone? kanton)
        {
            // A missing canton counts as abroad, while a canton object with Id 0 gives null
            // instead. So "no link" and "link to record 0" lead to different results.
            if (kanton == null)
            {
                return CantonAndEX.EX;
            }
            if (kanton.Id == 0)
            {
                return default;
            }
            return ConvertCantonAndEx(kanton.Kanton_kurz.SecureTrim());
        }

        public static string GetCantonAndEx(CantonAndEX? canton)
        {
            if (canton != null)
            {
                // Reverse lookup by linear scan. For example W_ZH gives "ZH" and EX gives "EX"; a
                // value not in the table would give the default pair, whose Key is null.
                return _cantonAndExMappings.FirstOrDefault(a => a.Value == canton.Value).Key;
            }
            // Null input gives an empty string rather than null.
            return string.Empty;
        }
    }
}
