/*
 * Extends the task context with the job's name and lookups for commands and passed arguments.
 */
namespace Solid.Commands.Work
{
	internal interface IJobExecutionContext : ITaskExecutionContext
	{
		Command FindCommand(string name);

		bool TryGetArgument(string name, out PassedArgument argument);

		string Name { get; }
	}
}
