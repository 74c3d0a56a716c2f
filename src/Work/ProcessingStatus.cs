/*
 * Combines the terminal task states as flags so that one value can match several outcomes.
 */
using System;

namespace Solid.Commands.Work
{
	[Flags]
	public enum ProcessingStatus
	{
		Completed = TaskExecutionStatus.Completed,

		Canceled = TaskExecutionStatus.Canceled,

		CompletedOrCanceled = Completed | Canceled,

		Aborted = TaskExecutionStatus.Aborted,

		CompletedOrAborted = Completed | Aborted,

		CanceledOrAborted = Canceled | Aborted,

		/// <summary>
		/// Any is 112, i.e. 16 | 32 | 64.
		/// </summary>
		Any = Completed | Canceled | Aborted
	}
}
