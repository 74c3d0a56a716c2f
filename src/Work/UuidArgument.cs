/*
 * Holds a passed Guid argument. Value boxes and unboxes the same Guid that XmlSerializer reads and
 * writes in the value attribute.
 */
using System;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    public sealed class UuidArgument : PassedArgument
    {
        public UuidArgument() {
        }

        public UuidArgument(UuidParameter parameter, Guid value, bool isExplanationRequest = false):base(parameter,isExplanationRequest) {
            SerializableValue = value;
        }

        [XmlAttribute("value")]
        public Guid SerializableValue { get; set; }

        [XmlIgnore]
        public override object Value {
            get => SerializableValue;
            // Setting Value to anything but a boxed Guid fails the cast.
            internal set => SerializableValue = (Guid)value;
        }

        internal override ParameterType Type => ParameterType.UuidParameter;
    }
}
