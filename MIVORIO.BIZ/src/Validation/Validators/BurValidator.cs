/*
 * Validates a Burstruct by collecting one error for each failed rule, all tagged with the BUR path
 * and source, and reports success only when nothing was collected.
 */
#region using

using System.Collections.Generic;
using MIVORIO.BIZ.Model;
using Commons;
using MIVORIO.BIZ.Properties;

#endregion

namespace MIVORIO.BIZ.Validation.Validators
{
    public class BurValidator : IBOValidator<Burstruct>
    {
        private readonly BurNrValidator _burNrValidator = new BurNrValidator();

        public bool Validate(Burstruct bo, out List<IValidationError> errors)
        {
            errors = new List<IValidationError>();
            errors.AddRange(ValidateBur(bo));

            return errors.IsNullOrEmpty();
        }

        private IEnumerable<IValidationError> ValidateBur(Burstruct bo)
        {
            var res = new List<IValidationError>();

            // The checks are independent, so several errors can be returned together rather than
            // stopping at the first one.
            if (bo.PLZOrt_ID <= 0)
                res.Add(new ValidationError(ErrorType.ERROR)
                {
                    Path = ErrorPath.Firma.BUR,
                    Source = Resources.BurValidator_ValidateBur_BUR,
                    Error = Resources.BurValidator_ValidateBur_Keine_Ortschaft_auf_BUR_gesetzt
                });
            // Lektionen and Stunden must be strictly positive; zero counts as missing.
            if (bo.Lektionen <= 0)
                res.Add(new ValidationError(ErrorType.ERROR)
                {
                    Path = ErrorPath.Firma.BUR,
                    Source = Resources.BurValidator_ValidateBur_BUR,
                    Error = Resources.BurValidator_ValidateBur_Keine_Lektionen_auf_BUR_definiert
                });
            if (bo.Stunden <= 0)
                res.Add(new ValidationError(ErrorType.ERROR)
                {
                    Path = ErrorPath.Firma.BUR,
                    Source = Resources.BurValidator_ValidateBur_BUR,
                    Error = Resources.BurValidator_ValidateBur_Keine_Stunden_auf_BUR_definiert
                });

            // An empty number adds this error and also the empty-number message from
            // BurNrValidator below, so the same problem is reported twice in different wording.
            if (bo.Nr.IsNullOrEmpty())
            {
                res.Add(new ValidationError(ErrorType.ERROR)
                {
                    Path = ErrorPath.Firma.BUR,
                    Source = Resources.BurValidator_ValidateBur_BUR,
                    Error = Resources.BurValidator_ValidateBur_Kein_BUR_Nummer_ddefiniert
                });
            }

            // The single message from BurNrValidator, for an empty, wrong-length, wrongly
            // formatted or failed-checksum number, is inserted into the formatted resource text.
            if (!_burNrValidator.Validate(bo.Nr, out var error))
                res.Add(new ValidationError(ErrorType.ERROR)
                {
                    Path = ErrorPath.Firma.BUR,
                    Source = Resources.BurValidator_ValidateBur_BUR,
                    Error = string.Format(Resources.BurValidator_ValidateBur_Falsche_BUR_Nummer__0_, error)
                });

            return res;
        }
    }
}
