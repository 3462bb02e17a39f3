/*
 * Validates the company's basic data, requiring a non-empty name and a set place reference, and
 * returns every violated rule as an error under the company info path.
 */
#region using

using System.Collections.Generic;
using Commons;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Model;

#endregion

namespace MIVORIO.BIZ.Validation.Validators
{
    public class CompanyValidator : IBOValidator<FirmaStruct>
    {
        /// <summary>
        /// Returns true only when the error list stays empty; errors is always a new list, never
        /// null.
        /// </summary>
        public bool Validate(FirmaStruct bo, out List<IValidationError> errors)
        {
            errors = new List<IValidationError>();
            errors.AddRange(ValidateCompany(bo));

            return errors.IsNullOrEmpty();
        }

        private IEnumerable<IValidationError> ValidateCompany(FirmaStruct bo)
        {
            var res = new List<IValidationError>();

            if (bo.bezeichnung.IsNullOrEmpty())
                res.Add(new ValidationError(ErrorType.ERROR)
                {
                    Path = ErrorPath.Firma.Info,
                    Source = Resources.CompanyValidator_ValidateCompany_Firma,
                    Error = Resources.CompanyValidator_ValidateCompany_Name_der_Firma_nicht_gesetzt
                });

            // Only the presence of the nullable place key is checked, not whether its value is
            // positive as the BUR check does.
            if (!bo.fk_plzortnr.HasValue)
                res.Add(new ValidationError(ErrorType.ERROR)
                {
                    Path = ErrorPath.Firma.Info,
                    Source = Resources.CompanyValidator_ValidateCompany_Firma,
                    Error = Resources.CompanyValidator_ValidateCompany_Kein_Ortschaft_definiert
                });

            return res;
        }
    }
}
