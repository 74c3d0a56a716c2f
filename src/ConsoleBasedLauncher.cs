using System;
using System.Globalization;
using System.Threading;
using Solid.Commands.Diagnostics;
using Solid.Commands.Interactive;
using Solid.Commands.Validation;
using Solid.Commands.Work;

namespace Solid.Commands
{
    /// <summary>
    /// A wrapper for starting command processing with instances of default classes for a console-based application.
    /// </summary>
    /// <remarks>
    /// Use this class as a starting point for a command processor.
    /// </remarks>
    public class ConsoleBasedLauncher
    {
        readonly IWorkProvider workProvider;
        readonly IObjectResolver objectResolver;
        readonly CultureInfo culture;
        readonly IUserInterfaceContext uiContext;
        readonly ILogger log;
        readonly bool isVerbose;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="workProvider">An interface to provide the command text, actions and executable </param>
        /// <param name="commandLineStyle">The style prefix for command line arguments.</param>
        /// <param name="userInputProvider">The implementation of </param>
        /// <param name="objectResolver">The object resolver that provides the target objects for actions.</param>
        /// <param name="log">Sets the logger to use to write messages to.</param>
        /// <param name="isVerbose">
        /// True to force detailed output messages displaying additional information; otherwise, false.
        /// Detailed output is always enabled when a command is displaying supporting information (Help,
        /// Explain or Validate modes).
        /// </param>
        /// <param name="culture">The culture</param>
        public ConsoleBasedLauncher(IWorkProvider workProvider, Interactive.CommandLineStyle? commandLineStyle = null,
            CommandFormat format = CommandFormat.SingleCommandOnly, bool isCaseSensitive = false, CultureInfo culture = null,
            IUserInputProvider userInputProvider = null, IObjectResolver objectResolver = null,
            ILogger log = null, bool isVerbose = false)
        {
            this.workProvider = workProvider ?? throw new ArgumentNullException(nameof(workProvider));

            // Without a style the operating system's is used, with the given format and case sensitivity.
            this.uiContext = new UserInterfaceContext(commandLineStyle ?? UserInterfaceContext.OSCommandLineStyle, format,
                    isCaseSensitive, culture, userInputProvider);

            this.objectResolver = objectResolver ?? VoidObjectResolver.Instance;
            this.culture = culture;

            // use constructor with culture instead of the properties so when null value is provided it will use
            // the current culture instead of the invariant.
            this.log = log ?? new ConsoleLogger(culture, LogWriterLevel.Info);
            this.isVerbose = isVerbose;
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="workProvider">An interface to provide the command text, actions and executable </param>
        /// <param name="objectResolver">The object resolver that provides the target objects for actions.</param>
        /// <param name="log">Sets the logger to use to write messages to.</param>
        /// <param name="isVerbose">
        /// True to force detailed output messages displaying additional information; otherwise, false.
        /// Detailed output is always enabled when a command is displaying supporting information (Help,
        /// Explain or Validate modes).
        /// </param>
        public ConsoleBasedLauncher(IWorkProvider workProvider, IUserInterfaceContext uiContext, IObjectResolver objectResolver = null, ILogger log = null, bool isVerbose = false)
        {
            this.workProvider = workProvider ?? throw new ArgumentNullException(nameof(workProvider));
            this.uiContext = uiContext;
            this.culture = CultureInfo.CurrentCulture;
            this.objectResolver = objectResolver ?? VoidObjectResolver.Instance;
            this.log = log ?? new ConsoleLogger(culture, LogWriterLevel.Info);
            this.isVerbose = isVerbose;
        }

        /// <summary>
        /// Processes the command line, using the workprovider for the other details.
        /// </summary>
        /// <returns>The exit code</returns>
        public int ProcessCommandLine()
        {
            // Uses 32 as the degree of parallelism, no timeout and a token that can never be
            // canceled, so the processor's timeout overload is chosen in Execute.
            return SafelyProcess(work => new CommandProcessingContextFactory(work, uiContext).Create(), 32, null, CancellationToken.None);
        }

        /// <summary>
        /// Processes the command line, using the workprovider for the other details.
        /// </summary>
        /// <param name="maxDegreeOfParallellism">Maximum number of concurrent operations allowed.</param>
        /// <param name="cancellationToken">The token to observe</param>
        /// <returns>The exit code</returns>
        public int ProcessCommandLine(int maxDegreeOfParallellism, CancellationToken cancellationToken)
        {
            return SafelyProcess(work => new CommandProcessingContextFactory(work, uiContext).Create(), maxDegreeOfParallellism, null, cancellationToken);
        }

        /// <summary>
        /// Processes the command line and exceptions encountered during execution.
        /// </summary>
        /// <returns>A number indicating the process execution result or action result when used internally; 
        /// 0 for success, 1 when a cancel was issued,  8 for a user-error or 16 when a fatal exception occured.</returns>
        /// <seealso cref="ProcessCommandLine()"/>
        public int SafelyProcessCommandLine()
        {
            try
            {
                // The catch order matters: the two user-error exceptions must be caught before the
                // general Exception handler, and cancellation before AggregateException and
                // Exception.
                return ProcessCommandLine();
            }
            catch (Interactive.CommandlineArgumentException ex)
            {
                // user error
                return HandleErrorException(ex, string.Join(" ", Messages.InvalidSyntax, ex.Message));
            }
            catch (CommandProcessingException ex)
            {
                // user error (probably syntax error)
                return HandleErrorException(ex, ex.Message);
            }
            catch (OperationCanceledException)
            {
                // A canceled run is reported as a warning and maps to exit code 1, not as an
                // error.
                log.Warn(Messages.CommandIsCanceled);
                return 1;
            }
            catch (AggregateException ex)
            {
                // An AggregateException is logged through its own ToLogString overload, which
                // unwraps nested aggregates and reports a single inner exception directly.
                return HandleFatalException(ex, ExceptionExtensions.ToLogString(ex));
            }
            catch (Exception ex)
            {
                log.Warn(Messages.CommandAbortedUnexpectedly);
                return HandleFatalException(ex, ExceptionExtensions.ToLogString(ex));
            }
        }

        int HandleErrorException(Exception ex, string userMessage)
        {
            // Interactive users get only the short message, while background sessions log the full
            // exception so that the details reach the log.
            if (Environment.UserInteractive)
            {
                log.Warn(userMessage);
            }
            else
            {
                log.Error(ex);
            }
            // Exit code 8 marks a user error, such as a syntax mistake, as opposed to code 16 for
            // fatal failures.
            return 8; // errors in user's use of commands, e.g. typo's.
        }

        int HandleFatalException(Exception ex, string userMessage)
        {
            // As with user errors, interactive sessions see the formatted text and background
            // sessions log the exception object.
            if (Environment.UserInteractive)
            {
                log.Alarm(userMessage);
            }
            else
            {
                log.Alarm(ex);
            }
            return 16; // fatal, something is very wrong
        }

        /// <summary>
        /// Processes the provided command line, using the culture, objectresolver and other objects.
        /// </summary>
        /// <param name="commandLine">The command line as one string.</param>
        /// <returns>The exit code</returns>
        public int Process(string commandLine)
        {
            // A command line given as a string gets a degree of parallelism of 8, unlike the 32
            // used by ProcessCommandLine().
            return SafelyProcess(work => new CommandProcessingContextFactory(work, uiContext).Create(commandLine), 8, null, CancellationToken.None);
        }

        /// <summary>
        /// Processes the provided command line, using the culture, objectresolver and other objects.
        /// </summary>
        /// <param name="commandLine">The command line as one string.</param>
        /// <param name="maxDegreeOfParallellism">Maximum number of concurrent operations allowed.</param>
        /// <param name="cancellationToken">The token to observe</param>
        /// <returns>The exit code</returns>
        public int Process(string commandLine, int maxDegreeOfParallellism, CancellationToken cancellationToken)
        {
            return SafelyProcess(work => new CommandProcessingContextFactory(work, uiContext).Create(commandLine), maxDegreeOfParallellism, null, cancellationToken);
        }

        int SafelyProcess(Func<WorkDefinition, ICommandProcessingContext> createContext, int maxDegreeOfParallellism,
            TimeSpan? timeout, CancellationToken cancellationToken)
        {
            // The process-wide default cultures are saved here and restored in the finally block,
            // so threads created during processing use this.culture without the change outliving
            // the call. When this.culture is null, the defaults are cleared for the duration.
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            var cultureUi = CultureInfo.DefaultThreadCurrentUICulture;

            CultureInfo.DefaultThreadCurrentCulture = this.culture;
            CultureInfo.DefaultThreadCurrentUICulture = this.culture;
            try
            {
                var work = workProvider.GetWorkDefinition();
                var processingContext = createContext(work);

                // Only Execute mode runs the commands. Validate, Explain and Help go to
                // ShowDetails, which uses neither the parallelism, the timeout nor the token.
                return (processingContext.Mode == ExecutionMode.Execute) ?
                    Execute(processingContext, work, maxDegreeOfParallellism, timeout, cancellationToken) :
                    ShowDetails(processingContext, work);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = cultureUi;
            }
        }

        // main processing of the commands
        int Execute(ICommandProcessingContext processingContext, WorkDefinition work,
            int maxDegreeOfParallellism, TimeSpan? timeout, CancellationToken cancellationToken)
        {
            // Local time is used both for the logged start time and for the elapsed duration.
            var startTime = DateTime.Now;

            // more verbose output on user's request
            if (isVerbose)
            {
                log.Comment($"{Messages.Time}: {startTime} {TimeZoneInfo.Local.DisplayName}");
                log.Comment(Messages.IssuedCommandline + ": " + CommandProcessingContextFactory.GetCommandLine());
                log.Comment(Messages.ExecutingOnBehalfOf + " " + Environment.UserDomainName + "::" + Environment.UserName +
                    " (" + (Environment.UserInteractive ? Messages.UserInteractiveSession : Messages.BackgroundSession) + ").");
                log.Comment(Messages.CurrentCultureSetting + ": " + CultureInfo.CurrentCulture.DisplayName);
            }

            // The last argument is true when the launcher is not verbose.
            var processor = new CommandProcessor(processingContext, work, objectResolver,
                    log, !isVerbose);

            // A token that cannot be canceled selects the timeout overload instead, so callers of
            // the token overload never have their timeout applied.
            int result = cancellationToken.CanBeCanceled ?
                processor.Execute(maxDegreeOfParallellism, cancellationToken) :
                processor.Execute(maxDegreeOfParallellism, timeout);

            if (isVerbose)
            {
                log.Comment($"{Messages.TotalProcessingTime}: {TimeSpan.FromTicks(DateTime.Now.Ticks - startTime.Ticks)}");
            }
            return result;
        }

        int ShowDetails(ICommandProcessingContext processingContext, WorkDefinition work)
        {
            var processor = new CommandProcessor(processingContext, work, objectResolver);

            switch (processingContext.Mode)
            {
                case ExecutionMode.Validate:
                    var result = processor.Validate();
                    DisplayValidationResults(result);
                    // A failed validation returns 1, the same code that SafelyProcessCommandLine
                    // uses for cancellation.
                    return !result.IsValid ? 1 : 0;
                case ExecutionMode.Explain:
                    Console.WriteLine(processor.GetExplanation());
                    return 0;
                // Any mode other than Validate or Explain falls back to showing help.
                default:
                    Console.WriteLine(processor.GetHelp());
                    return 0;
            }
        }

        static void DisplayValidationResults(IValidationResult validationResult)
        {
            if (validationResult.IsValid)
            {
                Console.WriteLine(Messages.OK);
                return;
            }
            Console.WriteLine(Messages.Error);
            // Only entries of Warning level, as filtered by GetResults, are listed under the error
            // heading.
            foreach (var item in validationResult.GetResults(ValidationLevel.Warning))
            {
                Console.WriteLine("  " + item.ObjectName + ": " + item.Text);
            }
        }
    }
}
