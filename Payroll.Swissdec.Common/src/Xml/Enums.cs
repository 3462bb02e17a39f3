/*
 * The code lists of the salary declaration. Each member is written as its name or the value its XmlEnum
 * gives. Members marked XmlIgnore are not written: other names that the callers use for a listed value, and
 * Sex.M1, which the salary rows carry for a gender that the builders could not read.
 */
using System.Xml.Serialization;

namespace Obbenix.Payroll.Swissdec
{
    /// <summary>
    /// Each member is written as the two-letter code in its XmlEnum, not its W_ name, so W_ZH
    /// appears as "ZH". Member 0 is W_AG, so a non-nullable field of this type that is left unset
    /// is written as "AG".
    /// </summary>
    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum CantonAddress
    {
        [XmlEnum("AG")]
        W_AG,
        [XmlEnum("AI")]
        W_AI,
        [XmlEnum("AR")]
        W_AR,
        [XmlEnum("BE")]
        W_BE,
        [XmlEnum("BL")]
        W_BL,
        [XmlEnum("BS")]
        W_BS,
        [XmlEnum("FR")]
        W_FR,
        [XmlEnum("GE")]
        W_GE,
        [XmlEnum("GL")]
        W_GL,
        [XmlEnum("GR")]
        W_GR,
        [XmlEnum("JU")]
        W_JU,
        [XmlEnum("LU")]
        W_LU,
        [XmlEnum("NE")]
        W_NE,
        [XmlEnum("NW")]
        W_NW,
        [XmlEnum("OW")]
        W_OW,
        [XmlEnum("SG")]
        W_SG,
        [XmlEnum("SH")]
        W_SH,
        [XmlEnum("SO")]
        W_SO,
        [XmlEnum("SZ")]
        W_SZ,
        [XmlEnum("TG")]
        W_TG,
        [XmlEnum("TI")]
        W_TI,
        [XmlEnum("UR")]
        W_UR,
        [XmlEnum("VD")]
        W_VD,
        [XmlEnum("VS")]
        W_VS,
        [XmlEnum("ZG")]
        W_ZG,
        [XmlEnum("ZH")]
        W_ZH,
    }

