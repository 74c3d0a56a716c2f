/*
 * Base for a value supplied for a named command parameter. Each subclass stores a typed value and
 * exposes it as an object through Value, and XmlInclude lets XmlSerializer read and write the
 * listed subclasses through this base type. IsValid checks, in order, the name, the presence of a
 * value and then the parameter's own validator.
 */
using Solid.Commands.Validation;
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Solid.Commands.Work {
    [System.Xml.Serialization.XmlInclude(typeof(BooleanArgument))]
    [System.Xml.Serialization.XmlInclude(typeof(DateTimeArgument))]
    [System.Xml.Serialization.XmlInclude(typeof(DecimalArgument))]
    [System.Xml.Serialization.XmlInclude(typeof(IntegerArgument))]
    [System.Xml.Serialization.XmlInclude(typeof(LongArgument))]
    [System.Xml.Serialization.XmlInclude(typeof(StringArgument))]
    [System.Xml.Serialization.XmlInclude(typeof(TimeSpanArgument))]
    [System.Xml.Serialization.XmlInclude(typeof(UuidArgument))]
    [DebuggerDisplay("Name = {Name}, Type = {Type}, Value = {Value}")]
    public abstract class PassedArgument : NamedObject {
        protected PassedArgument() {
        }

        /// <summary>
        /// Takes its name from the parameter. An explanation request lets the argument pass
        /// validation without a value.
        /// </summary>
        protected PassedArgument(CommandParameter parameter, bool isExplanationRequest) : base(parameter.Name) {
            RelatedParameter = parameter;
            IsExplanationRequested = isExplanationRequest;
        }

        [XmlIgnore]
        public abstract object Value { get; internal set; }

        internal abstract ParameterType Type { get; }

        internal CommandParameter RelatedParameter { get; set; }

        internal bool IsExplanationRequested { get; }

        /// <summary>
        /// Makes a shallow copy, so the copy shares RelatedParameter and any reference-type value
        /// with the original.
        /// </summary>
        internal PassedArgument Copy() => (PassedArgument)MemberwiseClone();

        internal bool IsValid(IValidationLogger messageLog) {
            if (!IsProperName(Name)) {
                // Fails fast, so the later checks are skipped, and the result is whatever AddError
                // returns.
                return messageLog.AddError(string.Format(Messages.InvalidName, Name), Name);
            }

            if (!IsExplanationRequested && Value == null) {
                return messageLog.AddError(string.Format(Messages.ParameterValueMissing, Name), Name);
            }

            // A parameter without a validator counts as valid. Otherwise its delegate decides and
            // receives the log for its own messages.
            return RelatedParameter.ValidateValue == null || RelatedParameter.ValidateValue(Value, messageLog);
        }
    }
}
