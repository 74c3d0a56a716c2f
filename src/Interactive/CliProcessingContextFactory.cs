using System;
using System.Collections.Generic;
using Solid.Commands.Work;

namespace Solid.Commands.Interactive
{
    /// <summary>Factory for <see cref="ICommandProcessingContext"/>. Used internal for the command-line-interface and its own work-definition control file.</summary>
    public class CliProcessingContextFactory
    {
        /// <summary>Constructor setting the main definition.</summary>
        /// <param name="workDefinition">The work definition.</param>
        /// <param name="uiContext">Context for users input- and output.</param>
        /// <exception cref="ArgumentNullException">Throws exception, if parameter <paramref name="workDefinition"/> is null,</exception>
        /// <exception cref="ArgumentNullException">Throws exception, if parameter <paramref name="uiContext"/> is null,</exception>
        public CliProcessingContextFactory(WorkDefinition workDefinition, IUserInterfaceContext uiContext)
        {
            _workDefinition = workDefinition ?? throw new ArgumentNullException(nameof(workDefinition));
            _uiContext = uiContext ?? throw new ArgumentNullException(nameof(uiContext));
        }

        /// <summary>Constructor setting the main definition.</summary>
        /// <param name="workDefinition">The work definition.</param>
        /// <param name="commandlineStyle">The style of command-lines.</param>
        /// <param name="culture">Culture for displaying and converting strings in the console.</param>
        /// <param name="userInputProvider">Optional external provider for user input.</param>
        public CliProcessingContextFactory(WorkDefinition workDefinition, CommandLineStyle commandlineStyle, System.Globalization.CultureInfo culture, IUserInputProvider userInputProvider = null) 
            : this(workDefinition, new UserInterfaceContext(commandlineStyle, culture, userInputProvider))
        {
        }
        
        /// <summary>Constructor setting the main definition.</summary>
        /// <param name="workDefinition">The work definition.</param>
        /// <param name="commandlineStyle">The style of command-lines.</param>
        public CliProcessingContextFactory(WorkDefinition workDefinition, CommandLineStyle commandlineStyle)
            : this(workDefinition, commandlineStyle, System.Globalization.CultureInfo.CurrentCulture, null)
        {
        }

        /// <summary>Creates an instance of <see cref="ICommandProcessingContext"/> by the whole passed command-line.</summary>
        /// <returns>Implementation of <see cref="ICommandProcessingContext"/>.</returns>
        public ICommandProcessingContext Create()
        {
            return Create(GetCommandLine(Environment.CommandLine));
        }

        /// <summary>Creates an instance of <see cref="ICommandProcessingContext"/> by the given command-line.</summary>
        /// <returns>Implementation of <see cref="ICommandProcessingContext"/>.</returns>
        /// <exception cref="CommandlineArgumentException">Throws exception, if the command-line does not constitute a valid job-authorization or job-declaration.</exception>
        public ICommandProcessingContext Create(string commandLine)
        {
            // An empty, null or blank command line falls back to help instead of failing.
            if (string.IsNullOrWhiteSpace(commandLine)) return CommandProcessingContext.CreateHelpContext(_uiContext);

            // The blank check above guarantees a non-blank character, so this skip cannot run past
            // the end.
            int commandStart = 0;
            while (Char.IsWhiteSpace(commandLine[commandStart])) commandStart++;

            // The first character is taken as part of the command without the letter-or-digit
            // test; it is checked as a letter further down.
            int commandEnd = commandStart + 1;
            bool simpleCommandLine = true;
            while (commandEnd < commandLine.Length && !Char.IsWhiteSpace(commandLine[commandEnd]))
            {
                // Any character other than a letter or digit after the first marks the command as
                // invalid, but scanning continues so the full word appears in the message.
                if(!Char.IsLetterOrDigit(commandLine[commandEnd])) simpleCommandLine = false;
                commandEnd++;
            }

            string command = commandLine.Substring(commandStart, commandEnd - commandStart);
            // "?" and "Help" are accepted before the validity rule, which would reject both as too
            // short or non-alphanumeric.
            if (command == "?" || command.Equals("Help", StringComparison.InvariantCultureIgnoreCase))
                return CommandProcessingContext.CreateHelpContext(_uiContext);

            // A valid command starts with a letter, has at least two characters and contains only
            // letters and digits, e.g. "Run2" passes, "R" or "2Run" fail.
            if (!simpleCommandLine || command.Length <= 1 || !Char.IsLetter(command[0]))
                throw new CommandlineArgumentException(string.Format(Messages.CommandNotValid, command));

            ICommandProcessingContext context;
            // "Verify" is reserved, so a job with that name can never be selected from the command
            // line.
            if (command.Equals("Verify", StringComparison.InvariantCultureIgnoreCase))
            {
                context = CommandProcessingContext.CreateValidateContext(_uiContext);
            }
            else
            {
                var job = _workDefinition.FindJob(command);
                if (job == null) throw new CommandlineArgumentException(string.Format(Messages.JobNotFound, command));
                context = new CommandProcessingContext(job, _uiContext);
            }

            while (commandEnd < commandLine.Length && Char.IsWhiteSpace(commandLine[commandEnd])) commandEnd++;

            // Parameters are parsed only after the context exists because the parser needs the
            // context's job to resolve argument names.
            foreach (var arg in GetArguments(commandLine.Substring(commandEnd), context.Job)) context.AddParameter(arg);
            return context;
        }
        #region -- Implementation -------------------------------------
        readonly WorkDefinition _workDefinition;
        private readonly IUserInterfaceContext _uiContext;

        /// <summary>Gets the portion of "actual parameters" from the command-line.</summary>
        /// <returns>String containing the parameters..</returns>
        public static string GetCommandLine()
        {
            return GetCommandLine(Environment.CommandLine);
        }

        private static string GetCommandLine(string line)
        {
            // Null means no actual parameters, which Create turns into the help context.
            if (string.IsNullOrWhiteSpace(line)) return null;
            int start = 0;
            while (Char.IsWhiteSpace(line[start])) start++;
            // A quoted program path ends at its closing quote, not at a space inside it.
            bool quoted = false;
            for (; start < line.Length && (quoted || !Char.IsWhiteSpace(line[start])); start++) quoted ^= line[start] == '"';
            // A command line holding only the program path has no parameters.
            if (start == line.Length) return null;
            
            while (start < line.Length && Char.IsWhiteSpace(line[start])) start++;
            return line.Substring(start);
        }

        IEnumerable<PassedArgument> GetArguments(string arguments, Job job)
        {
            // Any style other than Dos or Posix falls through to the portable parser.
            switch (_uiContext.CommandLineStyle)
            {
                case CommandLineStyle.Dos:
                    return new DosCommandlineParser(arguments, job, _uiContext.FormatProvider).Parse();
                case CommandLineStyle.Posix:
                    return new PosixCommandlineParser(arguments, job, _uiContext.FormatProvider).Parse();
                default:
                    return new PortableCommandlineParser(arguments, job, _uiContext.FormatProvider).Parse();
            }
        }
        #endregion
    }
}
