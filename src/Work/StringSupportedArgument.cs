using System;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class StringSupportedArgument : SupportedArgument
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public StringSupportedArgument()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public StringSupportedArgument(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ArgumentType.StringArgument"/>
        internal override ArgumentType Type => ArgumentType.StringArgument;

        /// <inheritdoc cref="SupportedArgument"/>
        internal override string TypeUiName => Messages.TextWord;

        /// <inheritdoc/>
        public override PassedArgument CreateExplainRequestParameter()
        {
            return new StringPassedArgument
            {
                Name = Name,
                Explain = true
            };
        }

        /// <inheritdoc/>
        public override PassedArgument CreateParameter(string value, IFormatProvider formatProvider)
        {
            // A blank value is rejected, so a bound text argument is never empty or whitespace
            // only.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // Only the ends are trimmed. "  a b " is stored as "a b", with inner spacing kept.
            return new StringPassedArgument
            {
                Name = Name,
                SerializableValue = value.Trim()
            };
        }
    }
}
