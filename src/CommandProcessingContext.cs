/*
 * Builds the context for one command run: it holds the command, the arguments passed to it, and
 * the execution mode those arguments select. Each argument goes through AddArgument, which
 * resolves it to a declared parameter, checks it, and stores it under that parameter's name.
 * SynchronizeMode then updates the shared mode field after every accepted argument. Because name
 * lookup and dictionary keys both follow the UI context's case-sensitivity setting, "Count" and
 * "count" are the same key when case-insensitive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Solid.Commands.Interactive;
using Solid.Commands.Work;

namespace Solid.Commands
{
    [DebuggerDisplay("Mode = {" + nameof(Mode) + "}, Command = {Command}")]
    internal class CommandProcessingContext : ICommandProcessingContext
    {
        /// <summary>
        /// Used when matching argument names against parameter names and aliases, so lookup follows
        /// the same case rule as the dictionary.
        /// </summary>
        private readonly StringComparison comparisonType;
        private readonly Dictionary<string, PassedArgument> arguments;
        /// <summary>
        /// Starts as Execute and is only changed by SynchronizeMode.
        /// </summary>
        private ExecutionMode mode = ExecutionMode.Execute;

        public CommandProcessingContext(Command command, IUserInterfaceContext context)
        {
            this.Command = command ?? throw new ArgumentNullException(nameof(command));
            if (command.Name is null)
            {
                throw new ArgumentException(Messages.JobNameNotSpecified, nameof(command));
            }

            // A null context falls back to a default UserInterfaceContext.
            this.UIContext = context ?? new UserInterfaceContext();
            this.comparisonType = CommandProcessor.GetStringComparison(this.UIContext.IsCaseSensitive);
            this.arguments = new Dictionary<string, PassedArgument>(this.UIContext.IsCaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Arguments are added in sequence, so any rejected argument stops construction with an
        /// exception.
        /// </summary>
        public CommandProcessingContext(Command command, IEnumerable<PassedArgument> passedArguments, IUserInterfaceContext context = null)
            : this(command, context)
        {
            (passedArguments ?? throw new ArgumentNullException(nameof(passedArguments)))
                .ForEach(a => this.AddArgument(a));
        }

        public IReadOnlyDictionary<string, PassedArgument> Arguments => this.arguments;

        public Command Command { get; }

        public ExecutionMode Mode => this.mode;

        public IUserInterfaceContext UIContext { get; }

        public void AddArgument(PassedArgument argument)
        {
            if (argument is null)
            {
                throw new ArgumentNullException(nameof(argument));
            }

            if (argument.Name is null)
            {
                throw new ArgumentException(Messages.NameIsRequired, $"{nameof(argument)}.{nameof(PassedArgument.Name)}");
            }

            var parameterName = argument.Name;
            // Parameters declared on the command are searched first, then the generic ones, by
            // name or alias. A name matching neither list throws.
            var parameter = this.Command.Parameters?.FirstOrDefault(sa => parameterName.Equals(sa.Name, this.comparisonType) || parameterName.Equals(sa.AliasName, this.comparisonType))
                ?? CommandParameter.GenericParameters.FirstOrDefault(sa => parameterName.Equals(sa.Name, this.comparisonType) || parameterName.Equals(sa.AliasName, this.comparisonType))
                ?? throw new ArgumentException(string.Format(Messages.ArgumentNotSupported, parameterName));

            // Enum arguments must also match the parameter's subtype.
            if (argument.Type != parameter.Type
                || (argument.Type == ParameterType.EnumParameter && ((ISubType)argument).SubType != ((ISubType)parameter).SubType))
            {
                throw new ArgumentException(string.Format(Messages.ArgumentTypeMismatch, parameterName, this.Command.Name));
            }

            // A missing value is accepted only when an explanation is requested.
            if (!argument.IsExplanationRequested && argument.Value is null)
            {
                throw new ArgumentException(
                    string.Format(Messages.ParameterValueMissing, parameterName),
                    $"{nameof(argument)}.{nameof(PassedArgument.Value)}");
            }

            argument.RelatedParameter = parameter;
            // Stores the argument under the parameter's own name. For example, alias "c" for
            // "Count" is keyed as "Count", so passing both "c" and "Count" makes Add throw for a
            // duplicate key.
            argument.Name = parameter.Name;
            this.arguments.Add(argument.Name, argument);
            this.SynchronizeMode(argument, parameter);
        }

        private void SynchronizeMode(PassedArgument argument, CommandParameter parameter)
        {
            // An explanation request sets Explain regardless of the current mode.
            if (argument.IsExplanationRequested)
            {
                this.mode = ExecutionMode.Explain;
            }
            else if (argument.Type == ParameterType.BooleanParameter && (bool)argument.Value)
            {
                if (parameter.Name == CommandProcessor.HelpSwitchName)
                {
                    // Help replaces the mode only when the current mode is ordered at or below
                    // Help in ExecutionMode.
                    if (this.mode <= ExecutionMode.Help)
                    {
                        this.mode = ExecutionMode.Help;
                    }
                }
                else if (parameter.Name == CommandProcessor.ValidateSwitchName && this.mode == ExecutionMode.Execute)
                {
                    this.mode = ExecutionMode.Validate;
                }
            }
        }
    }
}
