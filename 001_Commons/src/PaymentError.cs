namespace Commons
{
    /// <summary>
    /// The values up to 16384 are single bits, so several of them can be combined into one error
    /// mask.
    /// </summary>
    public enum PaymentError
    {
        /// <summary>
        /// 16384 is the highest flag bit.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_FIRMAKONTOFEHLT", typeof(Properties.Resources))]
        ERROR_FIRMAKONTOFEHLT = 16384,

        [LocalizedDescription("PaymentError_ERROR_AUSBETRAGZUGROSS", typeof(Properties.Resources))]
        ERROR_AUSBETRAGZUGROSS = 8192,

        [LocalizedDescription("PaymentError_ERROR_ISOCODE_CURRENCY", typeof(Properties.Resources))]
        ERROR_ISOCODE_CURRENCY = 4096,

        [LocalizedDescription("PaymentError_ERROR_ISOCODE_COUNTRY", typeof(Properties.Resources))]
        ERROR_ISOCODE_COUNTRY = 2048,

        [LocalizedDescription("PaymentError_ERROR_LOHNCODE_70000", typeof(Properties.Resources))]
        ERROR_LOHNCODE_70000 = 1024,

        [LocalizedDescription("PaymentError_ERROR_EMPLOYEE_MISMATCH", typeof(Properties.Resources))]
        ERROR_EMPLOYEE_MISMATCH = 512,

        [LocalizedDescription("PaymentError_ERROR_NETTONULL", typeof(Properties.Resources))]
        ERROR_NETTONULL = 256,

        [LocalizedDescription("PaymentError_ERROR_FAKONTOFEHLT", typeof(Properties.Resources))]
        ERROR_FAKONTOFEHLT = 128,

        [LocalizedDescription("PaymentError_ERROR_MAKONTOFEHLT", typeof(Properties.Resources))]
        ERROR_MAKONTOFEHLT = 64,

        [LocalizedDescription("PaymentError_ERROR_MACLEARINGFEHLT", typeof(Properties.Resources))]
        ERROR_MACLEARINGFEHLT = 32,

        [LocalizedDescription("PaymentError_ERROR_BEGNAMEFEHLT", typeof(Properties.Resources))]
        ERROR_BEGNAMEFEHLT = 16,

        [LocalizedDescription("PaymentError_ERROR_BEGPLZFEHLT", typeof(Properties.Resources))]
        ERROR_BEGPLZFEHLT = 8,

        [LocalizedDescription("PaymentError_ERROR_AUSBETRAGNULL", typeof(Properties.Resources))]
        ERROR_AUSBETRAGNULL = 4,

        [LocalizedDescription("PaymentError_ERROR_NETTOKLEINERAUSBETRAG", typeof(Properties.Resources))]
        ERROR_NETTOKLEINERAUSBETRAG = 2,

        /// <summary>
        /// 1 is the lowest flag bit.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_JAHRFIXIERT", typeof(Properties.Resources))]
        ERROR_JAHRFIXIERT = 1,


        /// <summary>
        /// The values from here on are not powers of two. Treat them as single codes, not as flags
        /// to combine.
        /// </summary>
        [LocalizedDescription("PaymentError_ERROR_BIC_FIRMA_EMPTY", typeof(Properties.Resources))]
        ERROR_BIC_FIRMA_EMPTY = 10000,

        [LocalizedDescription("PaymentError_ERROR_BIC_MIT_EMPTY", typeof(Properties.Resources))]
        ERROR_BIC_MIT_EMPTY = 100001,

        [LocalizedDescription("PaymentError_ERROR_UNKNOWN", typeof(Properties.Resources))]
        ERROR_UNKNOWN = 100002,

        [LocalizedDescription("PaymentError_ERROR_BEGSTRASSEFEHLT", typeof(Properties.Resources))]
        ERROR_BEGSTRASSEFEHLT = 100003,

        [LocalizedDescription("PaymentError_ERROR_KTO_NOT_IBAN", typeof(Properties.Resources))]
        ERROR_KTO_NOT_IBAN = 100005,

        [LocalizedDescription("PaymentError_ERROR_NO_AUSZAHLUNGSTYPE", typeof(Properties.Resources))]
        ERROR_NO_AUSZAHLUNGSTYPE = 100006,

        [LocalizedDescription("PaymentError_ERROR_KEIN_ORTSCHAFT_GEFUNDEN", typeof(Properties.Resources))]
        ERROR_KEIN_ORTSCHAFT_GEFUNDEN = 100007,

        [LocalizedDescription("PaymentError_ERROR_ORTSCHAFT_GELÖSCHT", typeof(Properties.Resources))]
        ERROR_ORTSCHAFT_GELÖSCHT = 100008,

        [LocalizedDescription("PaymentError_ERROR_MITSTRASSEFEHLT", typeof(Properties.Resources))]
        ERROR_MITSTRASSEFEHLT = 100009,

        [LocalizedDescription("PaymentError_ERROR_KEIN_FIRMA_ORTSCHAFT", typeof(Properties.Resources))]
        ERROR_KEIN_FIRMA_ORTSCHAFT = 100010,

        [LocalizedDescription("PaymentError_ERROR_KEIN_RESTBETRAG_KONTO", typeof(Properties.Resources))]
        ERROR_KEIN_RESTBETRAG_KONTO = 100011
    }
}
