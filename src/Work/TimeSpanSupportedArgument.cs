using System;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class TimeSpanSupportedArgument : SupportedArgument
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public TimeSpanSupportedArgument()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public TimeSpanSupportedArgument(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ArgumentType.TimeSpanArgument"/>
        internal override ArgumentType Type => ArgumentType.TimeSpanArgument;

        /// <inheritdoc cref="SupportedArgument"/>
        internal override string TypeUiName => Messages.DurationWord;

        /// <inheritdoc/>
        public override PassedArgument CreateExplainRequestParameter()
        {
            return new TimeSpanPassedArgument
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

            // The expected layout is [-][d.]hh:mm[:ss[.fraction]], with the fraction separator
            // taken from the provider. A bare number is read as days, so "5" means five days, not
            // seconds. Text such as "25:00" fails because hours exceed 23.
            if (!TimeSpan.TryParse(value, formatProvider, out TimeSpan actualValue))
            {
                throw new CommandProcessingException(string.Format(Messages.CannotResolveArgument, value));
            }

            return new TimeSpanPassedArgument
            {
                Name = Name,
                Value = actualValue
            };
        }
    }
}
