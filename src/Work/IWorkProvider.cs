/*
 * Obtains the work definition, either directly or through a Try form that reports problems to a
 * validation logger.
 */
using Solid.Commands.Validation;

namespace Solid.Commands.Work
{
	public interface IWorkProvider
	{
		WorkDefinition GetWorkDefinition();

		bool TryGetWorkDefinition(IValidationLogger messageLog, out WorkDefinition workDefinition);
	}
}
