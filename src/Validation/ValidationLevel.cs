/*
 * Ranks validation messages by severity, from Informational 0 to Error 2.
 */
namespace Solid.Commands.Validation
{
	public enum ValidationLevel
	{
		Informational = 0,
		Warning = 1,
		Error = 2
	}
}
