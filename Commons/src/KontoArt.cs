namespace Commons
{
    /// <summary>
    /// the type of the bank account of a <see cref="Bank"/>
    /// </summary>
    public enum KontoArt
    {
        // constants are stored in db (do NOT CHANGE)
        [LocalizedDescription("KontoArt_Bar", typeof(Properties.Resources))]
        Bar = 1,

        /// <summary>
        /// The values start at 1, so 0 is not a stored account type.
        /// </summary>
        [LocalizedDescription("KontoArt_Bank", typeof(Properties.Resources))]
        Bank = 2,

        [LocalizedDescription("KontoArt_Post", typeof(Properties.Resources))]
        Post = 3,

        [LocalizedDescription("KontoArt_Check", typeof(Properties.Resources))]
        Check = 4,

        /// <summary>
        /// Added last as 5. New types must take numbers above 5, since existing values are stored.
        /// </summary>
        [LocalizedDescription("KontoArt_Iso20022", typeof(Properties.Resources))]
        Iso20022 = 5,

        /// <summary>
        /// The names the company account code (FirmaKonto) uses: three for the types above, and
        /// two types of its own that the code gives no number for, numbered on from 5 in code order.
        /// </summary>
        [LocalizedDescription("KontoArt_Bar", typeof(Properties.Resources))]
        BarAuszahlung = Bar,
        [LocalizedDescription("KontoArt_Post", typeof(Properties.Resources))]
        Postcheck = Post,
        [LocalizedDescription("KontoArt_Bank", typeof(Properties.Resources))]
        Bankkonto = Bank,
        KundenKonto = 6,
        Unbezahlt = 7,

        // the names the company and employee account import (WLFirma, WLPersonal) uses
        [LocalizedDescription("KontoArt_Bank", typeof(Properties.Resources))]
        BANK = Bank,
        [LocalizedDescription("KontoArt_Post", typeof(Properties.Resources))]
        POST = Post,
        // the ISO 20022 payment types; the code gives no numbers, so they follow 7 in code order
        SEPA = 8,
        ESR = 9,
        // the names the payment service and the employee import use: cash payout and postal account
        [LocalizedDescription("KontoArt_Bar", typeof(Properties.Resources))]
        BAR = Bar,
        [LocalizedDescription("KontoArt_Bar", typeof(Properties.Resources))]
        CASH = Bar,
        [LocalizedDescription("KontoArt_Bar", typeof(Properties.Resources))]
        Cash = Bar,
        [LocalizedDescription("KontoArt_Post", typeof(Properties.Resources))]
        BPOST = Post,
        [LocalizedDescription("KontoArt_Post", typeof(Properties.Resources))]
        POSTACCOUNT = Post,
        // the AZV company payout type; the code gives no number, so it follows 9
        AZV = 10,
        // the ISO 20022 payment run's company payout types; the code gives no numbers, so they follow 10
        // in the order its files name them
        LohnlaufEbanking = 11,
        FirmaKonto = 12,
        Salaer = 13,
        Kostenbelastung = 14
    }
}
