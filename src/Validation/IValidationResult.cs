/*
 * Reports whether validation passed and gives its messages filtered by a threshold level, either
 * as a sequence or as joined text.
 */
using System.Collections.Generic;

namespace Solid.Commands.Validation
{
	public interface IValidationResult
	{
		bool IsValid { get; }

		string ToString(ValidationLevel treshold, string separator = " ");

		string ToString(string separator = " ");

		IEnumerable<ValidationMessage> GetResults(ValidationLevel treshold = ValidationLevel.Error);
	}
}
