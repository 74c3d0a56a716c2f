using System;
using System.Globalization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class DecimalParameter : CommandParameter
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public DecimalParameter()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public DecimalParameter(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ParameterType.DecimalParameter"/>
        internal override ParameterType Type => ParameterType.DecimalParameter;

        /// <inheritdoc cref="CommandParameter"/>
        internal override string TypeUiName => Messages.DecimalWord;

        /// <inheritdoc/>
        internal override PassedArgument CreateExplanationArgument()
        {
            return new DecimalArgument(this, default, true);
        }

        /// <inheritdoc/>
        internal override PassedArgument CreateArgument(string value, IFormatProvider formatProvider)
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

            return new DecimalArgument(this, actualValue);
        }
    }
}
