/*
 * Generic base for value-type task inputs. A value bound by name in the context wins, then the
 * configured default, and otherwise the result is null.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    [DebuggerDisplay("ArgumentName = {ArgumentName}, DefaultValue = {DefaultValue}, Type = {Type}")]
    public abstract class ValueInArgument<T> : InArgument where T:struct
    {
        private T configuredValue;

        [XmlAttribute("value")]
        public T DefaultValue {
            get => configuredValue;
            set {
                configuredValue = value;
                // Marks the default as given, because a plain T cannot tell an explicit false or 0
                // from an unset field.
                ConfiguredValueSpecified = true;
            }
        }

        [XmlIgnore]
        public bool ConfiguredValueSpecified { get; set; }

        public T? Get(ITaskExecutionContext context) {
            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }

            if (ArgumentName != null) {
                var val = context.GetValue<T?>(ArgumentName);
                if (val != null) {
                    return val;
                }
            }

            // Without a configured default the result is null, so HasValue fails instead of
            // reporting default(T).
            return !ConfiguredValueSpecified ? new T?() : configuredValue;
        }

        protected override bool HasValue(ITaskExecutionContext context) {
            return Get(context)!=null;
        }
    }
}
