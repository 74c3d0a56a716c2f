using System;
using System.Globalization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class IntegerParameter : CommandParameter
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public IntegerParameter()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public IntegerParameter(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ParameterType.IntegerParameter"/>
        internal override ParameterType Type => ParameterType.IntegerParameter;

        /// <inheritdoc cref="CommandParameter"/>
        internal override string TypeUiName => Messages.NumberWord;

        /// <inheritdoc/>
        internal override PassedArgument CreateExplanationArgument()
        {
            return new IntegerArgument(this, default, true);
        }

        /// <inheritdoc/>
        internal override PassedArgument CreateArgument(string value, IFormatProvider formatProvider)
        {
            // A blank value is rejected before parsing, so empty input gets its own message.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // These styles allow group separators and a trailing sign but no decimal point. With
            // an invariant provider, "1,000" gives 1000 and "5-" gives -5, while "1.0" fails.
            // Values outside the int range, such as "2147483648", fail instead of wrapping.
            if (!int.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign
                | NumberStyles.AllowTrailingWhite, formatProvider, out int actualValue))
            {
                throw new CommandProcessingException(string.Format(Messages.CannotResolveArgument, value));
            }

            return new IntegerArgument(this, actualValue);
        }
    }
}
