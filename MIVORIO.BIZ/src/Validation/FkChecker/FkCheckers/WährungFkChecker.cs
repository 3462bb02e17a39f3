/*
 * Gathers the three Währung checks: Fibu accounts, Firma accounts and the options' Leitwährung.
 */
using MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Währung;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class WährungFkChecker : FkCheckerCompositeBase
    {
        internal WährungFkChecker()
        {
            Register(new MwStFibukontoFkChecker());
            Register(new WährungFirmakontoFkChecker());
            Register(new OptionenWährungFkChecker());
        }
    }
}
