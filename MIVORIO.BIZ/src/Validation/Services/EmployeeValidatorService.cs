/*
 * Builds a PersonStelleModel for each active employee inside one XPO Session, then validates all
 * models concurrently with PersonStelleValidator. Each model combines the cached employee record,
 * the current employment and the entry GetCurrent returns for the current Lohnlauf key. The
 * results are folded into a single success, or into one failure holding every collected error. The
 * model list and employee cache are fields that are refilled on each Validate call.
 */
using Commons.OperationResult;
using Payroll.Model;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Validation.Validators;
using StructureMap;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Validation.Services
{
    [Singleton]
    public class EmployeeValidatorService : IModelValidatorService
    {
        private readonly Mitarbeiter _employeeDao = Bootstrapper.GetInstance<Mitarbeiter>();
        private readonly MitarbeiterStelle _employmentDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
        private readonly MitarbQstCodeHistDao _mitarbQstCodeHistDao = Bootstrapper.GetInstance<MitarbQstCodeHistDao>();
        private readonly PersonStelleValidator _validator = new PersonStelleValidator();
        /// <summary>
        /// Cleared at the start of each Validate and then refilled, so models from an earlier run
        /// are not validated again.
        /// </summary>
        private readonly List<PersonStelleModel> _toValidate = new List<PersonStelleModel>();

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Replaced on each Validate with a map from key_mitarbeiter to PersStruct for the active
        /// employees.
        /// </summary>
        private Dictionary<int, PersStruct> _employeeCache;

        public async Task<Maybe<bool, List<IValidationError>>> Validate()
        {
            Logger.Debug("Validation employees started..");
            _toValidate.Clear();
            using (var unitOfWork = new Session())
            {
                Logger.Debug("Fetching employees");
                // ToDictionary throws if two active employees share the same key_mitarbeiter.
                _employeeCache = _employeeDao.GetAllAkiveMitarbeiter(unitOfWork).ToDictionary(x => x.key_mitarbeiter, y => new PersStruct(y));

                foreach (var pair in _employeeCache)
                {
                    // Both lookups are made per employee key, with GetCurrent passed
                    // Lohnlauf.AktuellerKey, and their results go into the model together with the
                    // cached PersStruct.
                    var key_historie = _mitarbQstCodeHistDao.GetCurrent(pair.Key, Lohnlauf.AktuellerKey);
                    var employment = _employmentDao.GetAktuelleStelleModel(pair.Key);
                    _toValidate.Add(new PersonStelleModel(pair.Value, employment, key_historie));
                }
            }


            Logger.Debug("Process validation employees");
            // All ProcessAsync calls start here and run concurrently; WhenAll returns their
            // results in the order of _toValidate.
            var tasks = _toValidate.Select(async model => await ProcessAsync(model)).ToArray();

            var validations = await Task.WhenAll(tasks);
            Logger.Debug("Aggregating validation");
            // With no active employees, the validation succeeds.
            // Otherwise all errors from every failing employee are collected into one failure.
            var aggregation = validations.Length == 0
                ? Maybe<bool, List<IValidationError>>.CreateSuccess(true)
                : validations.Aggregate(
                (current, next) =>
                {
                    if (current.IsSuccess && next.IsSuccess) return Maybe<bool, List<IValidationError>>.CreateSuccess(true);

                    var errors = new List<IValidationError>();
                    if (current.IsError) errors.AddRange(current.Error);
                    if (next.IsError) errors.AddRange(next.Error);
                    return Maybe<bool, List<IValidationError>>.CreateFailure(errors);
                }
            );

            Logger.Debug("Validation employees finished");
            return aggregation;
        }

        private async Task<Maybe<bool, List<IValidationError>>> ProcessAsync(PersonStelleModel model)
        {
            // The result is written inside the thread-pool lambda and read after the await has
            // completed; if the validator throws, the exception reaches Task.WhenAll in Validate.
            Maybe<bool, List<IValidationError>> retVal = null;
            //run a new thread for every model
            await Task.Run(() =>
            {
                Logger.Debug($"Process validation employee {model}");
                var isValid = _validator.Validate(model, out var error);

                retVal = isValid
                    ? Maybe<bool, List<IValidationError>>.CreateSuccess(true)
                    : Maybe<bool, List<IValidationError>>.CreateFailure(error);
            });

            return retVal;
        }
    }
}
