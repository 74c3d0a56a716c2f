using System;
using System.Globalization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class LongParameter : CommandParameter
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public LongParameter()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public LongParameter(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ParameterType.LongParameter"/>
        internal override ParameterType Type => ParameterType.LongParameter;

        /// <inheritdoc cref="CommandParameter"/>
        internal override string TypeUiName => Messages.LargeNumberWord;

        /// <inheritdoc/>
        internal override PassedArgument CreateExplanationArgument()
        {
            return new LongArgument(this, default, true);
        }

        /// <inheritdoc/>
        internal override PassedArgument CreateArgument(string value, IFormatProvider formatProvider)
        {
            // A blank value is rejected before parsing, so empty input gets its own message.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // These are the same styles as the integer argument, with a 64-bit range. "1,000"
            // gives 1000 with an invariant provider, and "1.5" fails. Text past
            // 9223372036854775807 fails rather than overflowing.
            if (!long.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign
                | NumberStyles.AllowTrailingWhite, formatProvider, out long actualValue))
            {
                throw new CommandProcessingException(string.Format(Messages.CannotResolveArgument, value));
            }

            return new LongArgument(this, actualValue);
        }
    }
}
