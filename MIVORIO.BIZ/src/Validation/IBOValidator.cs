/*
 * Validates a contravariant T, returning success and handing the errors out.
 */
using System.Collections.Generic;

namespace MIVORIO.BIZ.Validation
{
	public interface IBOValidator<in T>
	{
		bool Validate(T bo, out List<IValidationError> errors);
	}
}
