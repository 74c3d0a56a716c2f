using Solid.Commands.Validation;
using System;
using System.Threading;

namespace Solid.Commands
{
	public interface ICommandProcessor
	{
		/// <summary>
		/// Returns the process exit code; a null timeout passes no time limit to the call.
		/// </summary>
		int Execute(int maxDegreeOfParallellism, TimeSpan? timeOut = null);

		int Execute(int maxDegreeOfParallellism, CancellationToken cancellationToken);

		string GetExplanation();

		string GetHelp();

		IValidationResult Validate();
	}
}
