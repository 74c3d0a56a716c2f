/*
 * A task's time span input that can be bound to a named context value. It falls back to a default
 * held in a nullable field, so null means no default is set.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    [DebuggerDisplay("ArgumentName = {ArgumentName}, DefaultValue = {DefaultValue}, Type = {Type}")]
    public class TimeSpanInArgument : InArgument
    {

        private TimeSpan? value;
        [XmlAttribute("value")]
        public string SerializableValue {
            // Null when no default is set, so XmlSerializer leaves the attribute out.
            get => value?.ToString("c", CultureInfo.InvariantCulture);
            // A blank attribute sets a zero default rather than null, so HasValue then succeeds.
            set => this.value = string.IsNullOrWhiteSpace(value) ? new TimeSpan() : TimeSpan.Parse(value, CultureInfo.InvariantCulture);
        }

        [XmlIgnore]
        public TimeSpan? DefaultValue {
            get => value;
            set => this.value = value;
        }


        public TimeSpan? Get(ITaskExecutionContext context) {
            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }

            if (ArgumentName != null) {
                var val = context.GetValue<TimeSpan?>(ArgumentName);
                if (val != null) {
                    return val;
                }
            }

            return value;
        }

        protected override bool HasValue(ITaskExecutionContext context) {
            return Get(context) != null;
        }

        internal override ParameterType Type => ParameterType.TimeSpanParamater;
    }
}
