using System;
using System.Globalization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class DecimalSupportedArgument : SupportedArgument
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public DecimalSupportedArgument()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public DecimalSupportedArgument(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ArgumentType.DecimalArgument"/>
        internal override ArgumentType Type => ArgumentType.DecimalArgument;

        /// <inheritdoc cref="SupportedArgument"/>
        internal override string TypeUiName => Messages.DecimalWord;

        /// <inheritdoc/>
        public override PassedArgument CreateExplainRequestParameter()
        {
            return new DecimalPassedArgument
            {
                Name = Name,
                Explain = true
            };
        }

        /// <inheritdoc/>
        public override PassedArgument CreateParameter(string value, IFormatProvider formatProvider)
        {
            // A blank value is rejected before parsing, so empty input gets its own message.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // NumberStyles.Number allows surrounding whitespace, leading or trailing sign, a
            // decimal point and group separators, but no exponent or currency symbol. With an
            // invariant provider, "1,234.5" gives 1234.5. Under a culture that uses a comma for
            // decimals, the same text reads differently.
            if (!decimal.TryParse(value, NumberStyles.Number, formatProvider, out decimal actualValue))
            {
                throw new CommandProcessingException(string.Format(Messages.CannotResolveArgument, value));
            }

            return new DecimalPassedArgument
            {
                Name = Name,
                SerializableValue = actualValue
            };
        }
    }
}
