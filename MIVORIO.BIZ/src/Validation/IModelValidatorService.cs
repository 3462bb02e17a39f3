/*
 * Validates asynchronously and yields a Maybe holding a bool or a list of IValidationError.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Commons.OperationResult;

namespace MIVORIO.BIZ.Validation
{
	public interface IModelValidatorService
	{
		Task<Maybe<bool, List<IValidationError>>> Validate();
	}
}
