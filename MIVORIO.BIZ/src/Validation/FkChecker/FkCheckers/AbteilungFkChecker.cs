/*
 * Checks an Abteilung key with FirmaAbteilungFkChecker and StelleAbteilungFkChecker; the composite
 * base runs both and passes the key only if both pass.
 */
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Abteilung;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class AbteilungFkChecker : FkCheckerCompositeBase
    {
        internal AbteilungFkChecker()
        {
            Register(new FirmaAbteilungFkChecker());
            Register(new StelleAbteilungFkChecker());
        }
    }
}
