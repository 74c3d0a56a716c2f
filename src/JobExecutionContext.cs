using System;
using System.Collections.Concurrent;
using System.Threading;
using Solid.Commands.Diagnostics;
using Solid.Commands.Interactive;
using Solid.Commands.Work;

namespace Solid.Commands
{
    /// <summary>
    /// What a task of one command sees while it runs: the passed arguments, the answers given for
    /// missing inputs, and the scheduler's log, token and object resolver.
    /// </summary>
    internal class JobExecutionContext : IJobExecutionContext
    {
        private readonly ConcurrentDictionary<string, object> answers;

        public JobExecutionContext(ICommandProcessingContext processingContext, TaskSchedulerContext schedulerContext)
        {
            ProcessingContext = processingContext;
            SchedulerContext = schedulerContext;
            answers = new ConcurrentDictionary<string, object>(processingContext.UIContext.IsCaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
        }

        public ICommandProcessingContext ProcessingContext { get; }

        public TaskSchedulerContext SchedulerContext { get; }

        /// <summary>
        /// Set by the job's activation, so a job execution task runs its command just as quietly.
        /// </summary>
        public bool QuietMode { get; set; }

        public string Name => ProcessingContext.Command.Name;

        public CancellationToken CancellationToken => SchedulerContext.CancellationToken;

        public ILogger Log => SchedulerContext.Log;

        public IUserInterfaceContext UIContext => ProcessingContext.UIContext;

        public Command FindCommand(string name) => SchedulerContext.Work.FindCommand(name, UIContext.IsCaseSensitive);

        public bool TryGetArgument(string name, out PassedArgument argument) => ProcessingContext.Arguments.TryGetValue(name, out argument);

        /// <summary>
        /// A passed argument wins over an answer given for a missing input; default when neither.
        /// </summary>
        public T GetValue<T>(string name)
        {
            if (TryGetArgument(name, out var argument))
            {
                return (T)argument.Value;
            }

            return answers.TryGetValue(name, out var answer) ? (T)answer : default;
        }

        internal void SetValue(string name, object value) => answers[name] = value;

        public T Resolve<T>() => SchedulerContext.ObjectResolver.Resolve<T>();

        public T Resolve<T>(string name) => SchedulerContext.ObjectResolver.Resolve<T>(name);

        public T Resolve<T, TKey>(TKey key) where TKey : Enum => SchedulerContext.ObjectResolver.Resolve<T, TKey>(key);

        public bool TryResolve<T>(out T value) => SchedulerContext.ObjectResolver.TryResolve(out value);

        public bool TryResolve<T>(string name, out T value) => SchedulerContext.ObjectResolver.TryResolve(name, out value);

        public bool TryResolve<T, TKey>(TKey key, out T value) where TKey : Enum => SchedulerContext.ObjectResolver.TryResolve<T, TKey>(key, out value);
    }
}
