/*
 * Runs the company validator against the current company data off the calling thread and wraps the
 * outcome in a Maybe that holds either true or the list of validation errors.
 */
#region using

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Commons.OperationResult;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Validation.Validators;
using Payroll.Model;
using NLog;
using StructureMap;

#endregion

namespace MIVORIO.BIZ.Validation.Services
{
    [Singleton]
    public class CompanyValidatorService : IModelValidatorService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Resolved once when the singleton is built; its data is re-read through DataStruct on
        /// every Validate call, so later changes to the company are seen.
        /// </summary>
        private readonly Firma _firma = Bootstrapper.GetInstance<Firma>();
        private readonly BIZ.Validation.Validators.CompanyValidator _companyValidator = new CompanyValidator();


        #region Methods

        public async Task<Maybe<bool, List<IValidationError>>> Validate()
        {
            Logger.Debug("Validation company started..");

            Maybe<bool, List<IValidationError>> retVal = null;

            // The synchronous validator runs on the thread pool; retVal is assigned inside the
            // lambda and is only read after the await has completed.
            await Task.Run(() =>
            {

                var success = _companyValidator.Validate(_firma.DataStruct(), out var errors);
                retVal = success ? Maybe<bool, List<IValidationError>>.CreateSuccess(true) : Maybe<bool, List<IValidationError>>.CreateFailure(errors);
            });

            Logger.Debug("Validation company finished");
            return retVal;
        }

        #endregion
    }
}
