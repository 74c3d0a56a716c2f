using System;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class BooleanParameter : CommandParameter
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public BooleanParameter()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public BooleanParameter(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ParameterType.BooleanParameter"/>
        internal override ParameterType Type => ParameterType.BooleanParameter;

        /// <inheritdoc cref="CommandParameter"/>
        internal override string TypeUiName => Messages.BooleanWord;

        /// <inheritdoc/>
        internal override PassedArgument CreateExplanationArgument()
        {
            return new BooleanArgument(this, default, true);
        }

        /// <inheritdoc/>
        internal override PassedArgument CreateArgument(string value, IFormatProvider formatProvider)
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

            return new BooleanArgument(this, actualValue);
        }
    }
}
