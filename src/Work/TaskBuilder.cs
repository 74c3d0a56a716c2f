/*
 * Fluent helper for setting up one task of a command, mainly its dependencies. Each DependingOn
 * call checks the target against the command's task list, appends a TaskDependency to the task and
 * returns the same builder for chaining.
 */
using System;
using System.Linq;

namespace Solid.Commands.Work
{
    public class TaskBuilder<TScheduledTask> where TScheduledTask : ScheduledTask
    {
        internal TaskBuilder(TScheduledTask task, Command command) {
            Task = task;
            Command = command;
        }

        public TScheduledTask Task { get; }

        protected internal Command Command { get; }

        public TaskBuilder<TScheduledTask> DependingOnTask(ScheduledTask task, 
            ProcessingStatus requiredStatus = ProcessingStatus.Completed){
            if (task == null) {
                throw new ArgumentNullException(nameof(task));
            }

            return DependingOnTask(task.Name, requiredStatus);
        }

        public TaskBuilder<TScheduledTask> DependingOnTask(string taskName,
            ProcessingStatus requiredStatus = ProcessingStatus.Completed) {
            if (string.IsNullOrWhiteSpace(taskName)) {
                throw new ArgumentException(Messages.TaskNameNotSpecified, nameof(taskName));
            }

            // Names are compared ignoring case in every check here, so "Build" and "build" count
            // as one task for the self-reference, lookup and duplicate checks.
            if (taskName.Equals(Task.Name, StringComparison.OrdinalIgnoreCase)) {
                throw new ArgumentException(Messages.TaskCannotDependOnItself);
            }

            var task = Command.Tasks.FirstOrDefault(t => taskName.Equals(t.Name,StringComparison.OrdinalIgnoreCase)) ??
                       throw new ArgumentException(string.Format(Messages.TaskNotFound, taskName, Command.Name));

            if (Task.RequiredTasks.Any(dependency => taskName.Equals(dependency.TaskName,StringComparison.OrdinalIgnoreCase))) {
                throw new ArgumentException(string.Format(Messages.DuplicateDependency, taskName));
            }

            // Stores the name as it is written in the command's task list, not as it was passed
            // in.
            Task.RequiredTasks.Add(
                new TaskDependency() {
                    TaskName = task.Name,
                    RequiredStatus = requiredStatus
                });
            return this;
        }

        public TaskBuilder<TScheduledTask> DependingOnPreviousTask(ProcessingStatus requiredStatus = ProcessingStatus.Completed) {
            var i = Command.Tasks.IndexOf(Task);

            // IndexOf returns -1 when the task is not in the list and 0 for the first task, and
            // neither has a predecessor. For example, index 2 makes the task depend on the task at
            // index 1.
            if (i < 1) {
                throw new InvalidOperationException("No preceding task found.");
            }

            return DependingOnTask(Command.Tasks[i-1].Name, requiredStatus);
        }
    }
}
