namespace Solid.Commands.Work
{
    /// <summary>Defines an UUID parameter.</summary>
    public sealed class UuidParameter : CommandParameter
    {
        /// <summary>Creates a new instance of the <see cref="UuidParameter"/> class.</summary>
        public UuidParameter()
        {
        }

        /// <summary>Creates a new instance of the <see cref="UuidParameter"/> class.</summary>
        /// <param name="name">The parameter name.</param>
        /// <param name="description">The parameter description.</param>
        public UuidParameter(string name, string description = null) : base(name, description)
        {
        }

        #region CommandParameter abstraction implementation
        internal override ParameterType Type => ParameterType.UuidParameter;

        internal override string TypeUiName => Messages.GuidWord;

        internal override PassedArgument CreateExplanationArgument()
        {
            // The sample uses the default Guid rather than parsed input.
            return new UuidArgument(this, default(System.Guid), true);
        }

        internal override PassedArgument CreateArgument(string value, System.IFormatProvider formatProvider)
        {
            // Checked before parsing so blank input reports a missing value instead of an
            // unreadable one.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // formatProvider is not used here; Guid.TryParse accepts the usual layouts, with or
            // without hyphens, braces or parentheses, regardless of culture.
            if (!System.Guid.TryParse(value, out var result))
            {
                throw new CommandProcessingException(
                    string.Format(
                        Messages.CannotResolveArgument,
                        value));
            }

            return new UuidArgument(this, result, false);
        }
        #endregion
    }
}
