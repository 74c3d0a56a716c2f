namespace Solid.Commands.Work
{
    /// <summary>Defines a time span parameter.</summary>
    public sealed class TimeSpanParameter : CommandParameter
    {
        /// <summary>Creates a new instance of the <see cref="TimeSpanParameter"/> class.</summary>
        public TimeSpanParameter()
        {
        }

        /// <summary>Creates a new instance of the <see cref="TimeSpanParameter"/> class.</summary>
        /// <param name="name">The parameter name.</param>
        /// <param name="description">The parameter description.</param>
        public TimeSpanParameter(string name, string description = null) : base(name, description)
        {
        }

        #region CommandParameter abstraction implementation
        internal override ParameterType Type => ParameterType.TimeSpanParamater;

        internal override string TypeUiName => Messages.DurationWord;

        internal override PassedArgument CreateExplanationArgument()
        {
            // The sample uses a zero duration rather than parsed input.
            return new TimeSpanArgument(this, default(System.TimeSpan), true);
        }
        
        internal override PassedArgument CreateArgument(string value, System.IFormatProvider formatProvider)
        {
            // Checked before parsing so blank input reports a missing value instead of an
            // unreadable one.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CommandProcessingException(Messages.ValueIsRequired);
            }

            // Parsing follows formatProvider, so separators depend on culture; "1:30:00" gives 1
            // hour 30 minutes, and a bare "2" gives two days, not hours.
            if (!System.TimeSpan.TryParse(value, formatProvider, out var result))
            {
                throw new CommandProcessingException(
                    string.Format(
                        Messages.CannotResolveArgument,
                        value));
            }

            return new TimeSpanArgument(this, result, false);
        }
        #endregion
    }
}
