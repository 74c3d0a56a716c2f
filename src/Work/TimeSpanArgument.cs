/*
 * Holds a passed time span argument, written to XML in the invariant constant format. For example,
 * 1 hour 30 minutes is written as "01:30:00".
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    public sealed class TimeSpanArgument : PassedArgument
    {
        public TimeSpanArgument() {
        }

        public TimeSpanArgument(TimeSpanParameter parameter, TimeSpan value, bool isExplanationRequest = false)
            : base(parameter, isExplanationRequest) {
            this.value = value;
        }

        private TimeSpan value;

        [XmlAttribute("value")]
        public string SerializableValue {
            get => value.ToString("c", CultureInfo.InvariantCulture);
            // A blank attribute reads as zero rather than as absent. Text that TimeSpan.Parse
            // rejects throws.
            set => this.value = string.IsNullOrWhiteSpace(value) ? new TimeSpan() : TimeSpan.Parse(value, CultureInfo.InvariantCulture);
        }

        [XmlIgnore]
        public override object Value {
            get => value;
            // Value must be set to a boxed TimeSpan, and any other type fails the cast.
            internal set => this.value = (TimeSpan)value;
        }

        internal override ParameterType Type => ParameterType.TimeSpanParamater;
    }
}
