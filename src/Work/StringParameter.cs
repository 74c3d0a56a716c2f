namespace Solid.Commands.Work
{
    /// <summary>Defines a string parameter.</summary>
    public sealed class StringParameter : CommandParameter
    {
        /// <summary>Creates a new instance of the <see cref="StringParameter"/> class.</summary>
        public StringParameter()
        {
        }

        /// <summary>Creates a new instance of the <see cref="StringParameter"/> class.</summary>
        /// <param name="name">The parameter name.</param>
        /// <param name="description">The parameter description.</param>
        public StringParameter(string name, string description = null) : base(name, description)
        {
        }

        #region CommandParameter abstraction implementation
        internal override ParameterType Type => ParameterType.StringParameter;

        internal override string TypeUiName => Messages.TextWord;
        
        internal override PassedArgument CreateExplanationArgument()
        {
            // The sample carries no text; only the true flag set here tells it apart from
            // arguments built from input.
            return new StringArgument(this, null, true);
        }
        
        internal override PassedArgument CreateArgument(string value, System.IFormatProvider formatProvider)
        {
            // Whitespace-only input counts as missing, so " " is rejected here rather than
            // becoming an empty argument.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // The value is kept exactly as given, without trimming.
            return new StringArgument(this, value, false);
        }
        #endregion
    }
}
