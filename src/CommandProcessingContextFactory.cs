using System;
using System.Collections.Generic;
using System.Globalization;
using Solid.Commands.Interactive;
using Solid.Commands.Work;

namespace Solid.Commands
{
    /// <summary>
    /// Factory to create command processing contexts from a lines
    /// </summary>
    public class CommandProcessingContextFactory
    {
        #region Private fields
        private readonly WorkDefinition workDefinition;
        private readonly IUserInterfaceContext uiContext;
        #endregion Private fields

        #region Construction and destruction
        /// <summary>
        /// Initializes an instance of the class
        /// </summary>
        /// <param name="workDefinition">Work definition object</param>
        /// <param name="uiContext">UI context object</param>
        public CommandProcessingContextFactory(WorkDefinition workDefinition, IUserInterfaceContext uiContext)
        {
            this.workDefinition = workDefinition ?? throw new ArgumentNullException(nameof(workDefinition));
            this.uiContext = uiContext ?? throw new ArgumentNullException(nameof(uiContext));
        }

        /// <summary>
        /// Initializes an instance of the class
        /// </summary>
        /// <param name="workDefinition">Definition of the work capabilities</param>
        /// <param name="commandlineStyle">The command-line style to be used</param>
        /// <param name="format">The commands format</param>
        /// <param name="isCaseSensitive">Indicates whether the command parser is case sensitive</param>
        /// <param name="culture">Culture</param>
        /// <param name="userInputProvider">Provider of user input additional to standard input streams</param>
        public CommandProcessingContextFactory(WorkDefinition workDefinition, Interactive.CommandLineStyle commandlineStyle, CommandFormat format, bool isCaseSensitive
            , CultureInfo culture, IUserInputProvider userInputProvider = default)
            : this(workDefinition, new UserInterfaceContext(commandlineStyle, format, isCaseSensitive, culture, userInputProvider))
        {
        }

        /// <summary>
        /// Initializes an instance of the class
        /// </summary>
        /// <param name="workDefinition">Definition of the work capabilities</param>
        /// <param name="commandlineStyle">The command-line style to be used</param>
        /// <param name="format">The command format</param>
        /// <param name="isCaseSensitive">Indicates whether the command parser is case sensitive</param>
        public CommandProcessingContextFactory(WorkDefinition workDefinition, Interactive.CommandLineStyle commandlineStyle, CommandFormat format, bool isCaseSensitive = false)
            : this(workDefinition, commandlineStyle, format, isCaseSensitive, CultureInfo.CurrentCulture)
        {
        }
        #endregion Construction and destruction

        #region Public methods
        /// <summary>
        /// Creates an object by using the application command-line
        /// </summary>
        /// <returns>Created instance of command processing context</returns>
        public ICommandProcessingContext Create() => this.Create(GetCommandLine(Environment.CommandLine));

