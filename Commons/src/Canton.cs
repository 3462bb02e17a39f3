/*
 * Numbers the 26 two-letter canton codes from 1 to 26 in alphabetical order of the letters, so AG
 * is 1 and ZH is 26. Each member carries a Canton_ resource key with the same letters. There are
 * no aliases, so every value has exactly one name, and Enum.ToString returns those letters.
 */
namespace Commons
{
    /// <summary>
    /// the swiss canton
    /// </summary>
    public enum Canton
    {
        /// <summary>
        /// Numbering starts at 1, so 0, the default of an unset Canton, names no canton.
        /// </summary>
        [LocalizedDescription("Canton_AG", typeof(Properties.Resources))]
        AG = 1,

        [LocalizedDescription("Canton_AI", typeof(Properties.Resources))]
        AI = 2,

        [LocalizedDescription("Canton_AR", typeof(Properties.Resources))]
        AR = 3,

        [LocalizedDescription("Canton_BE", typeof(Properties.Resources))]
        BE = 4,

        [LocalizedDescription("Canton_BL", typeof(Properties.Resources))]
        BL = 5,

        [LocalizedDescription("Canton_BS", typeof(Properties.Resources))]
        BS = 6,

        /// <summary>
        /// FR is 7 here, but Language.FR is 2, so converting between the two types through int
        /// picks another member: (Canton)(int)Language.FR is AI.
        /// </summary>
        [LocalizedDescription("Canton_FR", typeof(Properties.Resources))]
        FR = 7,

        [LocalizedDescription("Canton_GE", typeof(Properties.Resources))]
        GE = 8,

        [LocalizedDescription("Canton_GL", typeof(Properties.Resources))]
        GL = 9,

        [LocalizedDescription("Canton_GR", typeof(Properties.Resources))]
        GR = 10,

        [LocalizedDescription("Canton_JU", typeof(Properties.Resources))]
        JU = 11,

        [LocalizedDescription("Canton_LU", typeof(Properties.Resources))]
        LU = 12,

        [LocalizedDescription("Canton_NE", typeof(Properties.Resources))]
        NE = 13,

        [LocalizedDescription("Canton_NW", typeof(Properties.Resources))]
        NW = 14,

        [LocalizedDescription("Canton_OW", typeof(Properties.Resources))]
        OW = 15,

        [LocalizedDescription("Canton_SG", typeof(Properties.Resources))]
        SG = 16,

        [LocalizedDescription("Canton_SH", typeof(Properties.Resources))]
        SH = 17,

        [LocalizedDescription("Canton_SO", typeof(Properties.Resources))]
        SO = 18,

        [LocalizedDescription("Canton_SZ", typeof(Properties.Resources))]
        SZ = 19,

        [LocalizedDescription("Canton_TG", typeof(Properties.Resources))]
        TG = 20,

        [LocalizedDescription("Canton_TI", typeof(Properties.Resources))]
        TI = 21,

        [LocalizedDescription("Canton_UR", typeof(Properties.Resources))]
        UR = 22,

        [LocalizedDescription("Canton_VD", typeof(Properties.Resources))]
        VD = 23,

        [LocalizedDescription("Canton_VS", typeof(Properties.Resources))]
        VS = 24,

        [LocalizedDescription("Canton_ZG", typeof(Properties.Resources))]
        ZG = 25,

        /// <summary>
        /// ZH closes the list at 26, and Enum.IsDefined is false for any int outside 1 to 26.
        /// </summary>
        [LocalizedDescription("Canton_ZH", typeof(Properties.Resources))]
        ZH = 26
    }
}
