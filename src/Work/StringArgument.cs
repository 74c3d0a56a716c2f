/*
 * Holds a passed string argument in the value XML attribute. Value and SerializableValue share one
 * field, so input through either is normalised the same way.
 */
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    public sealed class StringArgument : PassedArgument
    {
        public StringArgument() {
        }

        public StringArgument(StringParameter parameter, string value, bool isExplanationRequest = false) : base(parameter,isExplanationRequest) {
            SerializableValue = value;
        }

        private string _value;
        [XmlAttribute("value")]
        public string SerializableValue {
            get => _value;
            // Blank input becomes null and other input is trimmed, so "  abc " is stored as "abc".
            set => _value = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        [XmlIgnore]
        public override object Value {
            get => _value;
            internal set => SerializableValue = (string)value;
        }

        internal override ParameterType Type => ParameterType.StringParameter;
    }
}
