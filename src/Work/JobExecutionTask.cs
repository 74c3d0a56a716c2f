using Solid.Commands.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Runs the command that <see cref="Job"/> names within the same run, with the caller's log,
    /// cancellation, resolver and the caller's arguments that the called command declares.
    /// </summary>
    public class JobExecutionTask : ScheduledTask
    {
        public JobExecutionTask() {
        }

        public JobExecutionTask(string name, string description) : base(name, description) {
        }

        [XmlElement("Job")]
        public JobInArgument Job { get; set; } = new JobInArgument();

        protected override void Execute(ITaskExecutionContext context) {
            var caller = (JobExecutionContext)context;
            var command = Job.Get(context);
            var comparison = CommandProcessor.GetStringComparison(caller.UIContext.IsCaseSensitive);
            // The called command gets copies, so AddArgument relates them to its own parameters
            // and leaves the caller's arguments as they are.
            var arguments = caller.ProcessingContext.Arguments.Values
                .Where(a => command.Parameters.Any(p => a.Name.Equals(p.Name, comparison) && a.Type == p.Type
                    && (a.Type != ParameterType.EnumParameter || ((ISubType)a).SubType == ((ISubType)p).SubType)))
                .Select(a => a.Copy());
            var processingContext = new CommandProcessingContext(command, arguments, caller.UIContext);
            var executionContext = new JobExecutionContext(processingContext, caller.SchedulerContext);
            var activation = new JobExecutionTaskActivation(caller.SchedulerContext, processingContext, new JobExecutionTask(command.Name, null), executionContext, caller.QuietMode);

            activation.Execute();

            if (activation.Status != TaskExecutionStatus.Completed) {
                context.CancellationToken.ThrowIfCancellationRequested();

                throw new CommandProcessingException(string.Format(Messages.CommandStatus, command.Name, activation.Status == TaskExecutionStatus.Aborted ? Messages.AbortedWord : Messages.CanceledWord));
            }
        }

        /// <summary>
        /// Runs each argument's own check, which includes the parameter's value validation.
        /// </summary>
        internal static IValidationResult ValidateArguments(Command command, IEnumerable<PassedArgument> arguments) {
            var log = new ValidationLog();

            foreach (var argument in arguments) {
                argument.IsValid(log);
            }

            return log;
        }

        internal static void AddMissingArgumentsError(CommandParameter[] parameters, IValidationLogger messageLog, string objectPath) {
            foreach (var parameter in parameters) {
                messageLog.AddError(string.Format(Messages.ParameterValueMissing, parameter.Name), objectPath);
            }
        }
    }
}
