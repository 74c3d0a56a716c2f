/*
 * Runs one command-line command and renders its help and parameter explanations. The public
 * Execute overloads form a chain: the timeout overload builds a token source, the token-source
 * overload polls the user for cancellation while a pool thread runs the token overload, and that
 * overload runs the job and maps its status to an exit code. Validate checks the parsed arguments,
 * and then the job, without running it. GetHelp and GetExplanation share the column-width, prefix
 * and separator rules from GetColumnWidth and the CliSettings chosen by the UI context's
 * command-line style. Name matching uses the comparison picked once from the UI context's case
 * sensitivity.
 */
using Solid.Commands.Diagnostics;
using Solid.Commands.Interactive;
using Solid.Commands.Validation;
using Solid.Commands.Work;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Solid.Commands
{
    internal sealed class CommandProcessor : ICommandProcessor
    {
        /// <summary>
        /// ConfigurationLoader passes this value to XmlSerializer as the default XML namespace, so
        /// configuration documents must use it for their elements to deserialize.
        /// </summary>
        internal const string Namespace = "http://nl.solid.commands";
        internal const string HelpSwitchName = "help";
        internal const string HelpSwitchAlias = "h";
        internal const string ValidateSwitchName = "verify";
        internal const string ValidateSwitchAlias = "v";
        /// <summary>
        /// Each settings object holds the long-name prefix, the short-name prefix and the character
        /// between a name and its value, e.g. Dos renders "/name:value" and Posix renders "--name
        /// value" or "-n value".
        /// </summary>
        private static readonly CliSettings DosSettings = new CliSettings("/", "/", ':');
        private static readonly CliSettings PortableSettings = new CliSettings("-", "-", '=');
        private static readonly CliSettings PosixSettings = new CliSettings("--", "-", ' ');
        /// <summary>
        /// These are Guid format strings: B is braces with hyphens, D is hyphens only, N is 32 bare
        /// digits; AddUuidExplanation prints one sample per entry.
        /// </summary>
        private static readonly string[] GuidFormatSpecifiers = new[] { "B", "D", "N" };
        /// <summary>
        /// These are standard DateTime formats (short date, general, round-trip and sortable), each
        /// printed with the current time as a sample.
        /// </summary>
        private static readonly string[] DateTimeFormatSpecifiers = new[] { "d", "G", "o", "s" };
        private readonly ICommandProcessingContext processingContext;
        private readonly StringComparison comparisonType;
        private readonly WorkDefinition work;
        private readonly IObjectResolver resolver;
        private readonly ILogger log;
        private readonly bool quietMode;

        public event JobExecutionEventHandler OnExecuting;
        public event JobExecutionEventHandler OnExecuted;

        public CommandProcessor(
            ICommandProcessingContext processingContext,
            WorkDefinition work,
            IObjectResolver resolver)
            : this(processingContext, work, resolver, VoidLogger.Instance, true)
        {
        }

        public CommandProcessor(
            ICommandProcessingContext processingContext,
            WorkDefinition work,
            IObjectResolver resolver,
            ILogger log,
            bool quietMode)
        {
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            this.processingContext = processingContext ?? throw new ArgumentNullException(nameof(processingContext));
            // Chosen once here and used for every argument and parameter name comparison in the
            // explanation methods.
            this.comparisonType = GetStringComparison(processingContext.UIContext.IsCaseSensitive);
            this.work = work ?? throw new ArgumentNullException(nameof(work));
            this.resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
            this.log = log ?? VoidLogger.Instance;
            this.quietMode = quietMode;
        }

        public int Execute(int maxDegreeOfParallellism, TimeSpan? timeOut = default)
        {
            // When a timeout is given, the source cancels its own token after that span, and the
            // polling loop below then treats it like any other cancellation.
            var tokenSource = timeOut.HasValue
                ? new CancellationTokenSource(timeOut.Value)
                : new CancellationTokenSource();

            return Execute(maxDegreeOfParallellism, tokenSource);
        }

        public int Execute(
            int maxDegreeOfParallelism,
            CancellationTokenSource tokenSource)
        {
            var inputProvider = processingContext.UIContext.InputProvider;

            try
            {
                // The job runs on a thread-pool thread so this thread stays free to poll for
                // cancellation every 5 ms.
                var executionTask = Task.Run(() => Execute(maxDegreeOfParallelism, tokenSource.Token));

                while (!executionTask.Wait(5))
                {
                    // Reached after a timeout or an outside Cancel: the job gets up to three
                    // seconds to finish, and the next Wait, on the already-cancelled token, throws
                    // OperationCanceledException if the job is still running.
                    if (tokenSource.IsCancellationRequested)
                    {
                        executionTask.Wait(3000);
                        executionTask.Wait(tokenSource.Token);
                        break;
                    }

                    // A first cancellation request only signals the token and keeps waiting, so
                    // the job can stop cleanly; a second request while it is still running ends
                    // the wait by throwing OperationCanceledException. Without an input provider
                    // there is nobody to ask.
                    if (inputProvider != null && inputProvider.GetIsCancellationRequested())
                    {
                        tokenSource.Cancel();

                        while (!executionTask.Wait(5))
                        {
                            if (inputProvider.GetIsCancellationRequested())
                            {
                                executionTask.Wait(tokenSource.Token);
                            }
                        }

                        break;
                    }
                }

                // GetResult returns the exit code produced by the token-based Execute, or rethrows
                // that overload's exception.
                return executionTask.GetAwaiter().GetResult();
            }
            catch (AggregateException aex)
            {
                // Task.Wait wraps job failures in AggregateException; rethrowing the inner
                // exception lets callers see the job's own exception type.
                throw aex.InnerException;
            }
        }

        /// <summary>
        /// Returns 0 for Completed, 1 for Canceled, 8 for Aborted and 16 for any other final
        /// status. Quiet mode hides the start, completion and cancel messages, but abort and other
        /// failures are still logged as errors.
        /// </summary>
        public int Execute(int maxDegreeOfParallellism, CancellationToken cancellationToken)
        {
            OnExecuting?.Invoke(this, new TaskActivationEventArgs(TaskExecutionStatus.Ready));
            // A command marked silent is quiet even when the processor was built with quietMode
            // false.
            var quiet = this.quietMode || this.processingContext.Command.IsSilent;
            var jobName = this.processingContext.Command.Name;

            if (!quiet)
            {
                this.log.Comment(Messages.ExecutingCommand, jobName);
            }

            var messageLog = new ValidationLog();
            // This context carries the work definition, the resolver, the shared validation log
            // and the token to the job activation.
            var context = new TaskSchedulerContext(this.work, this.resolver, messageLog, this.log, maxDegreeOfParallellism, cancellationToken);
            var executionContext = new JobExecutionContext(this.processingContext, context);
            var task = new JobExecutionTask(jobName, null);
            var activation = new JobExecutionTaskActivation(context, this.processingContext, task, executionContext, quiet);

            activation.Execute();

            // Validation messages are written before OnExecuted fires, so handlers see the log
            // already complete.
            LogValidationMessages(messageLog, jobName);

            OnExecuted?.Invoke(this, new TaskActivationEventArgs(activation.Status));

            switch (activation.Status)
            {
                case TaskExecutionStatus.Completed:

                    if (!quiet)
                    {
                        log.Comment(Messages.CommandStatus, jobName, Messages.CompletedWord);
                    }

                    return 0;

                case TaskExecutionStatus.Canceled:

                    if (!quiet)
                    {
                        log.Warn(Messages.CommandStatus, jobName, Messages.CanceledWord);
                    }

                    return 1;

                case TaskExecutionStatus.Aborted:

                    this.log.Error(Messages.CommandStatus, jobName, Messages.AbortedWord);

                    return 8;

                default:

                    log.Error(Messages.CommandStatus, jobName, activation.Status.ToDisplayString());

                    return 16;
            }
        }

        private void LogValidationMessages(ValidationLog messageLog, string jobName)
        {
            // For a job named "backup" each line reads as the Job message, then ` "backup" > `,
            // then the object name, a colon and the message.
            var prefix = Messages.Job + " \"" + jobName + "\" > ";

            foreach (var msg in messageLog.GetResults(ValidationLevel.Informational))
            {
                // Error maps to an error entry and Warning to a warning entry; every other
                // severity is logged as information.
                var level = msg.Severity == ValidationLevel.Error ? LogMessageClass.Error
                    : msg.Severity == ValidationLevel.Warning ? LogMessageClass.Warning : LogMessageClass.Info;

                log.Write(level, prefix + msg.ObjectName + ": " + msg);
            }
        }

        public string GetExplanation()
        {
            // Only the first argument that asks for an explanation is used; with none, or with the
            // help switch, the general help is returned.
            var argument = processingContext.Arguments.Values.FirstOrDefault(a => a.IsExplanationRequested);

            if (argument == null || argument.Name.Equals(HelpSwitchName, comparisonType))
            {
                return GetHelp();
            }

            if (argument.Name.Equals(ValidateSwitchName, comparisonType))
            {
                return GetValidateExplanation();
            }

            // Matching is by parameter Name only, so an explanation requested through an alias
            // finds no parameter and yields the not-supported message.
            var parameter = processingContext.Command.Parameters.FirstOrDefault(p => argument.Name.Equals(p.Name, comparisonType));

            if (parameter == null)
            {
                return string.Format(Messages.ParameterNotSupported, argument.Name);
            }

            var builder = new StringBuilder();

            // The label column is the name length plus 4, capped at 30; e.g. "output" (6) gives
            // 10, and the description starts two columns further in.
            var key = Math.Min(30, parameter.Name.Length + 4);
            var width = GetColumnWidth(key);
            // Single-letter names take the short prefix, e.g. "-o" under Posix settings, and
            // longer names take the long one, e.g. "--output".
            var prefix = parameter.Name.Length == 1 ? GetCommandlineSettings().PrefixShort : GetCommandlineSettings().PrefixLong;

            builder.AppendItem(prefix + parameter.Name, parameter.TypeUiName + ", " + (parameter.IsRequired ? Messages.RequiredWord : Messages.OptionalWord), key, width);
            builder.AppendColumn(parameter.Description, key + 2, width);
            builder.AppendLine();

            // Each case appends type-specific guidance under the description; parameter types
            // without a case get only the description.
            switch (parameter.Type)
            {
                case ParameterType.BooleanParameter:
                    AddBooleanExplanation(builder);
                    break;

                case ParameterType.DateTimeParameter:
                    AddDateTimeExplanation(builder);
                    break;

                case ParameterType.DecimalParameter:
                    AddDecimalExplanation(builder);
                    break;

                case ParameterType.UuidParameter:
                    AddUuidExplanation(builder);
                    break;

                case ParameterType.IntegerParameter:
                    AddIntegerExplanation(builder);
                    break;

                case ParameterType.LongParameter:
                    AddLongExplanation(builder);
                    break;

                case ParameterType.EnumParameter:
                    // The enum type is taken as the first generic type argument of the parameter's
                    // runtime type.
                    AddEnumExplanation(builder, parameter.GetType().GenericTypeArguments[0]);
                    break;

                case ParameterType.TimeSpanParamater:
                    AddTimeSpanExplanation(builder);
                    break;

                case ParameterType.StringParameter:
                    AddStringExplanation(builder);
                    // String parameters also list their supported values; the list is skipped when
                    // there are none.
                    AddSupportedValueList(builder, parameter);
                    break;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Looks up the same argument as GetExplanation; for the verify switch it returns the
        /// switch's description.
        /// </summary>
        private string GetValidateExplanation()
        {
            var argument = processingContext.Arguments.Values.FirstOrDefault(arg => arg.IsExplanationRequested);

            if (argument == null || argument.Name.Equals(HelpSwitchName, comparisonType))
            {
                return GetHelp();
            }

            if (argument.Name.Equals(ValidateSwitchName, comparisonType))
            {
                return argument.RelatedParameter.Description;
            }

            return Messages.NoExplanationAvailable;
        }

        public string GetHelp()
        {
            // A margin of 0 gives the full usable console width for the description and syntax
            // line.
            var cw = GetColumnWidth(0);
            var builder = new StringBuilder();

            if (processingContext.Command.Description != null)
            {
                builder.AppendColumn(processingContext.Command.Description, 0, cw);
                builder.AppendLine();
            }

            builder.Append(Messages.Usage);
            builder.AppendLine(":");
            builder.Append("  ");

            var style = GetCommandlineSettings();
            builder.AppendColumn(CreateCommandSyntaxLine(processingContext.Command, style), 0, cw);

            // With no parameters the help ends after the syntax line, which also guarantees
            // values.Max below has elements to measure.
            if (processingContext.Command.Parameters.Count == 0)
            {
                return builder.ToString();
            }

            builder.AppendLine();
            builder.Append(Messages.AvailableParameters);
            builder.AppendLine(":");

            var values = processingContext.Command.Parameters
                .Select(p =>
                {
                    // Positional parameters are shown bare; named ones take the short prefix for
                    // one-letter names and the long prefix otherwise, and positional ones never
                    // show an alias.
                    var name = p.IsPositional ? p.Name
                        : p.Name.Length == 1 ? style.PrefixShort + p.Name
                        : style.PrefixLong + p.Name;

                    var alias = p.AliasName == null || p.IsPositional ? null
                        : p.AliasName.Length == 1 ? style.PrefixShort + p.AliasName
                        : style.PrefixLong + p.AliasName;

                    return new
                    {
                        Name = StringExtensions.SafeJoin(", ", name, alias),
                        TypeDetails = string.Join(", ", p.TypeUiName, p.IsRequired ? Messages.RequiredWord : Messages.OptionalWord),
                        p.Description,
                    };
                })
                .ToArray();

            // The label column fits the longest name-and-alias text plus 3, capped at 30; e.g.
            // "--output, -o" (12) gives 15.
            var key = Math.Min(30, values.Max(o => o.Name.Length) + 3);
            var width = GetColumnWidth(key);

            foreach (var val in values)
            {
                builder.AppendItem(val.Name, val.TypeDetails, key, width);

                if (!string.IsNullOrWhiteSpace(val.Description))
                {
                    builder.AppendColumn(val.Description, key + 2, width);
                }

                builder.AppendLine();
            }

            return builder.ToString();
        }

        public IValidationResult Validate()
        {
            var job = processingContext.Command;

            var messageLog = new ValidationLog();
            // Validation reuses the job's context types but with one degree of parallelism and a
            // token that never cancels, since nothing runs here.
            var context = new TaskSchedulerContext(work, resolver, messageLog, log, 1, CancellationToken.None);
            var executionContext = new JobExecutionContext(processingContext, context);

            var objectPath = Messages.Command + " \"" + job.Name + "\" > " + Messages.Options;

            if (processingContext.Arguments?.Count > 0)
            {
                // Supplied arguments are checked against the command's parameters before required
                // ones are checked for absence.
                var result = JobExecutionTask.ValidateArguments(job, processingContext.Arguments.Values);

                if (!result.IsValid)
                {
                    messageLog.Add(result, objectPath);
                }
            }

            if (job.Parameters != null)
            {
                var missingParameters = job.Parameters
                     .Where(sa => sa.IsRequired && !processingContext.Arguments.ContainsKey(sa.Name))
                     .ToArray();

                if (missingParameters.Length > 0)
                {
                    JobExecutionTask.AddMissingArgumentsError(missingParameters, messageLog, objectPath);
                }
            }

            // Argument or missing-parameter errors return early, so the job's own Validate only
            // runs once its inputs are complete.
            if (!messageLog.IsValid)
            {
                return messageLog;
            }

            {
                // The block scope lets this result reuse the name of the argument result above.
                var result = job.Validate(executionContext);

                if (!result.IsValid)
                {
                    messageLog.Add(result, Messages.Job + " \"" + job.Name + "\"");
                }
            }

            return messageLog;
        }

        private void AddBooleanExplanation(StringBuilder builder)
            => builder.AppendColumn(Messages.BooleanDescription, 2, GetColumnWidth(2));

        private void AddDecimalExplanation(StringBuilder builder)
            => builder.AppendColumn(Messages.DecimalDescription, 2, GetColumnWidth(2));

        private void AddIntegerExplanation(StringBuilder builder)
        {
            var cultureInfo = processingContext.UIContext.FormatProvider;
            // "#,#" inserts the culture's group separators, e.g. 2,147,483,647 under en-US.
            var explanation = string.Format(Messages.IntegerDescription, int.MinValue.ToString("#,#", cultureInfo), int.MaxValue.ToString("#,#", cultureInfo));

            builder.AppendColumn(explanation, 2, GetColumnWidth(2));
        }

        private void AddLongExplanation(StringBuilder builder)
        {
            var cultureInfo = processingContext.UIContext.FormatProvider;
            var explanation = string.Format(Messages.LargeNumberDescription, long.MinValue.ToString("#,#", cultureInfo), long.MaxValue.ToString("#,#", cultureInfo));

            builder.AppendColumn(explanation, 2, GetColumnWidth(2));
        }

        private void AddStringExplanation(StringBuilder builder)
            => builder.AppendColumn(Messages.StringDescription, 2, GetColumnWidth(2));

        private void AddTimeSpanExplanation(StringBuilder builder)
        {
            var width = GetColumnWidth(2);

            builder.AppendColumn(Messages.TimeSpanDescription, 2, width);

            // The sample lines are indented to 4, two columns deeper than the description.
            width = width + 2;

            // Each sample pairs a TimeSpan text with its meaning, running from milliseconds down
            // to a bare day count.
            builder.AppendColumn("00:00:00.007   7 " + Messages.MillisecondsWord, 4, width);
            builder.AppendColumn("00:00:14       14 " + Messages.SecondsWord, 4, width);
            builder.AppendColumn("00:21          21 " + Messages.MinutesWord, 4, width);
            builder.AppendColumn("12:00          12 " + Messages.HoursWord, 4, width);
            builder.AppendColumn("31             31 " + Messages.DaysWord, 4, width);
        }

        private void AddUuidExplanation(StringBuilder builder)
        {
            var width = GetColumnWidth(2);

            builder.AppendColumn(Messages.UuidDescription, 2, width);

            width = width + 2;

            // A new Guid is generated for each format, so the samples differ on every call.
            GuidFormatSpecifiers.ForEach(f => builder.AppendColumn(Guid.NewGuid().ToString(f), 4, width));
        }

        private void AddDateTimeExplanation(StringBuilder builder)
        {
            var width = GetColumnWidth(2);

            builder.AppendColumn(Messages.DateTimeDescription, 2, width);

            width = width + 2;

            // Samples use the current local time, so the text changes on each call.
            DateTimeFormatSpecifiers.ForEach(f => builder.AppendColumn(DateTime.Now.ToString(f), 4, width));
        }

        private void AddEnumExplanation(StringBuilder builder, Type enumType)
        {
            builder.AppendLine(Messages.AvailableOptions + ":");
            builder.AppendLine();

            // Values are sorted by name so the list order does not depend on the enum's numeric
            // values.
            var items = Enum.GetValues(enumType)
                .Cast<Enum>()
                .Select(e => new { Name = e.ToString(), Description = e.ToDisplayString() })
                .OrderBy(e => e.Name)
                .ToArray();


            // The column is the longest value name plus 5, which covers the "* " bullet and a gap;
            // e.g. "Verbose" (7) gives 12.
            var key = items.Aggregate(string.Empty, (max, cur) =>
                max.Length >= cur.Name.Length ? max : cur.Name)
                .Length + 5;

            var width = GetColumnWidth(key);

            foreach (var item in items)
            {
                // When the display text equals the name, the description column is left empty
                // rather than repeating it.
                builder.AppendItem("* " + item.Name, item.Description != item.Name ? item.Description : string.Empty, key, width);
            }
        }


        private void AddSupportedValueList(StringBuilder builder, CommandParameter parameter)
        {
            var items = parameter.GetSupportedValues();

            // With no supported values, nothing is written, not even the heading.
            if (items.Length == 0)
            {
                return;
            }

            builder.AppendLine(Messages.AvailableOptions + ":");
            builder.AppendLine();

            // Same column rule as the enum list: the longest name plus 5.
            var key = items.Aggregate(string.Empty, (max, cur) =>
                max.Length >= cur.Name.Length ? max : cur.Name)
                .Length + 5;

            var width = GetColumnWidth(key);

            foreach (var item in items)
            {
                builder.AppendItem("* " + item.Name, item.Description != item.Name ? item.Description : string.Empty, key, width);
            }
        }

        private static string CreateCommandSyntaxLine(Command job, CliSettings style)
        {
            var builder = new StringBuilder();

            // The line starts with the entry assembly's name, then the command name, e.g. "tool
            // copy".
            builder.Append((Assembly.GetEntryAssembly().GetName().Name ?? ""));
            builder.Append(' ');
            builder.Append(job.Name);

            if (job.Parameters.Count == 0)
            {
                // A command without parameters gets a trailing line break here; the path with
                // parameters returns without one.
                builder.AppendLine();

                return builder.ToString();
            }

            // Write all parameters of job
            foreach (var param in job.Parameters)
            {
                builder.Append(' ');

                // Optional parameters are wrapped in brackets, e.g. "[--verbose <type>]", while
                // required ones appear bare.
                if (!param.IsRequired)
                {
                    builder.Append('[');
                }

                if (!param.IsPositional)
                {
                    builder.Append(param.Name.Length == 1 ? style.PrefixShort : style.PrefixLong);
                }

                builder.Append(param.Name);

                // String parameters show their supported values, when they have any, as optional,
                // since other values are also allowed; enum values are required choices.
                if (param.Type == ParameterType.StringParameter && param.GetSupportedValues().Length > 0)
                {
                    builder.Append('[');
                    builder.Append(style.Separator);
                    builder.Append("(" + string.Join("|", param.GetSupportedValues().Select(sv => sv.Name)) + ")");
                    builder.Append(']');
                }
                else if (param.Type == ParameterType.EnumParameter)
                {
                    builder.Append(style.Separator);
                    builder.Append("(" + string.Join("|", param.GetSupportedValues().Select(sv => sv.Name)) + ")");
                }
                else if (!param.IsPositional)
                {
                    builder.Append(style.Separator);
                    builder.Append(param.TypeUiName);
                }

                if (!param.IsRequired)
                {
                    builder.Append(']');
                }
            }

            return builder.ToString();
        }

        private int GetColumnWidth(int margin)
        {
            // An input provider's window width takes precedence over the console's.
            if (processingContext.UIContext.InputProvider != null)
            {
                // The width is the window minus margin minus 3, held between 30 and 120; e.g. a
                // 100-column window with margin 10 gives 87.
                return Math.Min(120, Math.Max(30, processingContext.UIContext.InputProvider.WindowWidth - margin - 3));
            }

            if (Environment.UserInteractive && !Console.IsOutputRedirected)
            {
                return Math.Min(120, Math.Max(30, Console.WindowWidth - margin - 3));
            }

            // Redirected or non-interactive output gets a fixed 80 columns, whatever the margin.
            return 80;
        }

        public static CliSettings GetCommandLineSettings(Interactive.CommandLineStyle cliStyle)
        {
            switch (cliStyle)
            {
                case Interactive.CommandLineStyle.Dos:
                    return DosSettings;

                case Interactive.CommandLineStyle.Posix:
                    return PosixSettings;

                // Any style other than Dos or Posix falls back to the portable settings,
                // "-name=value".
                default:
                    return PortableSettings;
            }
        }

        internal static StringComparison GetStringComparison(bool isCaseSensitive)
            => isCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

        private CliSettings GetCommandlineSettings()
        {
            return GetCommandLineSettings(processingContext.UIContext.CommandLineStyle);
        }

        /// <summary>
        /// Holds the prefix and separator for one command-line style; instances are created only by
        /// the static fields above.
        /// </summary>
        internal class CliSettings
        {
            public CliSettings(string prefixLong, string prefixShort, char separator)
            {
                this.PrefixLong = prefixLong;
                this.PrefixShort = prefixShort;
                this.Separator = separator;
            }

            public string PrefixLong { get; }

            public string PrefixShort { get; }

            public char Separator { get; }
        }
    }
}
