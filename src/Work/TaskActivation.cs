/*
 * Tracks one run of a scheduled task within a job as a status that only moves forward. Each
 * AddDependency subscribes to another activation's status events. When one of them settles, this
 * activation either cancels, if the required status was not met, or turns Ready once the last one
 * has settled. Execute moves from Ready through Processing to Completed or Aborted. Every accepted
 * change is logged unless in quiet mode and is raised to subscribers, which drives dependent
 * activations in turn.
 */
using Solid.Commands.Validation;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace Solid.Commands.Work
{
    [DebuggerDisplay("Name = {Name}, Status = {Status}")]
    internal class TaskActivation : NamedObject
    {
        public delegate void TaskActivationStatusHandler(TaskActivation sender, TaskActivationEventArgs args);

        private readonly ScheduledTask scheduledTask;
        private readonly IJobExecutionContext executionContext;
        private int dependencyCount;

        public TaskActivation(ScheduledTask task, IJobExecutionContext executionContext, bool quietMode) : base(task.Name) {
            scheduledTask = task;
            this.executionContext = executionContext;
            QuietMode = quietMode;
            // A null or empty RequiredTasks starts the activation as Ready. dependencyCount is
            // raised separately by each AddDependency call, and those calls are accepted only
            // while the status is Waiting.
            Status = task.RequiredTasks?.Count > 0 ? TaskExecutionStatus.Waiting : TaskExecutionStatus.Ready;
        }

        protected bool QuietMode { get; }

        public event TaskActivationStatusHandler OnStatusChange;

        public TaskExecutionStatus Status { get; private set; }

        public void AddDependency(TaskActivation taskActivation) {
            if (Status != TaskExecutionStatus.Waiting) {
                throw new InvalidOperationException();
            }

            taskActivation.OnStatusChange += HandleDependencyStatusChange;

            dependencyCount++;
        }

        private readonly object statusLock = new object();

        public virtual void Execute() {
            // Runs once only: a Waiting, Canceled or finished activation throws instead of
            // running.
            if (Status != TaskExecutionStatus.Ready) {
                throw new InvalidOperationException();
            }

            try {
                ChangeStatus(TaskExecutionStatus.Processing);

                scheduledTask.ExecuteInternal(executionContext);

                ChangeStatus(TaskExecutionStatus.Completed);
            } catch (CommandProcessingException ex) {
                executionContext.Log.Error(ex.Message);
                ChangeStatus(TaskExecutionStatus.Aborted);
            } catch (Exception) {
                ChangeStatus(TaskExecutionStatus.Aborted);
                throw;
            }
        }

        public IValidationResult Validate() {
            var log = new ValidationLog();

            scheduledTask.IsValid(executionContext, log);

            return log;
        }

        private void HandleDependencyStatusChange(TaskActivation requiredActivation, TaskActivationEventArgs args) {
            // Statuses up to Processing are not yet final and ignored; only terminal states settle
            // a dependency.
            if (args.Status <= TaskExecutionStatus.Processing) {
                return;
            }
            var dependency = scheduledTask.RequiredTasks?.Find(a => {
                return requiredActivation.Name.Equals(a.TaskName, StringComparison.OrdinalIgnoreCase);
            });
            
            // Unsubscribes on the first settled status, so each dependency is counted at most
            // once.
            requiredActivation.OnStatusChange -= HandleDependencyStatusChange;

            // A dependency with no matching TaskDependency entry skips the status check. A settled
            // status that shares no flag with the required one cancels this task and leaves the
            // count unchanged.
            if (dependency != null && !args.Status.HasAnyFlag(dependency.RequiredStatus)) {
                ChangeStatus(TaskExecutionStatus.Canceled);
                return;
            }

            // Ready is raised only after the last dependency settles; e.g. with 2 dependencies,
            // the second Completed event triggers it. Dependencies may settle at once on other
            // threads, so the count goes down atomically.
            if (Interlocked.Decrement(ref dependencyCount) == 0) {
                ChangeStatus(TaskExecutionStatus.Ready);
            }
        }

        protected void ChangeStatus(TaskExecutionStatus executionStatus) {
            lock (statusLock) {
                // Accepts only a status later in enum order. An equal or earlier one returns
                // early, with no log entry and no event.
                var comparison = executionStatus.CompareTo(Status);

                if (comparison <= 0 ) {
                    return;
                }
                Status = executionStatus;
            }
            // Logging and the event run outside the lock, so dependent handlers, which call their
            // own ChangeStatus, do not run while this lock is held.
            if (!QuietMode) {
                LogStatusChange(executionStatus);
            }

            OnStatusChange?.Invoke(this, new TaskActivationEventArgs(executionStatus));
        }

        private void LogStatusChange(TaskExecutionStatus executionStatus)
        {
            // The resource key is the status name plus "Word", for example "CompletedWord".
            var statusString = Messages.ResourceManager.GetString(
                executionStatus + "Word",
                CultureInfo.CurrentUICulture);

            string message = string.Format(Messages.TaskStatusChanged, Name, this.executionContext.Name, statusString);

            // Statuses without a case, such as Waiting and Ready, are not logged.
            switch (executionStatus) {
                case TaskExecutionStatus.Processing:
                case TaskExecutionStatus.Completed:
                    executionContext.Log.Comment(message);
                    break;
                case TaskExecutionStatus.Canceled:
                    executionContext.Log.Warn(message);
                    break;
                case TaskExecutionStatus.Aborted:
                    executionContext.Log.Error(message);
                    break;
            }
        }
    }
}
