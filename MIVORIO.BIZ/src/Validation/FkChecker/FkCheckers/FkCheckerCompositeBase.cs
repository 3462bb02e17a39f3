/*
 * Base for checkers made of sub-checkers that derived constructors add via Register; CheckFk runs
 * them all in registration order.
 */
using System.Collections.Generic;
using Commons.Exceptions;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal abstract class FkCheckerCompositeBase : IFkChecker
    {
        private readonly List<IFkChecker> _registry = new List<IFkChecker>();

        protected void Register(IFkChecker fkChecker)
        {
            if (_registry.Contains(fkChecker))
            {
                throw new ManagedException(string.Format("FkChecker {0} already added",
                    fkChecker.GetType()));
            }
            _registry.Add(fkChecker);
        }

        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            // A null key passes without consulting any sub-checker and, unlike the leaf checkers,
            // yields a null list.
            if (!fk.HasValue) return (true, null);
            var errorMessages = new List<string>();
            var success = true;
            foreach (var fkChecker in _registry)
            {
                var (ok, messages) = fkChecker.CheckFk(fk.Value);
                // There is no short-circuit: every sub-checker runs, so results true, false, true
                // give false, with all their messages concatenated.
                success &= ok;
                errorMessages.AddRange(messages);
            }
            return (success, errorMessages);
        }
    }
}
