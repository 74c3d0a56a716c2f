/*
 * Carries the status an activation has just moved to, for status-change subscribers.
 */
using System;

namespace Solid.Commands.Work
{
    internal sealed class TaskActivationEventArgs : EventArgs
    {
        public TaskActivationEventArgs(TaskExecutionStatus status) {
            Status = status;
        }

        public TaskExecutionStatus Status { get; }
    }
}
