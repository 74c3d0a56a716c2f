using Solid.Commands.Validation;
using System;
using System.Threading;

namespace Solid.Commands
{
	public interface ICommandProcessor
	{
		/// <summary>
		/// The return value is an int, presumably a process exit code; a null timeout passes no
		/// time limit to the call.
		/// </summary>
		int Execute(int maxDegreeOfParallellism, TimeSpan? timeOut = null);

		int Execute(int maxDegreeOfParallellism, CancellationToken cancellationToken);

		string GetExplanation();

		string GetHelp();

		IValidationResult Validate();
	}
}
