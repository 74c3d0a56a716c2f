using System;
using System.Linq;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Describes an argument that is expected by a command and can be bound.
    /// </summary>
    public sealed class EnumParameter<TEnum> : CommandParameter, ISubType
        where TEnum : struct
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public EnumParameter()
        {
        }

        /// <summary>
        /// Convenience ctor to create a populated instance
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="description">An optional description of the argument's purpose can be provided.</param>
        public EnumParameter(string name, string description = null)
            : base(name, description)
        {
        }

        /// <inheritdoc cref="ParameterType.EnumParameter"/>
        internal override ParameterType Type => ParameterType.EnumParameter;

        /// <inheritdoc/>
        Type ISubType.SubType => typeof(TEnum);

        /// <inheritdoc cref="CommandParameter"/>
        internal override string TypeUiName => Messages.OptionWord;

        /// <summary>
        /// Yields the members of the enumeration with their descriptions.
        /// </summary>
        internal override ParameterValue[] GetSupportedValues()
        {
            return Enum.GetValues(typeof(TEnum)).Cast<Enum>().Select(e => new ParameterValue(e.ToString(), e.ToDisplayString())).ToArray();
        }

        /// <inheritdoc/>
        internal override PassedArgument CreateExplanationArgument()
        {
            // An explain request carries the default value in place of a parsed one.
            return new EnumArgument<TEnum>(this, default, true);
        }

        /// <inheritdoc/>
        internal override PassedArgument CreateArgument(string value, IFormatProvider formatProvider)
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

            return new EnumArgument<TEnum>(this, actualValue);
        }
    }
}
