/*
 * Maps each FkType to the IFkChecker that reports whether a key of that type is still referenced,
 * and hands those checkers to callers. The constructor builds the whole map once through Register.
 * Register throws ManagedException if a type is registered twice, so each type has at most one
 * checker. GetValidator never returns null: a type with no entry gets a new EmptyFkChecker.
 */
using System.Collections.Generic;
using Commons.Exceptions;
using MIVORIO.BIZ.Validation.FkChecker.FkCheckers;

namespace MIVORIO.BIZ.Validation.FkChecker
{
    public class FkCheckerProvider
    {
        /// <summary>
        /// Filled only in the constructor and read only by GetValidator, so each checker instance
        /// is shared by every lookup on this provider.
        /// </summary>
        private readonly Dictionary<FkType, IFkChecker> _registry;

        public FkCheckerProvider()
        {
            _registry = new Dictionary<FkType, IFkChecker>();
            Register(new OrtschaftenFkChecker(), FkType.Ortschaften);
            Register(new AbteilungFkChecker(), FkType.Abteilungen);
            Register(new AusbildungFkChecker(), FkType.Ausbildungen);
            Register(new FFunktionFkChecker(), FkType.FFunktionen);
            Register(new FunktionFkChecker(), FkType.Funktionen);
            Register(new TitelFkChecker(), FkType.Titel);
            Register(new VerwandschaftsgradFkChecker(), FkType.Verwandschaftsgrad);
            Register(new NationalitätFkChecker(), FkType.Nationalitäten);
            Register(new OrgCodesFkChecker(), FkType.OrgCodes);
            Register(new StellebezeichnungFkChecker(), FkType.StelleBezeichnungen);
            Register(new AustrittsgrundFkChecker(), FkType.Austrittsgründe);
            Register(new SperrgrundFkChecker(), FkType.Sperrgründe);
            Register(new WährungFkChecker(), FkType.Währungen);
            Register(new MwStFkChecker(), FkType.MwSt);
            Register(new BankFkChecker(), FkType.Bank);
            Register(new PkFkChecker(), FkType.Pk);
            Register(new SpracheFkChecker(), FkType.Sprache);
        }

        private void Register(IFkChecker validator, FkType type)
        {
            if (_registry.ContainsKey(type))
            {
                throw new ManagedException(
                    string.Format("FkValidatorProvider contains already a type {0}", type));
            }
            _registry.Add(type, validator);
        }

        public IFkChecker GetValidator(FkType type)
        {
            IFkChecker validator;
            if (!_registry.TryGetValue(type, out validator))
            {
                // Unregistered types pass every check, and the message list returned here is null
                // rather than empty.
                return new EmptyFkChecker();
            }

            return validator;
        }
    }
}
