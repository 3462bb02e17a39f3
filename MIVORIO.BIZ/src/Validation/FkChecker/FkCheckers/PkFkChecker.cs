/*
 * Checks a Pk key with its single sub-checker, PkDynPkChecker, through the composite base.
 */
using Commons.Exceptions;
using MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Pk;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class PkFkChecker : FkCheckerCompositeBase
    {
        
        internal PkFkChecker()
        {
            Register(new PkDynPkChecker());
        }
    }
}
