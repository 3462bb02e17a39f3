/*
 * Groups the checks for Ortschaften keys: the constructor passes eight sub-checkers to Register,
 * inherited from FkCheckerCompositeBase.
 */
using MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Ortschaften;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class OrtschaftenFkChecker : FkCheckerCompositeBase
    {
        /// <summary>
        /// Each OrtschaftenFkChecker creates its own instances of all eight sub-checkers.
        /// </summary>
        internal OrtschaftenFkChecker()
        {
            Register(new BurOrtschaftenFkChecker());
            Register(new FirmaOrtschaftenFkChecker());
            Register(new MitarbeiterOrtschaftenFkChecker());
            Register(new AdressenOrtschaftenFkChecker());
            Register(new AuszahlungOrtschaftenFkChecker());
            Register(new QstHistOrtschaftenFkChecker());
            Register(new QstMutationenOrtschaftenFkChecker());
            Register(new VersOrtschaftenFkChecker());
        }
    }
}