        /// <summary>
        /// Creates an object by using the command-line specified in the parameter
        /// </summary>
        /// <param name="commandLine">The command-line to be used</param>
        /// <returns>Created instance of command processing context</returns>
        /// <exception cref="CommandlineArgumentException"><paramref name="commandLine"/> is <see langword="null"/> and the help feature is not registered or the command is not valid. See properties for more details.</exception>
        /// <exception cref="CommandProcessingException">The command is not valid</exception>
        public ICommandProcessingContext Create(string commandLine)
        {
            // An empty or blank line means no command, so it falls back to the help command when
            // one exists.
            if (string.IsNullOrWhiteSpace(commandLine))
            {
                return this.ReturnHelpOrThrowException();
            }

            var currentPosition = 0;
            // A malformed first word stops parsing at once; nextWord may be empty here if only
            // whitespace remained.
            if (!TryGetNextWord(commandLine, ref currentPosition, out var nextWord))
            {
                throw new CommandlineArgumentException(string.Format(Messages.CommandNotValid, nextWord));
            }

            // The single-word form is tried first in every format, so a one-word command shadows
            // any two-word reading that starts with the same word.
            var command = this.workDefinition.FindCommand(nextWord, this.uiContext.IsCaseSensitive);
            if (command is object)
            {
                return this.CreateCommandWithArguments(command, commandLine, ref currentPosition);
            }

            switch (this.uiContext.Format)
            {
                case CommandFormat.VerbAndSubject:
                    return this.CreateCommandFromVerbAndSubject(nextWord, commandLine, ref currentPosition);
                case CommandFormat.SubjectAndVerb:
                    return this.CreateCommandFromSubjectAndVerb(nextWord, commandLine, ref currentPosition);
                default:
                    throw new CommandProcessingException(string.Format(Messages.CommandNotValid, nextWord));
            }
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Input "user add" is looked up as "add user"; the verb-first name is always the
        /// registered key.
        /// </summary>
        private CommandProcessingContext CreateCommandFromSubjectAndVerb(string subject, string commandLine, ref int currentPosition)
        {
            if (!TryGetNextWord(commandLine, ref currentPosition, out var nextWord))
            {
                throw new CommandlineArgumentException(string.Format(Messages.CommandNotValid, string.Join(" ", subject, nextWord)));
            }

            // The key is built verb-first, with the second word typed treated as the verb.
            var command = this.workDefinition.FindCommand(string.Join(" ", nextWord, subject), this.uiContext.IsCaseSensitive) ?? throw new CommandProcessingException(
                string.Format(Messages.CommandNotValid, string.Join(" ", nextWord, subject)));

            return this.CreateCommandWithArguments(command, commandLine, ref currentPosition);
        }
        /// <summary>
        /// Input "add user" is looked up directly as "add user".
        /// </summary>
        private CommandProcessingContext CreateCommandFromVerbAndSubject(string verb, string commandLine, ref int currentPosition)
        {
            if (!TryGetNextWord(commandLine, ref currentPosition, out var nextWord))
            {
                throw new CommandlineArgumentException(string.Format(Messages.CommandNotValid, string.Join(" ", verb, nextWord)));
            }

            var commandName = string.Join(" ", verb, nextWord);
            var command = this.workDefinition.FindCommand(commandName, this.uiContext.IsCaseSensitive) ?? throw new CommandProcessingException(string.Format(Messages.CommandNotValid, commandName));

            return this.CreateCommandWithArguments(command, commandLine, ref currentPosition);
        }

        private CommandProcessingContext CreateCommandWithArguments(Command command, string commandLine, ref int currentPosition)
        {
            // Whitespace is skipped so the argument parser gets text that starts at the first
            // argument.
            while (currentPosition < commandLine.Length && char.IsWhiteSpace(commandLine[currentPosition]))
            {
                currentPosition++;
            }

            var result = new CommandProcessingContext(command, this.uiContext);
            var cmp = CommandProcessor.GetStringComparison(this.uiContext.IsCaseSensitive);
            // The parser is chosen from the command-line style; each parsed argument goes through
            // AddArgument, so the first invalid or duplicate one throws.
            foreach (var passedArgument in this.GetArguments(commandLine.Substring(currentPosition), result.Command, cmp))
            {
                result.AddArgument(passedArgument);
            }

            return result;
        }

        /// <summary>
        /// Returns false at the end of input, or when the word is shorter than two characters, does
        /// not start with a letter, or holds a character after the first that is not a letter or
        /// digit. lastPosition always moves past the word that was read.
        /// </summary>
        private static bool TryGetNextWord(string commandLine, ref int lastPosition, out string nextWord)
        {
            var currentPosition = lastPosition;
            for (; currentPosition < commandLine.Length && char.IsWhiteSpace(commandLine[currentPosition]); currentPosition++)
            {
            }

            if (currentPosition >= commandLine.Length)
            {
                lastPosition = currentPosition;
                nextWord = string.Empty;
                return false;
            }

            // The first character is checked only by the letter test on the result, so "1ab" is
            // read in full and then rejected.
            lastPosition = currentPosition + 1;
            var valid = true;
            for (; lastPosition < commandLine.Length && !char.IsWhiteSpace(commandLine[lastPosition]); lastPosition++)
            {
                if (!char.IsLetterOrDigit(commandLine[lastPosition]))
                    valid = false;
            }

            nextWord = commandLine.Substring(currentPosition, lastPosition - currentPosition);
            // For "add user", starting at 0 gives "add" and leaves lastPosition at 3.
            return valid && nextWord.Length > 1 && char.IsLetter(nextWord[0]);
        }

        private CommandProcessingContext ReturnHelpOrThrowException()
        {
            if (this.workDefinition.HelpCommand is object)
            {
                return new CommandProcessingContext(this.workDefinition.HelpCommand, this.uiContext);
            }

            throw new CommandlineArgumentException(Messages.CommandIsRequired);
        }

        /// <summary>
        /// Gets a command-line using <see cref="Environment.CommandLine"/>
        /// </summary>
        /// <returns>An application command-line without the application name</returns>
        public static string GetCommandLine() => GetCommandLine(Environment.CommandLine);

        /// <summary>
        /// Drops the first token, the program name, and the whitespace after it; returns null when
        /// nothing follows it, which Create handles as an empty line.
        /// </summary>
        private static string GetCommandLine(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                return null;
            }

            int pos = 0;
            // No bounds check is needed here because a line that is not blank always holds a
            // non-whitespace character.
            for (; char.IsWhiteSpace(line[pos]); pos++)
            {
            }

            // A quoted program path, such as "C:\Program Files\app.exe", ends at its closing quote.
            var quoted = false;
            for (; pos < line.Length && (quoted || !char.IsWhiteSpace(line[pos])); pos++)
            {
                quoted ^= line[pos] == '"';
            }

            // A line with only the program name returns null instead of an empty string.
            if (pos == line.Length)
            {
                return null;
            }

            while (pos < line.Length && char.IsWhiteSpace(line[pos]))
            {
                pos++;
            }

            return line.Substring(pos);
        }

        private IEnumerable<PassedArgument> GetArguments(string arguments, Command command, StringComparison comparisonType)
        {
            switch (this.uiContext.CommandLineStyle)
            {
                // Any style other than Dos or Posix falls through to the portable parser.
                case Interactive.CommandLineStyle.Dos:
                    return new DosCommandlineParser(command, this.uiContext.FormatProvider, comparisonType).Parse(arguments);
                case Interactive.CommandLineStyle.Posix:
                    return new PosixCommandlineParser(command, this.uiContext.FormatProvider, comparisonType).Parse(arguments);
                default:
                    return new PortableCommandlineParser(command, this.uiContext.FormatProvider, comparisonType).Parse(arguments);
            }
        }
        #endregion Private methods
    }
}
