using System;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class UuidSupportedArgument : SupportedArgument
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public UuidSupportedArgument()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public UuidSupportedArgument(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ArgumentType.UuidArgument"/>
        internal override ArgumentType Type => ArgumentType.UuidArgument;

        /// <inheritdoc cref="SupportedArgument"/>
        internal override string TypeUiName => Messages.GuidWord;

        /// <inheritdoc/>
        public override PassedArgument CreateExplainRequestParameter()
        {
            return new UuidPassedArgument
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

            // Guid.TryParse takes the N, D, B, P and X layouts, e.g. with or without braces and
            // hyphens. It does not depend on culture, so formatProvider plays no part here.
            if (!Guid.TryParse(value, out Guid actualValue))
            {
                throw new CommandProcessingException(string.Format(Messages.CannotResolveArgument, value));
            }

            return new UuidPassedArgument
            {
                Name = Name,
                SerializableValue = actualValue
            };
        }
    }
}
