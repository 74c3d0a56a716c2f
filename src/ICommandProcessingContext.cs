/*
 * Describes the state of one command being processed: the command, the requested mode, the user
 * interface context, and the arguments added through AddArgument, which are exposed read-only by
 * name.
 */
using Solid.Commands.Interactive;
using Solid.Commands.Work;
using System.Collections.Generic;

namespace Solid.Commands
{
	public interface ICommandProcessingContext
	{
		void AddArgument(PassedArgument argument);

		IReadOnlyDictionary<string, PassedArgument> Arguments { get; }

		Command Command { get; }

		ExecutionMode Mode { get; }

		IUserInterfaceContext UIContext { get; }
	}

	public enum ExecutionMode
	{
		Execute = 1,

		Validate,

		Help,

		Explain
	}
}
