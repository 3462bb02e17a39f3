/*
 * Validates every BUR record from DataList, each on the thread pool through BurValidator, and
 * folds the per-record results into one Maybe that succeeds only when all records pass and
 * otherwise carries the errors of the failing ones.
 */
using Commons.OperationResult;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Validation.Validators;
using StructureMap;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIVORIO.BIZ.Validation.Services
{
    [Singleton]
    public class BurValidatorService : IModelValidatorService
    {
        private readonly BUR _bur = Bootstrapper.GetInstance<BUR>();
        private readonly BurValidator _burValidator = new BurValidator();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        public async Task<Maybe<bool, List<IValidationError>>> Validate()
        {
            Logger.Debug("Validation BUR started..");
            var burs = _bur.DataList();
            Logger.Debug("Process validation BURs");
            // Each ProcessAsync call starts right away, so the records are validated concurrently;
            // WhenAll then waits for all of them and keeps the results in record order.
            var tasks = burs.Select(async (bur) => await ProcessAsync(bur)).ToArray();

            var validations = await Task.WhenAll(tasks);
            Logger.Debug("Aggregating validation");
            // When DataList returns no records, validation succeeds without aggregating.
            // With a single record, that record's result is returned
            // unchanged.
            if (validations.Length == 0) return Maybe<bool, List<IValidationError>>.CreateSuccess(true);
            // Pairwise fold: a pair of successes stays a success, otherwise the errors of both
            // sides are concatenated, so [fail(a), ok, fail(b)] gives fail([a]) and then fail([a,
            // b]).
            var aggregation = validations.Aggregate(
                (current, next) =>
                {
                    if (current.IsSuccess && next.IsSuccess) return Maybe<bool, List<IValidationError>>.CreateSuccess(true);

                    var errors = new List<IValidationError>();
                    if (current.IsError) errors.AddRange(current.Error);
                    if (next.IsError) errors.AddRange(next.Error);
                    return Maybe<bool, List<IValidationError>>.CreateFailure(errors);
                }
            );

            Logger.Debug("Validation BUR finished");
            return aggregation;
        }

        private async Task<Maybe<bool, List<IValidationError>>> ProcessAsync(Burstruct bur)
        {
            // retVal is set inside the Task.Run lambda and read only after the await, so it holds
            // the finished result; a validator exception surfaces through the await.
            Maybe<bool, List<IValidationError>> retVal = null;
            //run a new thread for every model
            await Task.Run(() =>
            {
                Logger.Debug($"Process validation BUR {bur}");
                var isValid = _burValidator.Validate(bur, out var error);

                retVal = isValid
                    ? Maybe<bool, List<IValidationError>>.CreateSuccess(true)
                    : Maybe<bool, List<IValidationError>>.CreateFailure(error);
            });

            return retVal;
        }
    }
}