    /// <summary>
    /// Holds the same canton codes as CantonAddress, with EX added in front. Because EX is member
    /// 0, default(CantonAndEX) is EX and every W_ member is one higher than its CantonAddress
    /// counterpart, so a cast by number gives the wrong canton: (CantonAndEX)CantonAddress.W_AG is
    /// EX.
    /// </summary>
    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum CantonAndEX
    {
        /// <summary>
        /// EX has no XmlEnum, so its member name "EX" is written.
        /// </summary>
        EX,
        [XmlEnum("AG")]
        W_AG,
        [XmlEnum("AI")]
        W_AI,
        [XmlEnum("AR")]
        W_AR,
        [XmlEnum("BE")]
        W_BE,
        [XmlEnum("BL")]
        W_BL,
        [XmlEnum("BS")]
        W_BS,
        [XmlEnum("FR")]
        W_FR,
        [XmlEnum("GE")]
        W_GE,
        [XmlEnum("GL")]
        W_GL,
        [XmlEnum("GR")]
        W_GR,
        [XmlEnum("JU")]
        W_JU,
        [XmlEnum("LU")]
        W_LU,
        [XmlEnum("NE")]
        W_NE,
        [XmlEnum("NW")]
        W_NW,
        [XmlEnum("OW")]
        W_OW,
        [XmlEnum("SG")]
        W_SG,
        [XmlEnum("SH")]
        W_SH,
        [XmlEnum("SO")]
        W_SO,
        [XmlEnum("SZ")]
        W_SZ,
        [XmlEnum("TG")]
        W_TG,
        [XmlEnum("TI")]
        W_TI,
        [XmlEnum("UR")]
        W_UR,
        [XmlEnum("VD")]
        W_VD,
        [XmlEnum("VS")]
        W_VS,
        [XmlEnum("ZG")]
        W_ZG,
        [XmlEnum("ZH")]
        W_ZH,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum CategoryPredefined
    {
        Single,
        Married,
        OneParent,
    }

    /// <summary>
    /// Members without XmlEnum, as here and in the enums below, are written by their exact member
    /// name. NotSpecified is member 0 and so is the default.
    /// </summary>
    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum CivilStatus
    {
        NotSpecified,
        Single,
        Married,
        Widowed,
        Divorced,
        Separated,
        Unmarried,
        RegisteredPartnership,
        DissolvedPartnership,
        DissolvedPartnershipBySurvivingPartner,
        DissolvedPartnershipByJudgement,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum Concubinage
    {
        Standard,
        RentnerKonkubinateAndEx,
        UnselbstaendigeKonkubinatePartnereinkommenWenigerAls,
    }

    /// <summary>
    /// Used by DeclarationCategoryDetailEntry.Reason, which is nullable and written only when set.
    /// DeclarationCategoryDetailMutation uses the mutation list the same way.
    /// </summary>
    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum DeclarationCategoryReasonEntry
    {
        EintrittVonAussen,
        Einwandsrecht,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum DeclarationCategoryReasonMutation
    {
        Zivilstandsaenderung,
        AndereKinderzahl,
        Berufswechsel,
        UebergangFamilienstufeIIInOffiziellitaet,
        UebergangFamilienstufeIVInOffiziellitaet,
        UebergangFamilienstufenIIInOffiziellitaet,
        UebergangFamilienstufenIIInOffiziellitaete,
        UebergangFamilienstufenIVInOffiziellitaet,
        AenderungWeitereGrundeGemassSystem,
    }

    /// <summary>
    /// Austritt is member 0, so DeclarationCategoryDetailWithdrawal.Reason, which is not nullable,
    /// is written as Austritt when unset.
    /// </summary>
    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum DeclarationCategoryReasonWithdrawal
    {
        Austritt,
        Nachfrist,
        BeendigungVorEmpfangsaison,
        Einwandsrecht,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum Denomination
    {
        Protestant,
        RomanCatholic,
        ChristCatholic,
        NotChristian,
        Affiliates,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum Education
    {
        University,
        Polytechnic,
        HigherVocationalTraining,
        PreparatorySchool,
        Maturity,
        Apprenticeship,
        AsBetween5And10YearsOldUnknownDegree,
        Other,
        Other2,
        Other3,
        NotSpecified,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum Employment
    {
        Yes,
        No,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum EmploymentContract
    {
        Basis,
        FixedTermation,
        Apprenticeship,
        Project,
        HelpingInFamily,
        NonEconomic,
        Career,
        SeasoningWork,
        Freelance,
    }

    /// <summary>
    /// Written as the two-letter codes in XmlEnum. GERMAN is member 0, so any unset LanguageCode
    /// property is written as "de".
    /// </summary>
    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum LanguageCode
    {
        [XmlEnum("de")]
        GERMAN,
        [XmlEnum("fr")]
        FRENCH,
        [XmlEnum("it")]
        ITALIAN,
        [XmlEnum("en")]
        ENGLISH,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum OtherActivities
    {
        GeringeAndereExerzizeinkommen,
        AndereExerzizeinkommen,
        GrosseAndereExerzizeinkommen,
    }

    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum Position
    {
        Management,
        KaderIntermediate,
        KaderBase,
        Employee,
        Other,
    }

    /// <summary>
    /// M is 0 and F is 1; M1 takes the next value, 2.
    /// </summary>
    [XmlType(Namespace = Xml.SalaryDeclarationNamespaces.Declaration)]
    public enum Sex
    {
        M,
        F,
        /// <summary>
        /// M1 carries XmlIgnore, so the serializer's mapping of Sex has no text for it. Unlike Male
        /// and Female it has its own value, 2, and so does not fall back to M or F.
        /// </summary>
        [XmlIgnore]
        M1,
        /// <summary>
        /// Male and Female are aliases with the same values as M (0) and F (1). An enum value keeps
        /// no record of which name set it, so Sex.Male is written as "M" and Sex.Female as "F".
        /// </summary>
        [XmlIgnore]
        Male = M,
        [XmlIgnore]
        Female = F,
    }
}
