using Solid.Commands.Validation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// <see cref="System.Xml.Serialization.XmlIncludeAttribute"/> lets the <see cref="System.Xml.Serialization.XmlSerializer"/> know the classes to consider when
    /// serializing a <see cref="CommandParameter"/>. Without <see cref="System.Xml.Serialization.XmlIncludeAttribute"/>s the serializer doesn't know
    /// <see cref="System.Type"/> it needs to cast the value back to.
    /// </summary>
    [XmlInclude(typeof(BooleanParameter))]
    [XmlInclude(typeof(DateTimeParameter))]
    [XmlInclude(typeof(DecimalParameter))]
    [XmlInclude(typeof(IntegerParameter))]
    [XmlInclude(typeof(LongParameter))]
    [XmlInclude(typeof(StringParameter))]
    [XmlInclude(typeof(TimeSpanParameter))]
    [XmlInclude(typeof(UuidParameter))]
    [DebuggerDisplay("Name = {" + nameof(Name) + "}, Alias = {AliasName}, " + nameof(IsRequired) + " = {" + nameof(IsRequired) + "}")]
    public abstract class CommandParameter : NamedObject
    {
        /// <summary>
        /// Internal collection of argument names the user cannot use (e.g. "help", etc.)
        /// </summary>
        internal static HashSet<string> ReservedArgumentNames { get; } = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase) { CommandProcessor.HelpSwitchAlias, CommandProcessor.HelpSwitchName, CommandProcessor.ValidateSwitchAlias, CommandProcessor.ValidateSwitchName };

        /// <summary>
        /// Yields the generic arguments with their specs: help switch, etc.
        /// </summary>
        internal static IEnumerable<CommandParameter> GenericParameters { get; } = new CommandParameter[]
                {
                    new BooleanParameter { AliasName = CommandProcessor.HelpSwitchAlias, Name = CommandProcessor.HelpSwitchName, Description = Messages.HelpSwitchDescription },
                    new BooleanParameter { AliasName = CommandProcessor.ValidateSwitchAlias, Name = CommandProcessor.ValidateSwitchName, Description = Messages.ValidateSwitchDescription }
                };

        /// <summary>
        /// Holds either null or a trimmed, non-blank alias. The AliasName setter is the only
        /// writer.
        /// </summary>
        private string _alias;

        /// <summary>
        /// Protected constructor enforces the consumer to use an explicit descendant class
        /// </summary>
        protected CommandParameter()
        {
        }

        /// <summary>
        /// Helper to create a named descendant
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        protected CommandParameter(string name, string description)
            : base(name, description)
        {
        }

        /// <summary>
        /// <see cref="CreateExplanationArgument"/> implements fluent API to build the help data.
        /// </summary>
        /// <returns></returns>
        internal abstract PassedArgument CreateExplanationArgument();

        /// <summary>
        /// Creates an instance of a passed parameter.
        /// </summary>
        /// <param name="value">The value as a <see cref="string"/> that we need to convert.</param>
        /// <param name="formatProvider">A provider used in parsing some types (<see cref="DateTime"/>, <see cref="float"/>, etc.)</param>
        /// <returns>Something that inherits from <see cref="PassedArgument"/> that can be passed for execution.</returns>
        internal abstract PassedArgument CreateArgument(string value, IFormatProvider formatProvider);

        /// <summary>
        /// Internal helper property to distinguish the parameters.
        /// </summary>
        internal abstract ParameterType Type { get; }

        /// <summary>
        /// Yields the actual .NET type of the parameter in a readable string
        /// </summary>
        internal abstract string TypeUiName { get; }

        /// <summary>
        /// Gets or sets a parameter alias (usually a shorter version of the full name, think of '--f' and '-f')
        /// </summary>
        [XmlAttribute("alias")]
        public virtual string AliasName
        {
            get => _alias;
            // An empty or whitespace-only alias is stored as null, so IsValid treats it as "no
            // alias". Any other value is trimmed, e.g. " f " is stored as "f".
            set => _alias = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        /// <summary>
        /// Gets or sets whether the parameter is required
        /// </summary>
        [XmlAttribute("required")]
        public bool IsRequired { get; set; }

        /// <summary>
        /// Gets or sets whether the parameter is the subject
        /// </summary>
        [XmlAttribute("subject")]
        public bool IsSubject { get; set; }

        /// <summary>
        /// Gets or sets whether the parameter is passed by its position instead of its name
        /// </summary>
        [XmlAttribute("positional")]
        public bool IsPositional { get; set; }

        /// <summary>
        /// Gets or sets the values offered to the user in the help and the explanation
        /// </summary>
        [XmlArray(ElementName = "SupportedValues")]
        [XmlArrayItem(ElementName = "Value")]
        public List<ParameterValue> SupportedValues { get; set; } = new List<ParameterValue>();

        /// <summary>
        /// Gets or sets the validation of a passed value; it is not serialized
        /// </summary>
        [XmlIgnore]
        internal Func<object, IValidationLogger, bool> ValidateValue { get; set; }

        /// <summary>
        /// Yields the values offered to the user.
        /// </summary>
        internal virtual ParameterValue[] GetSupportedValues() => SupportedValues.ToArray();

        /// <summary>
        /// Perform a basic validation of the parameter/command spec.
        /// </summary>
        /// <param name="messageLog">Log to collect messages.</param>
        /// <returns><see cref="true"/> when valid, <see cref="false"/> otherwise</returns>
        public bool IsValid(IValidationLogger messageLog)
        {
            // Every failure is reported through the log, so a missing log cannot be tolerated.
            if (messageLog == null)
            {
                throw new ArgumentNullException(nameof(messageLog));
            }

            // A missing name ends validation at once. All later checks format or compare the name.
            if (Name == null)
            {
                return messageLog.AddError(Messages.NameIsRequired);
            }
            // After validation, success holds the result of the last AddError call, or true if no
            // check failed.
            bool success = true;
            var identifier = $"Argument \"{Name}\" ({GetType().Name})";
            // The else-if gives a name at most one error. The reserved check runs only on names
            // that pass IsProperName. The reserved set ignores case, so "Help" is rejected like
            // "help".
            if (!IsProperName(Name))
            {
                success = messageLog.AddError(string.Format(Messages.InvalidName, Name), identifier);
            }
            else if (ReservedArgumentNames.Contains(Name))
            {
                success = messageLog.AddError(string.Format(Messages.ArgumentNameReserved, Name), identifier);
            }

            // The alias is optional. Null skips every alias check.
            if (AliasName != null)
            {
                if (!IsProperName(AliasName))
                {
                    success = messageLog.AddError(string.Format(Messages.InvalidName, AliasName), identifier);
                }
                else if (ReservedArgumentNames.Contains(AliasName))
                {
                    success = messageLog.AddError(string.Format(Messages.ArgumentNameReserved, AliasName), identifier);
                }
                else if (AliasName.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    success = messageLog.AddError(Messages.AliasCannotBeEqualToName, identifier);
                }
            }

            // The name and alias checks all run before returning, so one call logs every problem
            // found.
            return success;
        }
    }
}
