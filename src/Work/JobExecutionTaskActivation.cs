using Solid.Commands.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Runs a whole command: checks it and its arguments, then starts each of its tasks once the
    /// tasks it depends on have settled, at most MaxDegreeOfParallelism at once.
    /// </summary>
    internal class JobExecutionTaskActivation : TaskActivation
    {
        private readonly TaskSchedulerContext schedulerContext;
        private readonly ICommandProcessingContext processingContext;
        private readonly JobExecutionContext executionContext;

        /// <summary>
        /// The activation itself stays quiet: the command processor reports the command's status.
        /// </summary>
        public JobExecutionTaskActivation(TaskSchedulerContext schedulerContext, ICommandProcessingContext processingContext,
            JobExecutionTask task, JobExecutionContext executionContext, bool quietMode) : base(task, executionContext, true) {
            this.schedulerContext = schedulerContext;
            this.processingContext = processingContext;
            this.executionContext = executionContext;
            executionContext.QuietMode = quietMode;
        }

        public override void Execute() {
            if (Status != TaskExecutionStatus.Ready) {
                throw new InvalidOperationException();
            }

            ChangeStatus(TaskExecutionStatus.Processing);

            if (!Validate(processingContext.Command)) {
                ChangeStatus(TaskExecutionStatus.Aborted);
                return;
            }

            var tasks = processingContext.Command.Tasks;
            var activations = tasks.Select(task => new TaskActivation(task, executionContext, executionContext.QuietMode || task.Silent)).ToList();

            for (var i = 0; i < tasks.Count; i++) {
                foreach (var dependency in tasks[i].RequiredTasks) {
                    activations[i].AddDependency(activations[tasks.FindIndex(t => dependency.TaskName.Equals(t.Name, StringComparison.OrdinalIgnoreCase))]);
                }
            }

            Run(activations);

            // A task skipped because its dependency ended in another status than it requires
            // leaves the command completed.
            ChangeStatus(activations.Any(a => a.Status == TaskExecutionStatus.Aborted) ? TaskExecutionStatus.Aborted
                : schedulerContext.CancellationToken.IsCancellationRequested ? TaskExecutionStatus.Canceled
                : TaskExecutionStatus.Completed);
        }

        /// <summary>
        /// Starts every ready activation while there is room; once the token is canceled no further
        /// task starts. A task's exception other than CommandProcessingException is thrown here.
        /// </summary>
        private void Run(List<TaskActivation> activations) {
            var waiting = new List<TaskActivation>(activations);
            var running = new List<(Task Task, TaskActivation Activation)>();

            while (true) {
                if (!schedulerContext.CancellationToken.IsCancellationRequested) {
                    foreach (var activation in waiting.Where(a => a.Status == TaskExecutionStatus.Ready).Take(schedulerContext.MaxDegreeOfParallelism - running.Count).ToArray()) {
                        waiting.Remove(activation);
                        running.Add((Task.Run(activation.Execute), activation));
                    }
                }

                if (running.Count == 0) {
                    return;
                }

                var finished = running[Task.WaitAny(running.Select(r => r.Task).ToArray())];

                running.Remove(finished);
                finished.Task.GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Checks in the order of CommandProcessor.Validate: the passed arguments and the missing
        /// required parameters, and only when those pass the command itself.
        /// </summary>
        private bool Validate(Command command) {
            var messageLog = schedulerContext.ValidationLogger;
            var objectPath = Messages.Command + " \"" + command.Name + "\" > " + Messages.Options;
            var result = JobExecutionTask.ValidateArguments(command, processingContext.Arguments.Values);
            var isValid = result.IsValid || messageLog.Add(result, objectPath);
            var missingParameters = command.Parameters
                .Where(p => p.IsRequired && !processingContext.Arguments.ContainsKey(p.Name))
                .ToArray();

            if (missingParameters.Length > 0) {
                JobExecutionTask.AddMissingArgumentsError(missingParameters, messageLog, objectPath);
                isValid = false;
            }

            if (!isValid) {
                return false;
            }

            var commandResult = command.Validate(executionContext);

            return commandResult.IsValid || messageLog.Add(commandResult, Messages.Job + " \"" + command.Name + "\"");
        }
    }
}
