/*
 * Lists task states, with the three terminal ones as separate bit flags 16, 32 and 64.
 */
namespace Solid.Commands
{
	internal enum TaskExecutionStatus
	{
		Initializing = 0,
		Waiting,
		Ready,
		Processing,

		Completed = 1 << 4,
		Canceled = 1 << 5,
		Aborted = 1 << 6
	}
}
