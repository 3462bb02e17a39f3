namespace Commons
{
    /// <summary>
    /// the lohncode of a person
    /// </summary>
    public enum LohncodePerson
    {
        /// <summary>
        /// -1 means no code, so 0 is not a valid code either.
        /// </summary>
        [LocalizedDescription("LohncodePerson_LCP_Keine", typeof(Properties.Resources))]
        Keine = -1,

        /// <summary>
        /// Person wage codes are in the 5000 range. Numbers are not always in order of declaration,
        /// and 5012 and 5019 are not used.
        /// </summary>
        [LocalizedDescription("LohncodePerson_AHV", typeof(Properties.Resources))]
        AHV = 5001,

        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        NBU = 5002,

        [LocalizedDescription("LohncodePerson_BVG", typeof(Properties.Resources))]
        BVG = 5003,

        [LocalizedDescription("LohncodePerson_PK", typeof(Properties.Resources))]
        PK = 5004,

        /// <summary>
        /// The name ends in 1, but the resource key does not, to pair with KTG2.
        /// </summary>
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        KTG1 = 5005,

        [LocalizedDescription("LohncodePerson_KK", typeof(Properties.Resources))]
        KK = 5006,

        [LocalizedDescription("LohncodePerson_SA", typeof(Properties.Resources))]
        SA = 5007,

        [LocalizedDescription("LohncodePerson_MSV", typeof(Properties.Resources))]
        MSV = 5008,

        [LocalizedDescription("LohncodePerson_VORGABE", typeof(Properties.Resources))]
        VORGABE = 5009,

        [LocalizedDescription("LohncodePerson_QST", typeof(Properties.Resources))]
        QST = 5010,

        [LocalizedDescription("LohncodePerson_FAK", typeof(Properties.Resources))]
        FAK = 5011,

        [LocalizedDescription("LohncodePerson_SPRACHE", typeof(Properties.Resources))]
        SPRACHE = 5013,

        /// <summary>
        /// 5500 is reserved, so new codes in the 5000 range must avoid it.
        /// </summary>
        [LocalizedDescription("LohncodePerson_RESLC", typeof(Properties.Resources))]
        RESLC = 5500, //Reserviert für LC

        /// <summary>
        /// 5014 to 5018 follow after the reserved value in the source, but their numbers lie below
        /// it.
        /// </summary>
        [LocalizedDescription("LohncodePerson_UVGZ", typeof(Properties.Resources))]
        UVGZ1 = 5014,

        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        BVG2 = 5015,

        [LocalizedDescription("LohncodePerson_UVGZ2", typeof(Properties.Resources))]
        UVGZ2 = 5016,

        [LocalizedDescription("LohncodePerson_KTG2", typeof(Properties.Resources))]
        KTG2 = 5017,

        [LocalizedDescription("LohncodePerson_SUVA", typeof(Properties.Resources))]
        SUVA = 5018,

        [LocalizedDescription("LohncodePerson_FAKVERB", typeof(Properties.Resources))]
        FAKVERB = 5020,

        /// <summary>
        /// QSTSONDERFALL uses 5100, separate from the regular QST code 5010.
        /// </summary>
        [LocalizedDescription("LohncodePerson_QSTSONDERFALL", typeof(Properties.Resources))]
        QSTSONDERFALL = 5100,

        /// <summary>
        /// The 7000 range holds the status settings that are not insurance codes.
        /// </summary>
        [LocalizedDescription("LohncodePerson_LOHNSTATUS", typeof(Properties.Resources))]
        LOHNSTATUS = 7001,

        [LocalizedDescription("LohncodePerson_ANZAHLLOHNZAHLUNGEN", typeof(Properties.Resources))]
        ANZAHLLOHNZAHLUNGEN = 7002,

        /// <summary>
        /// The value's meaning: 0 means once during the year, 1 means monthly during the year, 2
        /// means yearly.
        /// </summary>
        [LocalizedDescription("LohncodePerson_ANSTELLUNGSSTATUS", typeof(Properties.Resources))]
        ANSTELLUNGSSTATUS = 7003,   // x = 0 unterjährig einmalig, 1 unterjährig monatlich, 2 jahresweise

        [LocalizedDescription("LohncodePerson_NETTOAUFRECHNUNG", typeof(Properties.Resources))]
        NETTOAUFRECHNUNG = 7004,

        // The members below are named by the insurance mappings (sal_LohncodeMAHistMapping.VersCtrl,
        // VersTyp) and the year coordination; the code gives no numbers for them, so they follow
        // on from the last number in the order the code first names them.
        HIT_GRUNDLOHN_NBU,
        HIT_GRUNDLOHN_ZQ,
        HIT_GRUNDLOHN_AHV,
        HIT_GRUNDLOHN_FAK,
        HIT_LOHNART_BASIS,
        HIT_LOHNART_KVG,
        HIT_LOHNART_KTG,
        HIT_LOHNART_UVG,
        HIT_LOHNART_UVG_ZQ,
        HIT_LOHNART_HILFSTABELLE,
        HIT_LOHNART_BVG,
        HIT_LOHNART_QST,
        Versicherung,
        BvgJahr,
        Nbu,
        AhvBedingung,
        AvgPruefung,
        Kollektiv,
        Fak,
        BvgPflicht,
        PgkOvk,
        KvgPflicht,
        Zzp,
        BvgBeginn,
        KvgBgTage,
        BginBgTage,
        KIGA,
        KTG_KVG,
        ALV,
        // UVG_NBU is the UVG mapping (VersCtrl NBU, 5002) that the run reads as UV_AG and checks for a code change.
        UVG_NBU = NBU,
        UVG_BU = 7035,
        // BVG_AG is another name of BVG (below); 7036 stays unused.
        BVG_AG_Sonderbeitrag = 7037,
        PK_AN,
        BVG_AN,
        BVG_AN_NOCHNET,
        PK_AN_NOCHNET,
        UVGZ_BU,
        UVGZ_NBU,
        BVG_KTG,
        UvgPlicht,
        BuvPlicht,
        ZKTGPlicht,
        KtgPlicht,
        EoPlicht,
        NbuvPlicht,
        VIP,
        // Other names of the codes above, as the insurance mappings (VersCtrl) are read: LoerCache
        // keeps one mapping per VERS_* code, and the payroll reads them as *_AG; _5001 names its
        // number; the BVG employee lists read LcVorsorge1/2; the BVG check compares VersCtrl with
        // BVG and WithholdingTax.
        [LocalizedDescription("LohncodePerson_AHV", typeof(Properties.Resources))]
        VERS_AHV = AHV,
        [LocalizedDescription("LohncodePerson_AHV", typeof(Properties.Resources))]
        _5001 = AHV,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        VERS_UVG = NBU,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        UV_AG = NBU,
        [LocalizedDescription("LohncodePerson_BVG", typeof(Properties.Resources))]
        VERS_BVG = BVG,
        [LocalizedDescription("LohncodePerson_BVG", typeof(Properties.Resources))]
        BVG_AG = BVG,
        [LocalizedDescription("LohncodePerson_BVG", typeof(Properties.Resources))]
        LcVorsorge1 = BVG,
        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        VERS_BVG2 = BVG2,
        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        BVG2_AG = BVG2,
        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        LcVorsorge2 = BVG2,
        [LocalizedDescription("LohncodePerson_PK", typeof(Properties.Resources))]
        VERS_PK = PK,
        // KTG is KTG1 (the mapping migrator writes the KTG1 mapping as KTG; the run pairs KTG with KTG2).
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        KTG = KTG1,
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        VERS_KTG1 = KTG1,
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        KTG_AG = KTG1,
        [LocalizedDescription("LohncodePerson_KTG2", typeof(Properties.Resources))]
        VERS_KTG2 = KTG2,
        [LocalizedDescription("LohncodePerson_KTG2", typeof(Properties.Resources))]
        KTG2_AG = KTG2,
        [LocalizedDescription("LohncodePerson_KK", typeof(Properties.Resources))]
        VERS_KK = KK,
        [LocalizedDescription("LohncodePerson_UVGZ", typeof(Properties.Resources))]
        VERS_UVGZ1 = UVGZ1,
        [LocalizedDescription("LohncodePerson_UVGZ", typeof(Properties.Resources))]
        UVGZ_AG = UVGZ1,
        [LocalizedDescription("LohncodePerson_UVGZ2", typeof(Properties.Resources))]
        VERS_UVGZ2 = UVGZ2,
        [LocalizedDescription("LohncodePerson_UVGZ2", typeof(Properties.Resources))]
        UVGZ2_AG = UVGZ2,
        [LocalizedDescription("LohncodePerson_QST", typeof(Properties.Resources))]
        WithholdingTax = QST,
        // the FAK association as the insurance and Swissdec code read it ("#FAKVERB")
        [LocalizedDescription("LohncodePerson_FAKVERB", typeof(Properties.Resources))]
        FAKVerband = FAKVERB,
        [LocalizedDescription("LohncodePerson_FAKVERB", typeof(Properties.Resources))]
        FAKVerbandAnzahlung = FAKVERB,
        // The code gives no number for the lump-sum UVG mapping (read like VERS_UVG); it follows VIP.
        VERS_UVG_LUMP_SUM = 7053,
        // Loer reads each insurance's contract number mapping as VersNr*; the staff report reads the
        // mapping codes as MA_*_ID / AHV_Lohncode and the status codes by their plain names; the
        // migration and the staff lists read UVG/UVG1 (NBU), UVGZ (UVGZ1) and BVG_2 (BVG2).
        [LocalizedDescription("LohncodePerson_AHV", typeof(Properties.Resources))]
        VersNrAHV = AHV,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        VersNrUVG = NBU,
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        VersNrKTG = KTG1,
        [LocalizedDescription("LohncodePerson_KTG2", typeof(Properties.Resources))]
        VersNrKTG2 = KTG2,
        [LocalizedDescription("LohncodePerson_UVGZ", typeof(Properties.Resources))]
        VersNrUZ = UVGZ1,
        [LocalizedDescription("LohncodePerson_UVGZ2", typeof(Properties.Resources))]
        VersNrUZ2 = UVGZ2,
        [LocalizedDescription("LohncodePerson_PK", typeof(Properties.Resources))]
        VersNrPK = PK,
        [LocalizedDescription("LohncodePerson_BVG", typeof(Properties.Resources))]
        VersNrBVG = BVG,
        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        VersNrBVG2 = BVG2,
        [LocalizedDescription("LohncodePerson_AHV", typeof(Properties.Resources))]
        AHV_Lohncode = AHV,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        MA_UVG_ID = NBU,
        [LocalizedDescription("LohncodePerson_BVG", typeof(Properties.Resources))]
        MA_BVG_ID = BVG,
        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        MA_BVG2_ID = BVG2,
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        MA_KTG_ID = KTG1,
        [LocalizedDescription("LohncodePerson_KTG2", typeof(Properties.Resources))]
        MA_KTG2_ID = KTG2,
        [LocalizedDescription("LohncodePerson_UVGZ", typeof(Properties.Resources))]
        MA_UVGZ_ID = UVGZ1,
        [LocalizedDescription("LohncodePerson_UVGZ2", typeof(Properties.Resources))]
        MA_UVGZ2_ID = UVGZ2,
        [LocalizedDescription("LohncodePerson_KK", typeof(Properties.Resources))]
        MA_KK_ID = KK,
        [LocalizedDescription("LohncodePerson_PK", typeof(Properties.Resources))]
        MA_PK_ID = PK,
        [LocalizedDescription("LohncodePerson_LOHNSTATUS", typeof(Properties.Resources))]
        Lohnstatus = LOHNSTATUS,
        [LocalizedDescription("LohncodePerson_ANZAHLLOHNZAHLUNGEN", typeof(Properties.Resources))]
        AnzLohnzahlungenProJahr = ANZAHLLOHNZAHLUNGEN,
        [LocalizedDescription("LohncodePerson_ANSTELLUNGSSTATUS", typeof(Properties.Resources))]
        Anstellungsstatus = ANSTELLUNGSSTATUS,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        UVG = NBU,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        UVG1 = NBU,
        [LocalizedDescription("LohncodePerson_UVGZ", typeof(Properties.Resources))]
        UVGZ = UVGZ1,
        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        BVG_2 = BVG2,
        // The payroll reads the pension (PK) mapping as VERSICHERUNGS_PK, and as Ervg for the dynamic PK table.
        [LocalizedDescription("LohncodePerson_PK", typeof(Properties.Resources))]
        VERSICHERUNGS_PK = PK,
        [LocalizedDescription("LohncodePerson_PK", typeof(Properties.Resources))]
        Ervg = PK,
        // The Swissdec export reads the insurance types (VersTyp) by their Swissdec names, two per group where
        // the group holds two: AHV; UVG (NBU, SUVA); UVGZ (UVGZ1, UVGZ2); KTG (KTG1, KTG2); BVG (BVG, BVG2);
        // FAK; QST.
        [LocalizedDescription("LohncodePerson_AHV", typeof(Properties.Resources))]
        AHV_AVS__IV_EO = AHV,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        UVG_Nichtbetriebsunfaelle = NBU,
        [LocalizedDescription("LohncodePerson_SUVA", typeof(Properties.Resources))]
        UVG_Nichtbetriebsunfälle_das_ganze_Unternehmen_abgeschlossen = SUVA,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        VUVB = NBU,
        [LocalizedDescription("LohncodePerson_SUVA", typeof(Properties.Resources))]
        ASTA = SUVA,
        [LocalizedDescription("LohncodePerson_UVGZ", typeof(Properties.Resources))]
        UVGZ_Zusatzversicherung_obligatorisch = UVGZ1,
        [LocalizedDescription("LohncodePerson_UVGZ2", typeof(Properties.Resources))]
        UVGZ_Zusatzversicherung = UVGZ2,
        [LocalizedDescription("LohncodePerson_UVGZ", typeof(Properties.Resources))]
        KTGRZusatzversicherung = UVGZ1,
        [LocalizedDescription("LohncodePerson_UVGZ2", typeof(Properties.Resources))]
        VUVBZusatzversicherung = UVGZ2,
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        KTG_Krankentaggeldversicherung = KTG1,
        [LocalizedDescription("LohncodePerson_KTG2", typeof(Properties.Resources))]
        KTG_Krankentaggeldversicherung_Kollektiv = KTG2,
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        KTGR = KTG1,
        [LocalizedDescription("LohncodePerson_KTG2", typeof(Properties.Resources))]
        ArbeitslosenKasse = KTG2,
        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        BVG_kollektiv = BVG2,
        [LocalizedDescription("LohncodePerson_BVG2", typeof(Properties.Resources))]
        PEBVG = BVG2,
        [LocalizedDescription("LohncodePerson_FAK", typeof(Properties.Resources))]
        FAK_Allgemeine_Familienzulangen = FAK,
        [LocalizedDescription("LohncodePerson_QST", typeof(Properties.Resources))]
        Quellensteuer = QST,
        // The code lists read the FAK funds as TextVerkauft, the languages as SortierungParam5; the staff report
        // reads the QST and status code lists as *Konf; the mutation lists read the employer KTG and UVG
        // mappings (VersCtrl) as KTG_AG and UV_AG do.
        [LocalizedDescription("LohncodePerson_FAK", typeof(Properties.Resources))]
        TextVerkauft = FAK,
        [LocalizedDescription("LohncodePerson_SPRACHE", typeof(Properties.Resources))]
        SortierungParam5 = SPRACHE,
        [LocalizedDescription("LohncodePerson_QST", typeof(Properties.Resources))]
        QSTBetragKonf = QST,
        [LocalizedDescription("LohncodePerson_LOHNSTATUS", typeof(Properties.Resources))]
        LohnstatusKonf = LOHNSTATUS,
        [LocalizedDescription("LohncodePerson_ANZAHLLOHNZAHLUNGEN", typeof(Properties.Resources))]
        LohwznahlModelKonf = ANZAHLLOHNZAHLUNGEN,
        [LocalizedDescription("LohncodePerson_ANSTELLUNGSSTATUS", typeof(Properties.Resources))]
        AnstellungsstatusKonf = ANSTELLUNGSSTATUS,
        [LocalizedDescription("LohncodePerson_KTG", typeof(Properties.Resources))]
        KTGArbeitgeberbeitrag = KTG1,
        [LocalizedDescription("LohncodePerson_NBU", typeof(Properties.Resources))]
        UVGArbeitgeberbeitrag = NBU,
        // The code gives no numbers for these and they name no code above; they follow 7053 in the order the
        // code first names them (mutation lists, code lists, insurance use check).
        KTGArbeitnehmerbeitrag = 7054,
        UVGArbeitnehmerbeitrag,
        FussStunden,
        FussLohnVerrechnung,
        FAK_BasisVers,
        FAK_KrankenVers,
        FAK_UnfallVers,
        FAK_BidgWohnruhm,
        GAV_Familienzulage,
        NatVers_AHV_IVBeiArbehmer,
        U3_Kinderzulage,
        U4_MuterschZulage,
        Estag_PfLohnfortza,
        LV_FZulPfliv,
        jUVG_Versicherung,
        EO_Verdienstausfall,
        Versicherung_MitSpezKurzarbe,
        NatVers_IVZuschlAHV,

    }
}
