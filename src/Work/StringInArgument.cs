/*
 * A task's string input that can be bound to a named value in the execution context. A configured
 * default is used when the context has none.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    [DebuggerDisplay("ArgumentName = {ArgumentName}, DefaultValue = {DefaultValue}, Type = {Type}")]
    public sealed class StringInArgument : InArgument
    {
        private string configuredValue;

        [XmlAttribute("value")]
        public string DefaultValue {
            get => configuredValue;
            // Stores a blank default as null, so HasValue treats it as missing.
            set => configuredValue = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        internal override ParameterType Type => ParameterType.StringParameter;

        public string Get(ITaskExecutionContext context) {
            if (context == null) {
                throw new System.ArgumentNullException(nameof(context));
            }

            // A null context value falls back to the default, so a bound name never replaces the
            // default with null.
            if (ArgumentName != null) {
                var val = context.GetValue<string>(ArgumentName);
                if (val != null) {
                    return val;
                }
            }

            return configuredValue;
        }

        protected override bool HasValue(ITaskExecutionContext context) {
            return Get(context) != null;
        }
    }
}
