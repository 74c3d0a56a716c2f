using System;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class BooleanSupportedArgument : SupportedArgument
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public BooleanSupportedArgument()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public BooleanSupportedArgument(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ArgumentType.BooleanArgument"/>
        internal override ArgumentType Type => ArgumentType.BooleanArgument;

        /// <inheritdoc cref="SupportedArgument"/>
        internal override string TypeUiName => Messages.BooleanWord;

        /// <inheritdoc/>
        public override PassedArgument CreateExplainRequestParameter()
        {
            return new BooleanPassedArgument
            {
                Name = Name,
                Explain = true
            };
        }

        /// <inheritdoc/>
        public override PassedArgument CreateParameter(string value, IFormatProvider formatProvider)
        {
            // A null value yields true, so a switch given without a value reads as set.
            bool actualValue = true;

            if (value != null)
            {
                // Only "true" or "false" are accepted, in any case and with surrounding
                // whitespace. An empty string is not null and fails here, as does "yes".
                if (!bool.TryParse(value, out actualValue))
                {
                    throw new CommandProcessingException(string.Format(Messages.CannotResolveArgument, value));
                }
            }

            return new BooleanPassedArgument
            {
                Name = Name,
                SerializableValue = actualValue
            };
        }
    }
}
