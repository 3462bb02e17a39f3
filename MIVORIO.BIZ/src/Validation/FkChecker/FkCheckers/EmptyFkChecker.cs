/*
 * Accepts every key, null included, and returns a null message list instead of an empty one.
 */
using System.Collections.Generic;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class EmptyFkChecker : IFkChecker
    {
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            return (true, null);
        }
    }
}
