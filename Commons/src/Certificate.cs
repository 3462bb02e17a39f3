/*
 * Numbers the certificate kinds from 1 to 15, each with a Certificate_ resource key that matches
 * its own name. Cross_border_commuter_permit is a second name for G, value 3, and carries G's key,
 * so 3 has two names and ToString may return either.
 */
namespace Commons
{
    public enum Certificate
    {
        /// <summary>
        /// B starts at 1, so default(Certificate), which is 0, matches no kind.
        /// </summary>
        [LocalizedDescription("Certificate_B", typeof(Properties.Resources))]
        B = 1,

        [LocalizedDescription("Certificate_C", typeof(Properties.Resources))]
        C = 2,

        [LocalizedDescription("Certificate_G", typeof(Properties.Resources))]
        G = 3,

        [LocalizedDescription("Certificate_GD", typeof(Properties.Resources))]
        GD = 4,

        [LocalizedDescription("Certificate_GF", typeof(Properties.Resources))]
        GF = 5,

        [LocalizedDescription("Certificate_GI", typeof(Properties.Resources))]
        GI = 6,

        [LocalizedDescription("Certificate_GA", typeof(Properties.Resources))]
        GA = 7,

        [LocalizedDescription("Certificate_L", typeof(Properties.Resources))]
        L = 8,

        [LocalizedDescription("Certificate_N", typeof(Properties.Resources))]
        N = 9,

        [LocalizedDescription("Certificate_S", typeof(Properties.Resources))]
        S = 10,

        /// <summary>
        /// From OthersNotSwiss, 11, onward the names are spelled out rather than letters, and the
        /// values stay contiguous up to 15.
        /// </summary>
        [LocalizedDescription("Certificate_OthersNotSwiss", typeof(Properties.Resources))]
        OthersNotSwiss = 11,

        [LocalizedDescription("Certificate_NotificationProcedureForShorttermWork90Days", typeof(Properties.Resources))]
        NotificationProcedureForShorttermWork90Days = 12,

        [LocalizedDescription("Certificate_NotificationProcedureForShorttermWork120Days", typeof(Properties.Resources))]
        NotificationProcedureForShorttermWork120Days = 13,

        [LocalizedDescription("Certificate_ProvisionallyAdmittedForeignersF", typeof(Properties.Resources))]
        ProvisionallyAdmittedForeignersF = 14,

        [LocalizedDescription("Certificate_ResidentForeignNationalWithGainfulEmploymentCi", typeof(Properties.Resources))]
        ResidentForeignNationalWithGainfulEmploymentCi = 15,
        // the cross-border commuter permit (G), as the tax-at-source code proposer reads it
        [LocalizedDescription("Certificate_G", typeof(Properties.Resources))]
        Cross_border_commuter_permit = G,
    }
}
