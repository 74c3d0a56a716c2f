/*
 * Bundles what a scheduling run needs (work definition, object resolver, validation and general
 * loggers, parallelism limit, cancellation token) into one object whose values are set once by the
 * constructor and never reassigned.
 */
using Solid.Commands.Diagnostics;
using Solid.Commands.Validation;
using Solid.Commands.Work;
using System.Threading;

namespace Solid.Commands
{
    internal class TaskSchedulerContext
    {
        /// <summary>
        /// Arguments are stored as given, with no null or range checks on any of them, including
        /// the parallelism value.
        /// </summary>
        public TaskSchedulerContext(WorkDefinition workDefinition,
            IObjectResolver objectResolver,
            IValidationLogger validationLogger,
            ILogger logWriter,
            int maxDegreeOfParallelism,
            CancellationToken cancellationToken)
        {
            Work = workDefinition;
            ObjectResolver = objectResolver;
            ValidationLogger = validationLogger;
            Log = logWriter;
            MaxDegreeOfParallelism = maxDegreeOfParallelism;
            CancellationToken = cancellationToken;
        }

        public WorkDefinition Work
        {
            get;
        }

        public IObjectResolver ObjectResolver
        {
            get;
        }

        public IValidationLogger ValidationLogger
        {
            get;
        }

        public ILogger Log
        {
            get;
        }

        /// <summary>
        /// The token is a struct copy but still observes the same cancellation source.
        /// </summary>
        public CancellationToken CancellationToken
        {
            get;
        }

        public int MaxDegreeOfParallelism
        {
            get;
        }
    }
}
