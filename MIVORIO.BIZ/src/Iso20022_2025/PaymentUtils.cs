/*
 * Classifies a payment from its stored type numbers. IsSepa tests for the SEPA account type, and
 * IsSalaer decides whether the payment counts as a salary payment.
 */
namespace MIVORIO.BIZ.Iso20022_2025
{
    using Commons;

    /// <summary>
    /// Declared abstract so it cannot be instantiated; its members are static.
    /// </summary>
    internal abstract class PaymentUtils
    {
        /// <summary>
        /// Returns true if type (dtatyp) is of SEPA
        /// </summary>
        /// <param name="zahlungsTyp"></param>
        /// <returns></returns>
        public static bool IsSepa(int? zahlungsTyp)
        {
            return (zahlungsTyp != null && zahlungsTyp.Equals((int)KontoArt.SEPA));
        }

        /// <summary>
        /// Returns true if the payment corresponds to a salary Payment
        /// </summary>
        /// <param name="auszahlungArt"></param>
        /// <param name="zahlungsTyp"></param>
        /// <returns></returns>
        public static bool IsSalaer(int? auszahlungArt, int? zahlungsTyp)
        {
            // GetValueOrDefault turns a null zahlungsTyp into 0 before the comparison. An ESR type
            // always means not a salary payment.
            if ((int)KontoArt.ESR == zahlungsTyp.GetValueOrDefault())
            {
                return false;
            }

            switch (auszahlungArt)
            {
                case (int)AuszahlungsArt.DTA:
                    // The global option is read on every call, so a changed setting affects the
                    // next call.
                    return Optionen.Data().dtasalaerzahlung == (int)DtaArt.SAL;
                case (int)AuszahlungsArt.CONSOLIDATED:
                    return true;
                default:
                    return false;
            }
        }
    }
}
