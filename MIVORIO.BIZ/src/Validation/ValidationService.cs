/*
 * Runs the company, employee and BUR validator services concurrently and merges their three
 * results into one Maybe, which succeeds only when all three succeed.
 */
using Commons.OperationResult;
using NLog;
using MIVORIO.BIZ.Validation.Services;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIVORIO.BIZ.Validation
{
    [Singleton]
    public class ValidationService
    {
        private readonly CompanyValidatorService _companyValidator;
        private readonly EmployeeValidatorService _personStelleValidator;
        private readonly BurValidatorService _burValidator;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Receives the three validator services from the caller and keeps them for every Validate
        /// call.
        /// </summary>
        public ValidationService(CompanyValidatorService companyValidator, EmployeeValidatorService personStelleValidator, BurValidatorService burValidator)
        {
            _companyValidator = companyValidator;
            _personStelleValidator = personStelleValidator;
            _burValidator = burValidator;
        }

        public async Task<Maybe<bool,
            List<IValidationError>>> Validate()
        {
            Logger.Debug("Init validation service");
            // Each Validate call begins when the list is built, so the three validations overlap
            // before WhenAll awaits them.
            var tasks = new List<Task<Maybe<bool, List<IValidationError>>>>
               {
                    _companyValidator.Validate(),
                    _personStelleValidator.Validate(),
                    _burValidator.Validate()
               }
               .ToArray();
            Logger.Debug("Start validation service");
            var validations = await Task.WhenAll(tasks);
            Logger.Debug("Aggregate results");
            // The array always holds three results, so Aggregate never sees an empty sequence.
            // Errors are merged in company, employee, BUR order: company ok, employee fail([e])
            // and BUR fail([b]) give fail([e]) and then fail([e, b]).
            var aggregation = validations.Aggregate(
                (current, next) =>
                {
                    if (current.IsSuccess && next.IsSuccess)
                    {
                        return Maybe<bool, List<IValidationError>>.CreateSuccess(true);
                    }

                    var errors = new List<IValidationError>();
                    if (current.IsError) errors.AddRange(current.Error);
                    if (next.IsError) errors.AddRange(next.Error);
                    return Maybe<bool, List<IValidationError>>.CreateFailure(errors);
                });

            Logger.Debug("return validation results");
            return aggregation;
        }
    }
}
