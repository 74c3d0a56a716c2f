using System;
using System.Globalization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class DateTimeParameter : CommandParameter
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public DateTimeParameter()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public DateTimeParameter(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ParameterType.DateTimeParameter"/>
        internal override ParameterType Type => ParameterType.DateTimeParameter;

        /// <inheritdoc cref="CommandParameter"/>
        internal override string TypeUiName => Messages.DateTimeWord;

        /// <inheritdoc/>
        internal override PassedArgument CreateExplanationArgument()
        {
            return new DateTimeArgument(this, default, true);
        }

        /// <inheritdoc/>
        internal override PassedArgument CreateArgument(string value, IFormatProvider formatProvider)
        {
            // A blank value is rejected up front, so a missing date reports a clearer message than
            // a parse failure.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // Whitespace is allowed anywhere in the value. A value without a zone is marked local.
            // With NoCurrentDateDefault, a time-only value such as "10:30" gets the date
            // 0001-01-01 instead of today. A null provider means the current culture.
            if (!DateTime.TryParse(value, formatProvider, DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite
                | DateTimeStyles.AssumeLocal | DateTimeStyles.NoCurrentDateDefault, out DateTime actualValue))
            {
                throw new CommandProcessingException(string.Format(Messages.CannotResolveArgument, value));
            }

            return new DateTimeArgument(this, actualValue);
        }
    }
}
