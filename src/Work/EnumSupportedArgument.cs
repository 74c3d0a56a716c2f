using System;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class EnumSupportedArgument<TEnum> : SupportedArgument, ISubType
        where TEnum : struct
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public EnumSupportedArgument()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public EnumSupportedArgument(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ArgumentType.EnumArgument"/>
        internal override ArgumentType Type => ArgumentType.EnumArgument;

        /// <inheritdoc/>
        Type ISubType.SubType => typeof(TEnum);

        /// <inheritdoc cref="SupportedArgument"/>
        internal override string TypeUiName => Messages.OptionWord;

        /// <inheritdoc/>
        public override PassedArgument CreateExplainRequestParameter()
        {
            // An explain request carries only the name and no parsed value.
            return new EnumPassedArgument<TEnum>
            {
                Name = Name,
                Explain = true
            };
        }

        /// <inheritdoc/>
        public override PassedArgument CreateParameter(string value, IFormatProvider formatProvider)
        {
            // A blank value is rejected before parsing, so Enum.TryParse never sees an empty
            // string.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // Enum.TryParse also accepts numeric text such as "42" and comma-joined names, even
            // when no such member exists. Enum.IsDefined drops those values. For a flags enum this
            // also rejects combinations such as "A, B", since only single declared values pass.
            if (!Enum.TryParse(value, ignoreCase: true, out TEnum actualValue) || !Enum.IsDefined(typeof(TEnum), actualValue))
            {
                throw new CommandProcessingException(string.Format(Messages.CannotResolveArgument, value));
            }

            return new EnumPassedArgument<TEnum>
            {
                Name = Name,
                Value = actualValue
            };
        }
    }
}
