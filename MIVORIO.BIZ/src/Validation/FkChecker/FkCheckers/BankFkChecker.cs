/*
 * Checks a Bank key with BankFirmaKontoFkChecker and BankMitarbeiterAuszahlungFkChecker; the key
 * passes only if both pass, and their messages are combined.
 */
using MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Bank;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class BankFkChecker : FkCheckerCompositeBase
    {
        internal BankFkChecker()
        {
            Register(new BankFirmaKontoFkChecker());
            Register(new BankMitarbeiterAuszahlungFkChecker());
        }
    }
}
